/*
 * Lists which teams and sizes an obstacle blocks: a track object is blocked only if both its team
 * and its size are listed.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrackObstacleData : MonoBehaviour
{
    public List<Attribute_Character.Team> TeamsToBlock = new List<Attribute_Character.Team>();
    public List<Attribute_Character.Size> SizesToBlock = new List<Attribute_Character.Size>();

    public bool FilterOnTrackObject(TrackObject trackObj)
    {
        // If either list is empty, nothing is blocked.
        return (TeamsToBlock.Contains(trackObj.Attr_character.team) && SizesToBlock.Contains(trackObj.Attr_character.size));
    }
}
