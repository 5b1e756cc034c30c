using UnityEngine;
using System.Collections.Generic;

public class SegmentedTrackData : MonoBehaviour 
{
	// Adding support for Poly-line tracks Using Line Segments
	public List<TrackSegment> segments;
	private float trackLength;
	
	 // Estimated slope for the view angle, used ONLY for scaling TrackObjects in a perspective lock track.
	public Vector3 perspectiveSlope = new Vector3(0.800f, 0.800f, 0.000f);
	
	public float TrackLength { get{ return trackLength;}}
	
	/// <summary>
	/// Init runs in Awake so that arc lengths and TrackLength are ready before Start methods query
	/// them, such as Weapon.Start.
	/// </summary>
	protected virtual void Awake()
	{
		Init();
	}

	protected virtual void Start(){}
	
	protected virtual void Update(){}

	protected virtual void Init()
	{
		//get the length of the track
		trackLength = 0;
		
		foreach(TrackSegment segment in segments)
		{
			if(!segment.Validate())
			{
				Debug.LogError("Error: Track Segment wasn't properly defined in the editor: " + segment.gameObject.name);
				continue;
			}
			
			segment.Init();
			trackLength += segment.ArcLength;
		}
	}

	/// <summary>
	/// Maps a coordinate to a 0 to 1 fraction of the whole track, using the first segment that
	/// crosses it. With segments of length 30 and 10, a hit at t 0.5 on the second gives 30/40 +
	/// 0.5*10/40 = 0.875.
	/// </summary>
	public float GetAxisIntersections(int axis, float value)
	{
		// calculate the t value
		for(int i = 0; i < segments.Count; i++)
		{
			float t = 	segments[i].GetAxisIntersection(axis,value);
			if(float.IsNaN(t) )
			{
				// skip to the next
				continue;
			}
			
			// we have a valid length, lets get the total time being added onto it
			
			// store stuff into another variable
			float tResult = 0;
			
			// iterate until we hit the list we are currently using
			for(int j = 0; j < i; j++)
			{
				// calculate the t value
				tResult += segments[j].ArcLength/trackLength;
			}
			
			// at this point we add the t value that we have been resulting in
			tResult += t*(segments[i].ArcLength/trackLength);
			return tResult;
		}
		return float.NaN;
	} // GetAxisIntersections

	/// <summary>
	/// distance is measured from the track start. The first segment that covers the remaining
	/// distance positions the object. Past the end, nothing moves.
	/// </summary>
	public void GoTo(TrackObject trackObject, float distance)
	{
		float remaining = distance;
		
		foreach(TrackSegment segment in segments)
		{
			// we are still within this segment, we found the value
			if(remaining <= segment.ArcLength)
			{
				segment.GoTo(trackObject, remaining);
				return;
			}
			
			// remove from the distance, and move onto the next list
			remaining -= segment.ArcLength;			
		}
	} // GoTo
}
