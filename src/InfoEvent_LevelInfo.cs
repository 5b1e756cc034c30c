using System.Collections;
using UnityEngine;

/// <summary>
/// Describes a level once at its start: its ID, its name and its objectives.
/// </summary>
[AddComponentMenu("Brigade/Logging/InfoEvent_LevelInfo")]
public class InfoEvent_LevelInfo : LogMessage {
	public InfoEvent_LevelInfo(int levelID, string levelName, ArrayList objectiveTypeInfo)
	{
		LevelID = levelID;
		LevelName = levelName;
		// A null list is replaced with an empty one, so ObjectiveTypeInfo never returns null.
		if (objectiveTypeInfo != null)
			message.Add("objectiveTypeInfo", objectiveTypeInfo);
		else
			message.Add("objectiveTypeInfo", new ArrayList());
	}

	public override string MessageType
	{
		get { return "InfoEvent_LevelInfo"; }
	}

	public int LevelID {
		get { return (int) message["levelID"]; }
		set { message["levelID"] = value; }
	}

	public string LevelName {
		get { return (string) message["levelName"]; }
		set { message["levelName"] = value; }
	}

	public ArrayList ObjectiveTypeInfo {
		get { return (ArrayList) message["objectiveTypeInfo"]; }
	}
}
