using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Collects the latest position of each tracked object and sends them as one
/// LevelEvent_ObjectLocations when SendLog is called. Lives on the LevelController's object.
/// </summary>
[AddComponentMenu("Brigade/Logging/LocationLogTracker")]
public class LocationLogTracker : MonoBehaviour {
	private Dictionary<int, Vector3> locations = new Dictionary<int, Vector3>();

	public void UpdateLocation(int objectID, Vector3 position)
	{
		locations[objectID] = position;
	}

	/// <summary>
	/// Queues the positions gathered since the last send and clears them; nothing is sent when
	/// there are none.
	/// </summary>
	public void SendLog()
	{
		if (locations.Count == 0)
			return;

		GameObject globals = GameObject.Find("StaticGlobals");
		Logger logger = globals != null ? globals.GetComponent<Logger>() : null;
		LevelController levelController = GetComponent<LevelController>();
		if (logger == null || levelController == null)
			return;

		ArrayList batch = new ArrayList();
		foreach (KeyValuePair<int, Vector3> location in locations)
		{
			Hashtable entry = new Hashtable();
			entry["objectID"] = location.Key;
			entry["location"] = location.Value.ToString();
			batch.Add(entry);
		}
		locations.Clear();

		logger.QueueMessage(new LevelEvent_ObjectLocations(Time.time, levelController.CurrentLevelTime, levelController.CurrentLevelName, levelController.CurrentLevelID, levelController.CurrentLevelInstanceID, levelController.TimeInGameplay, batch));
	}
}
