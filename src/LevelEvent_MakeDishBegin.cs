using UnityEngine;

/// <summary>
/// A LevelEvent that records when making a dish of the specified emoticon begins.
/// </summary>
[AddComponentMenu("WasabiWaiter/Logging/LevelEvent_MakeDishBegin")]
public class LevelEvent_MakeDishBegin : LevelEvent
{
	public LevelEvent_MakeDishBegin()
	{
	}

	public LevelEvent_MakeDishBegin(float gameTime) : base(gameTime)
	{
	}

	public override string MessageType
	{
		get
		{
			return ("LevelEvent_MakeDishBegin");
		}
	}

	/*
	 * Getters and setters
	 */
	public int DishID {
		get { return (int)message["dishID"]; }
		set { message["dishID"] = value; }
	}

	public string DishEmotion {
		get { return (string)message["dishEmotion"]; }
		set { message["dishEmotion"] = value; }
	}
	
	/*
	 * Copying functions.
	 */
	public LevelEvent_MakeDishBegin addMakeDishBeginParams(int dishID, string dishEmotion)
	{
		// The emotion string follows the tracker's convention of using "Any" for the MAX wildcard.
		DishEmotion = dishEmotion;
		DishID = dishID;
		return this;
	}
}
