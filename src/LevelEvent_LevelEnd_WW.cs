using System.Collections;
using UnityEngine;

/// <summary>
/// A LevelEvent that records when this level has ended. It contains attributes
/// that reflect how well the player performed on this level.
/// </summary>
[AddComponentMenu("WasabiWaiter/Logging/LevelEvent_LevelEnd")]
public class LevelEvent_LevelEnd_WW : LevelEvent_LevelEnd
{
	/// <summary>
	/// Only this constructor pre-fills emotionStats, with an empty table. The timed constructor
	/// leaves the key empty.
	/// </summary>
	public LevelEvent_LevelEnd_WW()
	{
		message.Add("emotionStats", new Hashtable());
	}

	public LevelEvent_LevelEnd_WW(float gameTime) : base(gameTime)
	{
	}

	public override string MessageType
	{
		get
		{
			// Reported under the base type name "LevelEvent_LevelEnd", so downstream consumers see
			// no separate type for this subclass.
			return ("LevelEvent_LevelEnd");
		}
	}

	/*
	 * Getters and setters
	 */
	public float GamePoints {
		get { return (float)message["gamePoints"]; }
		set { message["gamePoints"] = value; }
	}
	
	public string LevelOutcome {
		get { return (string)message["levelOutcome"]; }
		set { message["levelOutcome"] = value; }
	}
	
	public float TotalTips {
		get { return (float)message["totalTips"]; }
		set { message["totalTips"] = value; }
	}
	
	public Hashtable EmotionStats {
		get { return (Hashtable)message["emotionStats"]; }
	}
	
	public int CorrectCustomersServed {
		get { return (int)message["correctCustomersServed"]; }
		set { message["correctCustomersServed"] = value; }
	}
		
	public int TotalCustomersServed {
		get { return (int)message["totalCustomersServed"]; }
		set { message["totalCustomersServed"] = value; }
	}

	public int TotalClicks {
		get { return (int)message["totalClicks"]; }
		set { message["totalClicks"] = value; }
	}
	
	public int TotalMisclicks {
		get { return (int)message["totalMisclicks"]; }
		set { message["totalMisclicks"] = value; }
	}
	

	
	/*
	 * Copying functions.
	 */
	public LevelEvent_LevelEnd_WW addLevelEndParams(
		float gamePoints,
		float totalTips,
		int correctCustomersServed,
		int totalCustomersServed,
		string levelOutcome,
		int totalClicks,
		int totalMisclicks,
		Hashtable emotionStats)
	{
		GamePoints = gamePoints;
		TotalTips = totalTips;
		CorrectCustomersServed = correctCustomersServed;
		TotalCustomersServed = totalCustomersServed;
		LevelOutcome = levelOutcome;
		TotalClicks = totalClicks;
		TotalMisclicks  = totalMisclicks;
		// The incoming table is copied so later changes by the caller do not alter this message.
		// It replaces any table already present.
		message["emotionStats"] = new Hashtable( emotionStats);
		return this;
	}
}
