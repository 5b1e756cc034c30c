/*
 * Adds a fill objective to a countdown level. Start subscribes to each listed bucket's fill
 * notification, and every notification checks whether all buckets are full before going to
 * "victory".
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelController_LeakyBucket : LevelController_Countdown
{
	public List<Building_LeakyBucket> buckets = new List<Building_LeakyBucket>();
	
	protected override void Start()
	{
		base.Start();
		for (int i = 0; i < buckets.Count; i++)
		{
			buckets[i].NotifyBucketFull += HandleBucketFilled;
		}
	}

	protected override void Update()
	{
		base.Update();
	}
	
	protected void HandleBucketFilled(Building_LeakyBucket filledBucket)
	{
		bool allBucketsFull = true;
		// Every bucket is checked, not just the one that filled; with three buckets, the third
		// filling while the other two are already full wins.
		for (int i = 0; i < buckets.Count; i++)
		{
			if (!buckets[i].IsFull())
			{
				allBucketsFull = false;
			}
		}
		
		if (allBucketsFull)
		{
			GotoState("victory");
		}
	}

	protected override ArrayList GetObjectiveTypeInfo()
	{
		ArrayList RootArray = new ArrayList();
		Hashtable NewObjectiveType = new Hashtable();

		NewObjectiveType.Add("objectiveType", "Fill");
		ArrayList ObjectIDs = new ArrayList();
		for (int i = 0; i < buckets.Count; i++)
			{
			ObjectIDs.Add(buckets[i].ObjectID);
		}
		NewObjectiveType.Add("objectIDs", ObjectIDs);

		RootArray.Add(NewObjectiveType);

		return RootArray;
	}
}
