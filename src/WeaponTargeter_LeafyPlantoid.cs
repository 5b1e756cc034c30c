/*
 * Chooses a target for a leafy plantoid's weapon from the objects a spatial query returns for the
 * owner's track. The query keeps only other objects that have a WaterAbsorber and an
 * Attribute_Character. Candidates within the weapon's alpha range are scored, and the highest
 * score becomes the target. Target then writes the winner and its position into the inherited
 * targetInfo, or marks it invalid when nothing is found.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[AddComponentMenu("Brigade/Weapon/Targeters/LeafyPlantoid")]
public class WeaponTargeter_LeafyPlantoid : WeaponTargeter
{
	protected override void Start()
	{
		base.Start();
	}
	
    public override Weapon.WeaponTargetingInfo Target(Weapon weapon)
    {
        // targetInfo is an inherited field that is reused on every call, so callers receive the
        // same object each time.
        targetInfo.target = FindLeafyTarget(weapon);
        if (targetInfo.target != null)
        {
            targetInfo.location = targetInfo.target.transform.position;
            targetInfo.valid = true;
        }
        else
        {
            targetInfo.valid = false;
        }

        return targetInfo;
    }

    protected TrackObject FindLeafyTarget(Weapon weapon)
    {
        TrackObject owner = weapon.GetComponent<TrackObject>();
        SpatialQueryManager.SpatialQueryResult result = spatialQueryManager.findObjectsInTrackRegion(owner.GetTrackDataObject(), 0.0f, 1.0f, new Filter(owner, HasAttributesAndAbsorber));
        TrackObject bestFriend = null;
        float bestFriendScore = 0.0f;
		
		// This flag scans every queried object, including those outside the weapon's alpha range.
		// So a combustible that is out of range still rules out leaf targets.
		bool isAnyCombustiblePresent = false;
		foreach (KeyValuePair<float, TrackObject> pair in result.objects) 
		{
            Attribute_Character targetAttributes = pair.Value.GetComponent<Attribute_Character>();
			isAnyCombustiblePresent |= targetAttributes != null && targetAttributes.team == Attribute_Character.Team.Combustible;
		}

        foreach (KeyValuePair<float, TrackObject> pair in result.objects)
        {
            float score = 0;
            // The gap in track alpha between candidate and owner. Only leaf scoring uses it, so
            // nearer leaves score higher.
            float distPenalty = Math.Abs(pair.Key - owner.GetTrackAlpha());

            Attribute_Character targetAttributes = pair.Value.GetComponent<Attribute_Character>();
            if (targetAttributes == null || pair.Key < weapon.MinAlphaRange || pair.Key > weapon.MaxAlphaRange)
            {
                continue;
            }
            bool isTargetLeaf = pair.Value.GetComponent<Character_LeafyPlantoid>() != null;
            // Combustibles always win, and among them the higher alpha wins; e.g. 0.3 scores
            // 2000.3 and beats 0.2 at 2000.2.
            if (targetAttributes.team == Attribute_Character.Team.Combustible)
            {
                score += 2000.0f + pair.Key;
            }
			else if (!isAnyCombustiblePresent && isTargetLeaf)
			{
				score = 500 - distPenalty;
			}
            else if (!isTargetLeaf && targetAttributes.Water < targetAttributes.waterMax)
            {
                // Non-leaf objects that are not full score higher the less water they hold; e.g.
                // Water 10 gives 990 and beats Water 40 at 960.
                score = 1000 - targetAttributes.Water;
            }

            // Ties keep the earlier candidate. A candidate that matches no rule scores 0, but it
            // is still chosen if nothing was chosen before it.
            if (bestFriend == null || score > bestFriendScore)
            {
                bestFriendScore = score;
                bestFriend = pair.Value;
            }
        }

        return bestFriend;
    }
	
	/// <summary>
	/// Rejects b when it is a itself or when it lacks either component.
	/// </summary>
	public static bool HasAttributesAndAbsorber(TrackObject a, TrackObject b)
	{
		WaterAbsorber waterAbsorber = b.GetComponent<WaterAbsorber>();
        Attribute_Character attributeCharacter = b.GetComponent<Attribute_Character>();

		return a != b && waterAbsorber != null && attributeCharacter != null;
	}
}
