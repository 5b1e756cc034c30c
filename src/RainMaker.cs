/*
 * Every frequency seconds, asks the DropletGenerator on the same object for numDrops droplets
 * aimed up and to the left. It keeps a running total and stops once the total passes maxDrops,
 * unless maxDrops is -1.
 */
using UnityEngine;

public class RainMaker : MonoBehaviour 
{
	private DropletGenerator dropletGenerator;
	public float frequency = 2f;
	public int numDrops = 10;

	public int maxDrops = -1; // -1 means becomes infinite
	private Vector3 direction;

	private float timer = 0;
	
	private int totalDrops = 0;
	private bool spawn = true;
	
	protected virtual void Start()
	{
		dropletGenerator = GetComponent<DropletGenerator>();
		direction = new Vector3(  -1, 1, 0);
		timer = frequency;
	}
	
	protected virtual void Update()
	{
		timer -= Time.deltaTime;
		
		if(timer <= 0 && spawn)
		{
			dropletGenerator.Generate(numDrops, direction, 1, true);
			timer += frequency;
			
			totalDrops+= numDrops;
			// Stops only after the total exceeds the cap: numDrops 10 with maxDrops 20 gives three
			// bursts, or 30 drops.
			if (totalDrops > maxDrops && maxDrops != -1)
			{
				spawn = false;
			}
		}
	}
}
