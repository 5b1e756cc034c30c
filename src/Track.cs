using UnityEngine;

/// <summary>
/// Moves its TrackObject along a track. trackTime is the distance travelled from the track's
/// start, trackAlpha the same as a fraction (0 to 1) of the track's length; setting either puts
/// the object at that point.
/// </summary>
public class Track : MonoBehaviour
{
	protected SegmentedTrackData segmentedTrackData;
	private float distance;

	public float trackTime
	{
		get { return distance; }
		set
		{
			distance = segmentedTrackData != null ? Mathf.Clamp(value, 0f, segmentedTrackData.TrackLength) : value;
			if (segmentedTrackData != null)
			{
				segmentedTrackData.GoTo(GetComponent<TrackObject>(), distance);
			}
		}
	}

	public float trackAlpha
	{
		get { return segmentedTrackData != null && segmentedTrackData.TrackLength > 0f ? distance / segmentedTrackData.TrackLength : 0f; }
		set { trackTime = segmentedTrackData != null ? value * segmentedTrackData.TrackLength : 0f; }
	}

	public Vector3 PerspectiveSlope
	{
		get { return segmentedTrackData != null ? segmentedTrackData.perspectiveSlope : Vector3.zero; }
	}

	protected virtual void Awake()
	{
	}

	protected virtual void Start()
	{
	}

	protected virtual void Update()
	{
	}

	protected virtual void OnDestroy()
	{
	}

	public virtual void InitTrack(GameObject trackDataObject)
	{
		segmentedTrackData = trackDataObject != null ? trackDataObject.GetComponent<SegmentedTrackData>() : null;
		if (segmentedTrackData == null)
		{
			Debug.LogError(name + ":Track:InitTrack: no SegmentedTrackData on the track data object.");
		}
	}
}
