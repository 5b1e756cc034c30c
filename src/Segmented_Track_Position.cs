/*
 * Track component whose lifecycle methods defer to Track. After the base InitTrack, it moves this
 * object's TrackObject to the start of the first segment.
 */
using UnityEngine;

[AddComponentMenu("2D Framework/Track/Tracks/Track_Position")]
public class Segmented_Track_Position : Track
{	
	protected override void Awake()
	{
		base.Awake();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
	
	protected override void Start()
	{
		base.Start();
	}
		
	protected override void Update()
	{
		base.Update();
	}
	
	public override void InitTrack(GameObject trackDataObject)
	{
		base.InitTrack(trackDataObject);
		
		// Needs a TrackObject on this GameObject and at least one segment in segmentedTrackData.
		GetComponent<TrackObject>().TrackPosition = segmentedTrackData.segments[0].StartPosition;
	}
}
