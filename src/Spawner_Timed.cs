/*
 * Spawns spawnCharacter after spawnDelay seconds and then every spawnInterval seconds, checked in
 * Update whatever the current state.
 */
using UnityEngine;

[AddComponentMenu("Brigade/Gameplay/Spawner_Timed")]
public class Spawner_Timed : Spawner
{

	public	float		spawnDelay;
	public	float		spawnInterval 				= 10f;
	
	public	Character	spawnCharacter;
	
	private float		spawnTimer;

	// Use this for initialization
	protected override void Start()
	{
		base.Start();
		
		spawnTimer = spawnDelay;
	}
	
	// Update is called once per frame
	protected override void Update()
	{
		base.Update();
		
		spawnTimer -= Time.deltaTime;
		
		
		if(spawnTimer <= 0)
		{
			if(SpawnCreep( spawnCharacter ) != null)
			{
				// Adding the interval to the negative remainder keeps the overshoot. When
				// SpawnCreep returns null, the timer stays expired and the spawn is retried the
				// next frame.
				spawnTimer = spawnInterval + spawnTimer;
			}
		}

	}
}
