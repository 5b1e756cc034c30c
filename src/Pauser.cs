/*
 * Forwards the level controller's pause and resume notifications to components on the same object.
 * On pause it saves the velocities of a non-kinematic Rigidbody and puts the body to sleep. It
 * then calls OnPause on every StateMachineObject and Condition, and on a Droplet,
 * WeaponProjectile, Attribute_Basic, TutorialFingerOverlay and LearnFillTarget where present.
 * Resume restores the velocities and calls OnResume on the same set in the same order. The saved
 * velocities are single fields, so each resume uses the values from the latest pause.
 */
using UnityEngine;

public class Pauser : MonoBehaviour
{
    private LevelController levelController;
	private Vector3 oldVelocity;
	private Vector3 oldAngVelocity;

    protected void Start()
    {
        // bind to controller
        GameObject controllerGO = GameObject.Find("LevelController");
        // If the LevelController object or its component is missing, nothing is subscribed and
        // this component never acts.
        if (controllerGO != null)
		{
			levelController = controllerGO.GetComponent<LevelController>();
		}

        if (levelController != null)
        {
            levelController.NotifyPause += OnPause;
            levelController.NotifyResume += OnResume;
        }
    }

    /// <summary>
    /// Unsubscribing keeps the controller's events from calling handlers on a destroyed object.
    /// </summary>
    protected void OnDestroy()
    {
        if (levelController != null)
        {
            levelController.NotifyPause -= OnPause;
            levelController.NotifyResume -= OnResume;
        }
    }

	protected void OnPause()
	{
		Rigidbody rb = GetComponent<Rigidbody>();
		// Kinematic bodies are skipped because physics does not drive them, so their velocities
		// are neither saved nor restored.
		if (rb != null && !rb.isKinematic)
		{
			oldVelocity = rb.velocity;
			oldAngVelocity = rb.angularVelocity;
			// Sleep halts the body, but a collision or an applied force can wake it while the game
			// is paused.
			rb.Sleep();
		}

        // GetComponents returns an empty array when there are no matches, so the loop simply does
        // nothing.
        StateMachineObject[] stateMachineObjects = GetComponents<StateMachineObject>();
        if (stateMachineObjects != null)
        {
            foreach (StateMachineObject stateMachineObject in stateMachineObjects)
            {
                stateMachineObject.OnPause();
            }
        }

        Droplet droplet = GetComponent<Droplet>();
        if (droplet != null)
        {
            droplet.OnPause();
        }

        WeaponProjectile weaponProjectile = GetComponent<WeaponProjectile>();
        if (weaponProjectile != null)
        {
            weaponProjectile.OnPause();
        }

        Attribute_Basic attribute = GetComponent<Attribute_Basic>();
        if (attribute != null)
        {
            attribute.OnPause();
        }

        Condition[] conditions = GetComponents<Condition>();
        if (conditions != null)
        {
            foreach (Condition condition in conditions)
            {
                condition.OnPause();
            }
        }

        TutorialFingerOverlay tutorialOverlay = GetComponent<TutorialFingerOverlay>();
        if (tutorialOverlay != null)
        {
            tutorialOverlay.OnPause();
        }

        LearnFillTarget learnFillTarget = GetComponent<LearnFillTarget>();
        if (learnFillTarget != null)
        {
            learnFillTarget.OnPause();
        }
    }

    protected void OnResume()
    {
        Rigidbody rb = GetComponent<Rigidbody>();
        // The kinematic test is repeated here. If the body became non-kinematic during the pause,
        // it receives the last saved values, which are zero if it was never paused.
        if (rb != null && !rb.isKinematic)
        {
            rb.velocity = oldVelocity;
            rb.angularVelocity = oldAngVelocity;
        }

        // The components are resumed in the same order they were paused.
        StateMachineObject[] stateMachineObjects = GetComponents<StateMachineObject>();
        if (stateMachineObjects != null)
        {
            foreach (StateMachineObject stateMachineObject in stateMachineObjects)
            {
                stateMachineObject.OnResume();
            }
        }

        Droplet droplet = GetComponent<Droplet>();
        if (droplet != null)
        {
            droplet.OnResume();
        }

        WeaponProjectile weaponProjectile = GetComponent<WeaponProjectile>();
        if (weaponProjectile != null)
        {
            weaponProjectile.OnResume();
        }

        Attribute_Basic attribute = GetComponent<Attribute_Basic>();
        if (attribute != null)
        {
            attribute.OnResume();
        }

        Condition[] conditions = GetComponents<Condition>();
        if (conditions != null)
        {
            foreach (Condition condition in conditions)
            {
                condition.OnResume();
            }
        }

        TutorialFingerOverlay tutorialOverlay = GetComponent<TutorialFingerOverlay>();
        if (tutorialOverlay != null)
        {
            tutorialOverlay.OnResume();
        }

        LearnFillTarget learnFillTarget = GetComponent<LearnFillTarget>();
        if (learnFillTarget != null)
        {
            learnFillTarget.OnResume();
        }
    }
}
