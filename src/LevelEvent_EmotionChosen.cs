using UnityEngine;

/// <summary>
/// A LevelEvent that records when an emotion is chosen by the player.
/// </summary>
[AddComponentMenu("WasabiWaiter/Logging/LevelEvent_EmotionChosen")]
public class LevelEvent_EmotionChosen : LevelEvent
{
	public LevelEvent_EmotionChosen()
	{
	}

	public LevelEvent_EmotionChosen(float gameTime) : base(gameTime)
	{
	}

	public override string MessageType
	{
		get
		{
			return ("LevelEvent_EmotionChosen");
		}
	}

	/*
	 * Getters and setters
	 */
	public string ChosenEmotion {
		get { return (string)message["chosenEmotion"]; }
		set { message["chosenEmotion"] = value; }
	}
	
	
	public LevelEvent_EmotionChosen addEmotionChosenParams(string emotion)
	{
		ChosenEmotion = emotion;
		return this;
	}
}
