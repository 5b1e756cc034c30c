using UnityEngine;

/// <summary>
/// A droplet from a burst or exploded balloon: besides its water it carries the stage's area
/// damage, dealt once per balloon to each track object it reaches.
/// </summary>
public class Droplet_AOEStage : Droplet
{
	public int BalloonID = -1;
	public float AOEDamage = 0f;
	public Balloon SourceBalloon;

	protected override void HitObject(GameObject other)
	{
		TrackObject trackObject = other.GetComponentInParent<TrackObject>();
		if (trackObject != null && AOEDamage > 0f && trackObject.DropletAOEBalloonID != BalloonID)
		{
			trackObject.ProcessDropletAOE(this);
		}
		base.HitObject(other);
	}
}
