/*
 * Spends a points budget on one character at a time, choosing the most expensive entry in
 * spawnList that the budget covers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[AddComponentMenu("Brigade/Gameplay/Spawner_Points")]
public class Spawner_Points : Spawner
{
    //--------------------------------
	//	Init Data
	//--------------------------------
	[Serializable]
	public class PointsSpawnData : IComparable<PointsSpawnData>
	{
		public int 			cost;
		public Character	character;
	

		/// <summary>
		/// Orders entries by cost, ascending; any entry sorts after null.
		/// </summary>
		public int CompareTo(PointsSpawnData other)
		{
			if (other == null)
			{
				return 1;
			}

			return cost.CompareTo( other.cost );
		}
	}
	
	public List<PointsSpawnData>		spawnList					= new List<PointsSpawnData>();

	
	private	int							lowestSpawnCost;
	
	protected override void Start()
	{
		//------------------------
		// sets up our list that
		// determines the points cost for all 
		// characters able ot be spawned
		//------------------------
		base.Start();
		
		// Sorting in ascending order exposes the cheapest cost; reversing then leaves the list
		// with the most expensive entry first for Spawn.
		spawnList.Sort();

		// An empty list gives int.MaxValue, so no budget passes the check in Spawn.
		lowestSpawnCost = spawnList.Count>0 ? spawnList[0].cost : int.MaxValue;

		spawnList.Reverse();

	}
	
	protected override void Update()
	{

		base.Update();
	}

	//-----------------------------
	// Spawn interface
	//-----------------------------

	//just spawns one creep and returns remainders
	public int Spawn( int points )
	{
		// Example with costs 25, 10 and 5: 12 points spawns the 10-cost character and returns 2,
		// while 3 points spawns nothing and returns 3.
		if(spawnList.Count <= 0)
		{
			return points;
		}

		int remainder = points;

		if(remainder >= lowestSpawnCost)
		{
			foreach(PointsSpawnData data in spawnList)
			{
				if(data.cost <= remainder)
				{
					SpawnCreep( data.character );
					remainder -= data.cost;
					break;
				}
			}
		}

		return remainder;
	}
}
