/*
 * A building that removes its weapon, targeter and trigger components when its health reaches
 * zero, before the base class moves it to the destroyed state.
 */
using UnityEngine;

[AddComponentMenu("Brigade/Objects/Building_Tower")]
public class Building_Tower : Building
{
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

	protected override void handleHealthChanged(Attribute_Basic sender, float health, float healthDelta)
	{
		if(health <= 0)
		{
			Destroy( GetComponent<Weapon>() );
			Destroy( GetComponent<WeaponTargeter>() );
			Destroy( GetComponent<WeaponTrigger>() );
		}

		base.handleHealthChanged(sender, health, healthDelta);
	}
}
