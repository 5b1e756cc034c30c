using UnityEngine;

public abstract class TrackSegment : MonoBehaviour 
{
	public enum InterpolationType 
	{
		LINEAR,
	}
	
	// Starting point of the track
	public Transform startPoint;
	
	// Ending point of the track
	public Transform endPoint;
	
	// Position value relative to track game object that specified the starting point of the track
	public Vector3 startPointVector = new Vector3();
	
	// Position value relative to track game object that specified the ending point of the track
	public Vector3 endPointVector = new Vector3();
	
	// defines the speed of this current object
	public float speed = 1;

	// Arc length of the track, essentially its total length
	protected float arcLength;
	
	// Absolute position value of the starting point which is calculated based off of the position of the track.
	public Vector3 StartPosition 
	{
		get 
		{
			// Set Transforms take priority. Otherwise the offsets are added to this object's
			// position, so the ends move with it.
			return startPoint != null ? startPoint.position : transform.position + startPointVector;
		}
	}
	
	// Absolute position value of the endpoint which is calculated based off of the position of the track.
	public Vector3 EndPosition
	{
		get
		{
			return (endPoint != null ? endPoint.position : transform.position + endPointVector);
		}
	}
	
	// The total arc-length of the Line Segment
	public float ArcLength
	{
		// Stays zero until Init runs.
		get
		{
			return arcLength;
		}
	}
	
	protected abstract void Awake();
	
	protected abstract void Start();
	
	protected abstract void Update();

	public abstract void Init();
	
	public abstract bool Validate();

	/// <summary>
	/// Callers treat NaN as no intersection with this segment.
	/// </summary>
	public abstract float GetAxisIntersection(int axis, float value);
	
	public abstract void GoTo(TrackObject trackObject, float distance);
}
