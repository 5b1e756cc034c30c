/*
 * Shows the level's subobjective title and description, together with a hat sprite, for a given
 * time after activation, then clears them and raises NotifyComplete. Start finds the Title,
 * Description and Hat children and the object named Subobjective, and it hides the hat.
 */
using UnityEngine;
using System.Collections;

public class SignalEventListener_SubobjectiveText : SignalEventListener
{
    public string title;
    public string description;

    private tk2dTextMesh titleMesh;
    private tk2dTextMesh descriptionMesh;
    private Subobjective subobjective;

    private float duration;
    private tk2dSprite hatSprite;

    protected override void Start ()
    {
        titleMesh = transform.Find("Title").GetComponent<tk2dTextMesh>();

        if (titleMesh == null)
        {
            Debug.LogWarning("SignalEventListener_SubobjectiveText can't find a child named Title");
        }

        descriptionMesh = transform.Find("Description").GetComponent<tk2dTextMesh>();

        if (descriptionMesh == null)
        {
            Debug.LogWarning("SignalEventListener_SubobjectiveText can't find a child named Description");
        }

        GameObject subObj = GameObject.Find("Subobjective");
        subobjective = subObj == null ? null : subObj.GetComponent<Subobjective>();

        if (subobjective == null)
        {
            Debug.LogWarning("No object named \"Subobjective\" found in level or no subobjective component attached to the object");
            // With no subobjective, completion is signalled at once from Start. Only handlers
            // already subscribed when Start runs receive this call.
            if (NotifyComplete != null) NotifyComplete();
        }

        hatSprite = transform.Find("Hat").GetComponent<tk2dSprite>();
        // The hat stays hidden until Activate finds a subobjective.
        hatSprite.GetComponent<Renderer>().enabled = false;
    }

    protected override void Update ()
    {
    }

    public override void Activate(float _duration)
    {
        // Without a subobjective nothing is shown, but the timer still runs and completion is
        // still signalled after the duration.
        if (subobjective != null)
        {
            titleMesh.text = subobjective.title;
            titleMesh.Commit();
            descriptionMesh.text = subobjective.GetDescription();
            descriptionMesh.Commit();

            hatSprite.GetComponent<Renderer>().enabled = true;
        }

        duration = _duration;
        // The duration is stored in a field for the coroutine to read.
        StartCoroutine(handleFinish());
    }

    private IEnumerator handleFinish()
    {
        // WaitForSeconds counts scaled time, so Time.timeScale stretches or shortens the display.
        yield return new WaitForSeconds(duration);
        hatSprite.GetComponent<Renderer>().enabled = false;

        // The meshes are cleared and committed so the display is empty before listeners are told
        // it has finished.
        titleMesh.text = string.Empty;
        descriptionMesh.text = string.Empty;
        titleMesh.Commit();
        descriptionMesh.Commit();

        if (NotifyComplete != null)
        {
            NotifyComplete();
        }
    }
}
