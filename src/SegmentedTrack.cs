using UnityEngine;
using System.Collections.Generic;

public class SegmentedTrack : MonoBehaviour 
{
	// Adding support for Poly-line tracks Using Line Segments
	public List<TrackSegment> segments;
	private float trackLength;
	
	protected virtual void Awake()
	{
		if(segments == null)
			segments = new List<TrackSegment>();
	}

	protected virtual void Start(){}
	
	protected virtual void Update(){}
	
	/// <summary>
	/// Sums the lengths of valid segments. Invalid ones are logged, skipped and left uninitialised.
	/// </summary>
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
}
