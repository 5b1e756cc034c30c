using UnityEngine;

/// <summary>
/// Plays named clips: a clip with a length reports its end after that much scaled time; a clip of
/// length 0 (or not listed) holds until the next one. Base of the customer, dish and chef animators.
/// </summary>
public class SpriteAnimator : MonoBehaviour
{
	[System.Serializable]
	public class Clip
	{
		public string name;
		public float length;
	}

	public delegate void AnimDelegate(string animName);

	public event AnimDelegate onAnimStart;
	public event AnimDelegate onAnimEnd;

	public Clip[] clips = new Clip[0];

	protected string currentAnim = string.Empty;
	protected float timeLeft;

	public void playAnim(string animName)
	{
		currentAnim = animName;
		timeLeft = 0.0f;
		foreach (Clip clip in clips)
		{
			if (clip.name == animName)
			{
				timeLeft = clip.length;
			}
		}
		if (onAnimStart != null)
		{
			onAnimStart(animName);
		}
	}

	protected virtual void Update()
	{
		if (timeLeft > 0.0f)
		{
			timeLeft -= Time.deltaTime;
			if (timeLeft <= 0.0f)
			{
				timeLeft = 0.0f;
				if (onAnimEnd != null)
				{
					onAnimEnd(currentAnim);
				}
			}
		}
	}
}
