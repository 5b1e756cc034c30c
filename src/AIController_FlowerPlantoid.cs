/*
 * Decides on each AI tick whether the flower plantoid should switch to its "burning" state. It
 * does so either because it already carries a Condition_Burning component, or because the spatial
 * query manager finds at least one combustible-team object between the character's front and back
 * track edges. Start must run before AIUpdate, since it looks up the SpatialQueryManager on
 * StaticGlobals and builds the filter the query uses.
 */
using UnityEngine;

public class AIController_FlowerPlantoid : AIController
{
	SpatialQueryManager spatialQueryManager;
	Filter shouldLightOnFire;

	// Use this for initialization
	protected override void Start ()
	{
		base.Start ();
		GameObject globalsObj = GameObject.Find ("StaticGlobals");
		if (globalsObj != null) {
			spatialQueryManager = globalsObj.GetComponent<SpatialQueryManager> ();
		} else {
			Debug.LogError ("No SpatialQueryManager object found in AIController_FlowerPlantoid");
		}		
		
		shouldLightOnFire = new Filter (character, isCombustible);
	}
	
	// Update is called once per frame
	protected override void Update ()
	{
		base.Update ();
	}
	
	protected override void AIUpdate ()
	{
		Condition_Burning burning = gameObject.GetComponent<Condition_Burning> ();
		if (burning != null) {			// Burning
			character.GotoState ("burning");
		} else {
			// The two edges bound the searched region; the boolean picks front or back.
			float front = spatialQueryManager.getTrackObjectEdge (character, true);
			float back = spatialQueryManager.getTrackObjectEdge (character, false);
			
			SpatialQueryManager.SpatialQueryResult burningObjects = spatialQueryManager.findObjectsInTrackRegion (
				character.GetTrackDataObject (), 
				front, 
				back, 
				shouldLightOnFire);
			
			// One matching object is enough; with none the current state is left alone.
			if (burningObjects.objects.Count >= 1) {
				character.GotoState ("burning");
			}
		}
	}
	
	/// <summary>
	/// Ignores its first argument and tests only the second object's team.
	/// </summary>
	public static bool isCombustible (TrackObject a, TrackObject b)
	{
		return b.Attr_character.team == Attribute_Character.Team.Combustible;
	}
}
