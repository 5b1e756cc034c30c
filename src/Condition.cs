using UnityEngine;

/// <summary>
/// A lasting effect on a character, copied onto it from a template. It ends by removing itself
/// after its duration (a negative duration lasts until something removes it).
/// </summary>
public class Condition : MonoBehaviour
{
	public float duration = -1f;

	protected bool paused;
	protected float elapsed;

	protected virtual void Update()
	{
		if (paused)
		{
			return;
		}
		elapsed += Time.deltaTime;
		ConditionUpdate();
		if (duration >= 0f && elapsed >= duration)
		{
			Destroy(this);
		}
	}

	protected virtual void ConditionUpdate()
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
