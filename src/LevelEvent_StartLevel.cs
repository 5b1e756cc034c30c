using UnityEngine;

/// <summary>
/// A LevelEvent that records when a level has started.
/// </summary>
[AddComponentMenu("WasabiWaiter/Logging/LevelEvent_StartLevel")]
public class LevelEvent_StartLevel : LevelEvent
{

	public LevelEvent_StartLevel()
	{
	}

	public LevelEvent_StartLevel(float gameTime) : base(gameTime)
	{
	}

	public override string MessageType
	{
		get
		{
			return ("LevelEvent_StartLevel");
		}
	}

	 /*
	  * Copying functions.
	  */
	public LevelEvent_StartLevel addStartLevelParams()
	{
		return this;
	}
}
