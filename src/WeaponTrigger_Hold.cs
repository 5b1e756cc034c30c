/*
 * Fires while a finger is held down: finger down calls Trigger and finger up calls Untrigger,
 * through handlers added in Start to the required InputListener. Both handlers return true.
 */
using UnityEngine;

[AddComponentMenu("Brigade/Weapon/Triggers/Hold")]
[RequireComponent(typeof(InputListener))]
public class WeaponTrigger_Hold : WeaponTrigger
{
	protected override void Start()
	{
		base.Start();
		
		GetComponent<InputListener>().OnFingerDown += handleFingerDown;
		GetComponent<InputListener>().OnFingerUp += handleFingerUp;
	}
	
	protected override void Update()
	{
		base.Update();
	}
	
	
    public bool handleFingerDown(int fingerIndex, Vector2 fingerPos)
    {
    	// Each press restarts the activateDelay countdown.
    	Trigger();
    	
    	return true;
    }
	
	public bool handleFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
    {
    	Untrigger();
    	
    	return true;
    }
}
