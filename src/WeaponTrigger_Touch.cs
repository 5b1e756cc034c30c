/*
 * Toggles the weapon with taps: a finger down triggers it when the weapon is idle and untriggers
 * it otherwise.
 */
using UnityEngine;

[AddComponentMenu("Brigade/Weapon/Triggers/Touch")]
[RequireComponent(typeof(InputListener))]
public class WeaponTrigger_Touch : WeaponTrigger
{
	protected override void Start()
	{
		base.Start();
		
		GetComponent<InputListener>().OnFingerDown += handleFingerDown;
	}
	
	protected override void Update()
	{
		base.Update();
	}
	
	
    public bool handleFingerDown(int fingerIndex, Vector2 fingerPos)
    {
    	// The weapon stays idle during the activateDelay countdown, so a second tap in that time
    	// restarts the countdown instead of cancelling it.
    	if(weapon.IsInState("idle"))
    	{
    		Trigger();
    	}
    	else
    	{
    		Untrigger();
    	}
    	
    	return true;
    }
}
