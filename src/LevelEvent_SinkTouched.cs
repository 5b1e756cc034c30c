using UnityEngine;

/// <summary>
/// A LevelEvent that records when a sink is clicked on.
/// </summary>
[AddComponentMenu("WasabiWaiter/Logging/LevelEvent_SinkTouched")]
public class LevelEvent_SinkTouched : LevelEvent
{
	public LevelEvent_SinkTouched()
	{
	}

	public LevelEvent_SinkTouched(float gameTime) : base(gameTime)
	{
	}

	public override string MessageType
	{
		get
		{
			return ("LevelEvent_SinkTouched");
		}
	}

	 /*
	  * Copying functions.
	  */
	public LevelEvent_SinkTouched addSinkTouchedParams()
	{
		return this;
	}
}
