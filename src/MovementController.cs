/*
 * Moves a TrackObject along its track. Initialize binds the track object, builds its filters,
 * finds the SpatialQueryManager and enables movement, and callers then pick a MoveCommand. Each
 * frame, Update calls whichever update delegate is active, and OnPause and OnResume swap it.
 * MainUpdate advances track time only when forward movement is requested and not blocked.
 */
using UnityEngine;
using System.Collections.Generic;

public class MovementController : StateMachineObject
{
	public enum MoveCommand
	{
		Forward = 0,
		Backward=1,
		HoldGround=2,
	};
	protected TrackObject trackObject;
	/// <summary>
	/// Forward is the enum's zero value, so an object that never gets a command moves forward once
	/// enabled.
	/// </summary>
	protected MoveCommand desiredMove;
	protected SpatialQueryManager spatialQueryManager;
	protected bool friendly_blocked_forward;
    protected bool enemy_blocked_forward;
	protected Filter teamFilter;
	protected Filter sizeFilter;
	/// <summary>
	/// This stays false until Initialize, so MainUpdate does nothing before then.
	/// </summary>
	protected bool bEnabled;
    public bool doEnforceCollision = true;
    delegate void UpdateDelegate();
    UpdateDelegate ActiveUpdate;

    public bool GetFriendlyBlockedForward()
    {
        return friendly_blocked_forward;
    }

    protected override void Start()
    {
        base.Start();


        // ActiveUpdate is set here, so Update must not run before Start; Unity calls Start before
        // the first Update.
        ActiveUpdate = MainUpdate;
    
    }

    protected override void Update()
    {
        ActiveUpdate();
    }

	protected float GetTrackDirection(bool bAscending)
    {
		return  (bAscending)? 1.0f:-1.0f;
	}
	
	public void Initialize(TrackObject toDrive)
	{
		trackObject = toDrive;
		teamFilter = new Filter(trackObject, TrackObject.DifferentTeamCompare);
		sizeFilter = new Filter(trackObject, TrackObject.DifferentTeamAndBiggerCompare);
		GameObject staticGlobals =  GameObject.Find("StaticGlobals");
		
		if (staticGlobals != null)
		{
			spatialQueryManager = staticGlobals.GetComponent<SpatialQueryManager>();
			
		}
		else
		{
			Debug.LogError("No SpatialQueryManager object found");
		}
		
		bEnabled = true;
		
	}
	
	public void Enable(bool toEnable)
	{
		
		// Disabling keeps desiredMove, so re-enabling resumes the last command.
		bEnabled = toEnable;
	}
	public void MoveForward()
	{
		desiredMove = MoveCommand.Forward;
	}
	public void MoveBackward()
	{
		desiredMove = MoveCommand.Backward;
	}
	public void HoldGround()
	{
		desiredMove = MoveCommand.HoldGround;
	}

	public void Move(MoveCommand _desiredMove)
	{
		desiredMove = _desiredMove;
	}
	
	protected virtual void CheckForBlocking()
	{
		// Both flags reset each call; a bigger object of another team ahead blocks forward movement.
		enemy_blocked_forward = false;
		friendly_blocked_forward = false;
		GameObject trackdata = trackObject.GetTrackDataObject();
		float alpha = trackObject.GetTrackAlpha();

		float edge = spatialQueryManager.getTrackObjectEdge(trackObject, true);
		float otherEnd = spatialQueryManager.getTrackObjectEdge(trackObject, false); 
		bool ascending = trackObject.GetAscending();

		// The query covers the span between this object's own two edges and is filtered through
		// sizeFilter.
		SpatialQueryManager.SpatialQueryResult result = spatialQueryManager.findObjectsInTrackRegion(trackdata, edge, otherEnd, sizeFilter );
		foreach (KeyValuePair<float, TrackObject> pair in result.objects)
		{
			if (!pair.Value.Equals(trackObject))
			{ // if not me
				// An object counts as ahead when its alpha is past ours in the travel direction:
				// higher when ascending, lower when descending.
				if  (((pair.Value.GetTrackAlpha() > alpha) && ascending ) || 
					((pair.Value.GetTrackAlpha() < alpha) && !ascending ) )
				{
					enemy_blocked_forward = true;
					break;
				}
			}
		}
       

		
	}


    public override void OnPause()
    {
        base.OnPause();

        ActiveUpdate = PausedUpdate;
    }

    public override void OnResume()
    {
        base.OnResume();

        ActiveUpdate = MainUpdate;
    }

    public void MainUpdate()
    {
        base.Update();

        if (bEnabled && desiredMove == MoveCommand.Forward && !friendly_blocked_forward && !enemy_blocked_forward)
        {
            // With speed 2, deltaTime 0.02 and a descending track, the step is -0.04, which is
            // added to trackTime.
            float step = GetTrackDirection(trackObject.GetAscending()) * trackObject.trackAttributes.speed * Time.deltaTime;
            trackObject.trackAttributes.track.trackTime += step;
        }
    }

    public void PausedUpdate()
    {

    }
}
