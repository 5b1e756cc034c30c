/*
 * A straight track segment between StartPosition and EndPosition. Init measures its length,
 * GetAxisIntersection turns a coordinate into a 0 to 1 fraction along it, and GoTo places an
 * object by distance along it.
 */
using UnityEngine;

public class LinearTrackSegment : TrackSegment
{	
	protected override void Awake(){}
	protected override void Start(){}
	protected override void Update(){}
	
	public override void Init()
	{
		// Must run before GoTo, which divides by arcLength.
		arcLength = Vector3.Distance(StartPosition, EndPosition);
	}
	
	public override bool Validate()
	{
		return (startPoint != null && endPoint != null || startPointVector != endPointVector);
	}
	
	public override float GetAxisIntersection(int axis, float value)
	{
		// calculate the t value
		int axisCmp = (axis == 1) ? 0 : 1;
		// Axis 1 compares against x (index 0), and any other axis against y; with start x 0, end x
		// 10 and value 4, t is 0.4, and values off the segment give NaN.
		float t = (value - StartPosition[axisCmp])/(EndPosition[axisCmp] - StartPosition[axisCmp] );
		
		return (t >= 0 && t <= 1) ? t : float.NaN;
	}
	
	public override void GoTo(TrackObject trackObject, float distance)
	{
		// The distance along this segment, divided by arcLength, gives a 0 to 1 fraction.
		float t = distance/arcLength;
		// Linear interpolation, so a distance of 5 on a segment 10 long lands halfway.
		trackObject.TrackPosition = StartPosition + t*(EndPosition - StartPosition);
	}
}
