using UnityEngine;

/// <summary>
/// A tutorial target the player learns to fill; it only follows the level's pause.
/// </summary>
public class LearnFillTarget : MonoBehaviour
{
	protected bool paused;

	public void OnPause()
	{
		paused = true;
	}

	public void OnResume()
	{
		paused = false;
	}
}
