using UnityEngine;

/// <summary>
/// A tutorial hint: a finger sprite placed at startAt, over the launcher (gates) it teaches.
/// Subclasses decide when it shows; it starts hidden.
/// </summary>
public class TutorialFingerOverlay : MonoBehaviour
{
	public GameObject gates;
	public Transform startAt;
	public GameObject spriteTemplate;

	protected GameObject sprite;
	protected bool paused;

	protected virtual void Start()
	{
		Vector3 position = startAt != null ? startAt.position : transform.position;
		sprite = spriteTemplate != null ? Instantiate(spriteTemplate, position, Quaternion.identity) : new GameObject("FingerOverlay");
		sprite.transform.position = position;
		sprite.transform.parent = transform;
		if (sprite.GetComponent<Renderer>() == null)
		{
			sprite.AddComponent<MeshRenderer>();
		}
		sprite.GetComponent<Renderer>().enabled = false;
	}

	protected virtual void Update()
	{
	}

	public virtual void OnPause()
	{
		paused = true;
	}

	public virtual void OnResume()
	{
		paused = false;
	}
}
