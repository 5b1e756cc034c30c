/*
 * Base trigger that moves its Weapon between states. Trigger starts a countdown of activateDelay
 * seconds, after which Update switches the weapon to "activated"; Untrigger stops the countdown
 * and returns the weapon to "idle". With lowAmmoDeactivate set, having less water than one shot
 * costs untriggers it automatically.
 */
using UnityEngine;

public class WeaponTrigger : MonoBehaviour
{
	protected Weapon weapon;
	public float activateDelay = 0;
	private float activateTimer = 0;
	private bool activating = false;
	public bool lowAmmoDeactivate = false;
	
	protected bool Activating
	{
		get { return activating; }
	}
	
	protected virtual void Start()
	{
		weapon = GetComponent<Weapon>();
	}
	
	protected virtual void Update()
	{
		// Runs before the countdown, so a weapon that is out of water never reaches "activated" in
		// that frame.
		if(activating && lowAmmoDeactivate && GetComponent<Attribute_Basic>().Water < weapon.shotCost)
		{
			Untrigger();
		}
		
		if(activating)
		{
			activateTimer -= Time.deltaTime;
			// The state check keeps the weapon from re-entering "activated" every frame once it is
			// there.
			if(activateTimer <= 0 && !weapon.IsInState("activated"))
			{
				weapon.GotoState("activated");
			}
		}
	}
	
	protected virtual void Trigger()
	{
		activating = true;
		activateTimer = activateDelay;
	}
	
	protected virtual void Untrigger()
	{
		activating = false;
		weapon.GotoState("idle");
	}
}
