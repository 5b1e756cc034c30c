using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Knows every TrackObject on every track and answers which of them stand in a stretch of a
/// track. Positions and edges are track alphas (0 to 1 along the track).
/// </summary>
public class SpatialQueryManager : MonoBehaviour
{
	/// <summary>
	/// The objects found, each with its track alpha, nearest to the query's first alpha first.
	/// </summary>
	public class SpatialQueryResult
	{
		public List<KeyValuePair<float, TrackObject>> objects = new List<KeyValuePair<float, TrackObject>>();
	}

	private List<TrackObject> trackObjects = new List<TrackObject>();

	public void registerTrackObject(TrackObject trackObject)
	{
		if (!trackObjects.Contains(trackObject))
		{
			trackObjects.Add(trackObject);
		}
	}

	public void unregisterTrackObject(TrackObject trackObject)
	{
		trackObjects.Remove(trackObject);
	}

	// Half the object's width along the track, as a track alpha.
	private float halfWidth(TrackObject trackObject)
	{
		GameObject trackData = trackObject.GetTrackDataObject();
		SegmentedTrackData data = trackData != null ? trackData.GetComponent<SegmentedTrackData>() : null;
		if (data == null || data.TrackLength <= 0f)
		{
			return 0f;
		}
		return trackObject.GetBounds().extents.x / data.TrackLength;
	}

	/// <summary>
	/// The object's front edge (the side it travels toward) or its back edge.
	/// </summary>
	public float getTrackObjectEdge(TrackObject trackObject, bool front = true)
	{
		float direction = trackObject.GetAscending() ? 1f : -1f;
		return trackObject.GetTrackAlpha() + (front ? direction : -direction) * halfWidth(trackObject);
	}

	/// <summary>
	/// Objects on that track whose extent overlaps the stretch between the two alphas (in either
	/// order) and that pass the filter.
	/// </summary>
	public SpatialQueryResult findObjectsInTrackRegion(GameObject trackDataObject, float alphaA, float alphaB, Filter filter)
	{
		float min = Mathf.Min(alphaA, alphaB);
		float max = Mathf.Max(alphaA, alphaB);
		List<TrackObject> inRegion = new List<TrackObject>();
		foreach (TrackObject trackObject in trackObjects)
		{
			if (trackObject == null || trackObject.trackAttributes.track == null || trackObject.GetTrackDataObject() != trackDataObject)
			{
				continue;
			}
			float alpha = trackObject.GetTrackAlpha();
			float half = halfWidth(trackObject);
			if (alpha + half >= min && alpha - half <= max)
			{
				inRegion.Add(trackObject);
			}
		}
		if (filter != null)
		{
			inRegion = filter.checkList(inRegion);
		}
		// Nearest to the first alpha first; a stable insert keeps objects at the same distance in
		// the order they were registered.
		SpatialQueryResult result = new SpatialQueryResult();
		foreach (TrackObject trackObject in inRegion)
		{
			KeyValuePair<float, TrackObject> pair = new KeyValuePair<float, TrackObject>(trackObject.GetTrackAlpha(), trackObject);
			int i = result.objects.Count;
			while (i > 0 && Mathf.Abs(result.objects[i - 1].Key - alphaA) > Mathf.Abs(pair.Key - alphaA))
			{
				i--;
			}
			result.objects.Insert(i, pair);
		}
		return result;
	}
}
