/*
 * Spawns scripted waves. In Awake, every wave start time is combined with every segment of
 * waveDefinition into a list sorted by time, and ActiveUpdate walks that list against the time
 * spent Active. Each spawn picks a lane from per-type ranges and places the character at the
 * segment's track alpha; when that character dies, the level's progress bar advances. Awake also
 * totals the point value of every planned spawn for GetTotalScoreValue.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


[AddComponentMenu("Brigade/Gameplay/Spawner_Waves")]
[RequireComponent(typeof(Pauser))]
public class Spawner_Waves : Spawner
{
	public string		progressBarEvent 				= "default";

	public string		progressBarPath					= "GUICamera/HUD/ProgressBar";

	public List<Character>	typesInWave;
	

	[Serializable]
	public class WaveSegment
	{
		/// <summary>
		/// Index into typesInWave; an out-of-range value is reset to 0 when its entry is reached in
		/// ActiveUpdate.
		/// </summary>
		public int						typeIndex;

		public float					timeOffset;

		public float					alphaOffset;
	}

	public List<Spawner_Waves.WaveSegment> waveDefinition;

	public List<float>	waveStartTimes;

	/// <summary>
	/// Per-type lane bounds, indexed like typesInWave; the maxLanes values are exclusive.
	/// </summary>
	public List<int>	minLanes;
	public List<int>	maxLanes;


	private ProgressBar	progressBar;
	private int totalScore;

	//-------------------
	// data
	private class SpawnData : IComparable<SpawnData>
	{
		public int										typeIndex;
		
		public float									spawnTime;

		public float									alpha;
	
		public string									progressBarEvent 				= "default";

		public int CompareTo(SpawnData rhs)
		{
			if(spawnTime > rhs.spawnTime)
				return 1;
			else if(spawnTime < rhs.spawnTime)
				return -1;
			else
				return 0;
		}
	}

	private List<SpawnData>								spawnList;


	// Use this for initialization
	protected override void Awake()
	{	
		base.Awake();

		Pauser pauser = GetComponent<Pauser>();

		if(pauser == null)
		{
			gameObject.AddComponent<Pauser>();
		}
		//------------------
		// Find our spawn times and their types
		spawnList = new List<SpawnData>();

		// With start times 0 and 30 and segment offsets 0 and 2, the list holds spawns at 0, 2, 30
		// and 32 seconds.
		foreach(float waveStartTime in waveStartTimes)
		{
			foreach( WaveSegment segment in waveDefinition )
			{
				SpawnData data = new SpawnData();
				
				data.typeIndex = segment.typeIndex;
				
				//calc our specific offset for this spawner
				data.spawnTime = segment.timeOffset + waveStartTime;

				data.alpha = segment.alphaOffset + spawnAttributes.initialAlphaValue;

				// The score is summed per planned spawn, so a type used in three entries counts
				// three times.
				totalScore += typesInWave[data.typeIndex].pointValue;

				spawnList.Add(data);
			}
		}

		// The list is sorted by spawnTime, so ActiveUpdate only needs to check the next entry.
		spawnList.Sort();
	}



	protected override void Start()
	{
		base.Start();
		
		LevelController_Defense levelController = GameObject.Find("LevelController").GetComponent<LevelController_Defense>();

		if( levelController == null)
		{
			Debug.LogWarning("Spawner Waves could not find level controller defense");
		}
		else
		{
			// handleSpawnedCharacterDeath advances this bar; without a level controller, deaths
			// update nothing.
			progressBar = levelController.GetProgressBar();
		}
	}

	// Update is called once per frame
	protected override void Update()
	{
		base.Update();
	}

	//-----------------------------
	// Interface
	//-----------------------------
	public override int GetTotalCreepsToSpawn()
	{
		return spawnList.Count;
	}

	//-----------------------------
	// State
	//-----------------------------
		private int nextSpawnIndex = 0;
		/// <summary>
		/// This grows only in ActiveUpdate, so time spent outside the Active state does not count
		/// toward spawn times.
		/// </summary>
		private float activeTime = 0;

	protected override void ActiveUpdate(StateMachine.State currentState)
	{
		base.ActiveUpdate(currentState);

		activeTime += Time.deltaTime;

		// At most one entry spawns per frame, so entries due at the same moment come out on
		// successive frames.
		if(nextSpawnIndex < spawnList.Count)
		{
			if(activeTime >= spawnList[nextSpawnIndex].spawnTime)
			{
				if( spawnList[nextSpawnIndex].typeIndex >= typesInWave.Count)
				{
					Debug.Log(spawnList[nextSpawnIndex].typeIndex + " : is an invalid type index, forcing to 0!");
					spawnList[nextSpawnIndex].typeIndex = 0;
				}

				int typeIndex = spawnList[nextSpawnIndex].typeIndex;

				// The defaults give Random.Range(0, 4), which is lanes 0 to 3; a type with bounds
				// 1 and 3 gets lane 1 or 2.
				int lowLane = minLanes.Count > typeIndex ? minLanes[typeIndex] : 0;
				int highLane = maxLanes.Count > typeIndex ? maxLanes[typeIndex] : 4;

				int randLane = UnityEngine.Random.Range(lowLane, highLane);

				// The alpha is always a number here, so SpawnCreep works on a copy of
				// spawnAttributes with this lane.
				Character spawnObject = SpawnCreep( typesInWave[ spawnList[nextSpawnIndex].typeIndex ],
				                                   spawnList[nextSpawnIndex].alpha, randLane);

				if(spawnObject != null)
				{
					spawnObject.OnDeath += new Character.DeathDelegate( handleSpawnedCharacterDeath );
				}

				nextSpawnIndex++;

				if( nextSpawnIndex >= spawnList.Count)
				{
					GotoState("Finished");
				}
			}
		}
	}
	
	public int GetTotalScoreValue()
	{
		return totalScore;
	}
	public override void OnPause()
	{
		base.OnPause();
		
	}

	public override void OnResume()
	{
		base.OnResume();
	}

	public void handleSpawnedCharacterDeath(Character deadCharacter)
	{
		if(progressBar != null)
		{
			// Advances by one for each death of a character spawned by this spawner.
			progressBar.CurrentValue++;
		}
	}
}
