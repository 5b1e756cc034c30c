/*
 * Triggers when the weapon reports a valid target and untriggers when the target is lost, calling
 * Trigger or Untrigger only when that changes.
 */
using UnityEngine;

[AddComponentMenu("Brigade/Weapon/Triggers/AutoShoot")]
public class WeaponTrigger_AutoShoot : WeaponTrigger
{
	protected override void Start()
	{
		base.Start();
	}
	
	protected override void Update()
	{
		base.Update();

		bool valid = weapon.GetTargetingInfo().valid;

		if(valid && !Activating)
		{     
			Trigger();
		}
		else if(!valid && Activating)
		{ 
			Untrigger(); 
		}
	}
}
