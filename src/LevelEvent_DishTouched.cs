using UnityEngine;

/// <summary>
/// A LevelEvent that records when a dish is clicked on.
/// </summary>
[AddComponentMenu("WasabiWaiter/Logging/LevelEvent_DishTouched")]
public class LevelEvent_DishTouched : LevelEvent
{
	public LevelEvent_DishTouched()
	{
	}

	public LevelEvent_DishTouched(float gameTime) : base(gameTime)
	{
	}

	public override string MessageType
	{
		get
		{
			return ("LevelEvent_DishTouched");
		}
	}

	 /*
	  * Copying functions.
	  */
	public LevelEvent_DishTouched addDishTouchedParams()
	{
		return this;
	}
}
