/*
 * Picks a target through the base FindTargetInRange, using a filter that accepts track objects
 * with a WaterAbsorber and an Attribute_Basic that still have room for water. The result goes into
 * the shared targetInfo, either marked valid with the target's position or marked invalid.
 */
using UnityEngine;

[AddComponentMenu("Brigade/Weapon/Targeters/WaterAbsorbers")]
public class WeaponTargeter_WaterAbsorbers : WeaponTargeter
{	
	protected override void Start()
	{
		base.Start();
	}
	
	public override Weapon.WeaponTargetingInfo Target(Weapon weapon)
	{
		targetInfo.target = FindTargetInRange(weapon, new Filter(weapon.GetComponent<TrackObject>(), HasWaterAvailableAbsorber));
		
		if(targetInfo.target != null)
		{
			targetInfo.location = targetInfo.target.transform.position;
			targetInfo.valid = true;
		}
		else
		{
			// When no target is found, location keeps its previous value and only valid is
			// cleared.
			targetInfo.valid = false;
		}
		
		return targetInfo;
	}
	
	public static bool HasWaterAvailableAbsorber(TrackObject a, TrackObject b)
	{
		WaterAbsorber absorber = b.GetComponent<WaterAbsorber>();
		Attribute_Basic targetAttributes = b.GetComponent<Attribute_Basic>();
		
		// Rejects b when it is a itself, when it lacks either component, or when it already holds
		// waterMax or more.
		return (a != b && absorber != null && targetAttributes != null && (targetAttributes.Water < targetAttributes.waterMax));
	}
}
