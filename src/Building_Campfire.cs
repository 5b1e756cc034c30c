using UnityEngine;

[RequireComponent( typeof(WaterAbsorber) )]
[AddComponentMenu("Brigade/Objects/Building_Campfire")]
public class Building_Campfire : Building
{
	protected override void Awake()
	{
		base.Awake();

	}
	// Use this for initialization
	protected override void Start()
	{
		base.Start();

	}
	
	
	// Update is called once per frame
	protected override void Update()
	{
		base.Update();

	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	protected override void handleWaterChanged(Attribute_Basic sender, int water, int waterDelta)
	{
		base.handleWaterChanged(sender, water, waterDelta);

		// Only gains douse the fire; the reset to zero below makes a further change with a
		// negative delta, which returns here.
		if(waterDelta <= 0) 	//fire goes out only when we gain water
		{
			return;
		}

		//------------------------
		// fuel loss
		//------------------------
		attr_character.Health -= attr_character.Water;
		// Water is consumed, so every gain damages health by the full stored amount, which is then
		// only the new water.
		attr_character.Water = 0;

	}

	public override void OnPause()
	{
		base.OnPause();
	}

	public override void OnResume()
	{
		base.OnResume();
	}

}
