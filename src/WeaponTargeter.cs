using UnityEngine;

/// <summary>
/// Chooses what its weapon shoots at. The base finds the nearest track object in the weapon's
/// range that passes a filter; subclasses decide the filter.
/// </summary>
public class WeaponTargeter : MonoBehaviour
{
	protected Weapon.WeaponTargetingInfo targetInfo = new Weapon.WeaponTargetingInfo();
	protected SpatialQueryManager spatialQueryManager;

	protected virtual void Start()
	{
		GameObject globals = GameObject.Find("StaticGlobals");
		spatialQueryManager = globals != null ? globals.GetComponent<SpatialQueryManager>() : null;
	}

	public virtual Weapon.WeaponTargetingInfo Target(Weapon weapon)
	{
		targetInfo.valid = false;
		return targetInfo;
	}

	protected TrackObject FindTargetInRange(Weapon weapon, Filter filter)
	{
		TrackObject owner = weapon.GetComponent<TrackObject>();
		if (spatialQueryManager == null || owner == null)
		{
			return null;
		}
		SpatialQueryManager.SpatialQueryResult result = spatialQueryManager.findObjectsInTrackRegion(owner.GetTrackDataObject(), weapon.MinAlphaRange, weapon.MaxAlphaRange, filter);
		TrackObject nearest = null;
		float nearestDistance = float.MaxValue;
		foreach (System.Collections.Generic.KeyValuePair<float, TrackObject> pair in result.objects)
		{
			float distance = Mathf.Abs(pair.Key - owner.GetTrackAlpha());
			if (distance < nearestDistance)
			{
				nearest = pair.Value;
				nearestDistance = distance;
			}
		}
		return nearest;
	}
}
