/*
 * Drives a fighter character along the track by choosing a controller state on each AI tick.
 * AIUpdate queries the SpatialQueryManager for attack-filter hits between the character's near and
 * far edges. The first hit the character is not in front of becomes the fight target, and the
 * controller enters engaged, which puts the character into fight. Otherwise AdvanceIfAble sends
 * the character to idle if it is already in front of a boundary alpha, or to walk through advance.
 * The boundary is set one frame after Start by a coroutine, and hit-react or AI-request events
 * from Character_Fighter force idle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Brigade/AI/FireDude")]
public class AIController_TrackCharacter : AIController
{
  /// <summary>
  /// Name of a scene object whose x position marks where advancing stops; if no object by this name
  /// is found, the boundary falls back to a track end.
  /// </summary>
  public string trackBoundaryObjectName = string.Empty;
  /// <summary>
  /// Track alpha that AdvanceIfAble compares against; it keeps 1.0 until setupBoundary has run.
  /// </summary>
  private float trackAlphaBoundary = 1.0f;
  private SpatialQueryManager spatialQueryManager;
  protected Filter idleFilter;
  protected Filter attackFilter;

  protected override void InitStates()
  {
    //Call the super
    base.InitStates();

    //add new state
    AddState(new StateMachine.State("advance", null,
      new StateMachine.State.StateUpdate(AdvanceUpdate),
      new StateMachine.State.StateBegin(AdvanceBegin),
      new StateMachine.State.StateEnd(AdvanceEnd)));
    AddState(new StateMachine.State("idle", null,
      new StateMachine.State.StateUpdate(IdleUpdate),
      new StateMachine.State.StateBegin(IdleBegin),
      new StateMachine.State.StateEnd(IdleEnd)));
    AddState(new StateMachine.State("engaged", null,
      new StateMachine.State.StateUpdate(EngagedUpdate),
      new StateMachine.State.StateBegin(EngagedBegin),
      new StateMachine.State.StateEnd(EngagedEnd)));
  }

  protected override void Awake()
  {
    base.Awake();
  }

  protected virtual Filter GetAttackFilter()
  {
    return new Filter(character, ShouldAttack);
  }

  protected virtual Filter GetIdleFilter()
  {
    return null;
  }

  protected override void Start()
  {
    base.Start();
    GameObject staticGlobals = GameObject.Find("StaticGlobals");
		if (staticGlobals != null)
		{
      //Grab the cool spatial queries
      spatialQueryManager = staticGlobals.GetComponent<SpatialQueryManager>();
		}
    else
    {
      Debug.LogError("No SpatialQueryManager object found");
    }
    idleFilter = GetIdleFilter();
    attackFilter = GetAttackFilter();
    Character_Fighter thisChar = character as Character_Fighter;
    if (thisChar)
    {
      thisChar.NotifyHitReactComplete += ForceDecision;
      thisChar.RequestAIDecision += ForceDecision;
    }
    StartCoroutine(setupBoundary());
  }

  private IEnumerator setupBoundary()
  {
    // Waits one frame before reading the track data and the boundary object.
    yield return null;
    SegmentedTrackData segmentData = character.GetTrackDataObject().GetComponent<SegmentedTrackData>();
    GameObject go = GameObject.Find(trackBoundaryObjectName);
    if (go == null)
    {
      // With no boundary object, the boundary is 1.0 when GetAscending is true and 0.0 otherwise.
      if (character.GetAscending())
      {
        trackAlphaBoundary = 1.0f;
      }
      else
      {
        trackAlphaBoundary = 0.0f;
      }
    }
    else
    {       
      // Converts the boundary object's world x into a track alpha on the character's segmented
      // track.
      trackAlphaBoundary = segmentData.GetAxisIntersections(1, go.transform.position.x);
    }
  }
    

  protected override void Update()
  {
    base.Update();
  }

  protected override void AIUpdate()
  {
    float nearEdge = spatialQueryManager.getTrackObjectEdge(character);
    float farEdge = spatialQueryManager.getTrackObjectEdge(character, false);
    SpatialQueryManager.SpatialQueryResult result = spatialQueryManager.findObjectsInTrackRegion(character.GetTrackDataObject(), nearEdge, farEdge, attackFilter);
    if (result.objects.Count >= 1)
    {
      bool foundAttackTarget = false;
      foreach (KeyValuePair<float, TrackObject> pair in result.objects)
      {
        // The loop takes the first match in result.objects' enumeration order and skips hits the
        // character is already in front of.
        if (!character.isInFrontOf(pair.Value.GetTrackAlpha()))
        {
          // The target is stored before the transition, so it is already set when EngagedBegin
          // moves the character into fight.
          Character_Fighter.StateData_Fight fightState = character.GetStateData("fight") as Character_Fighter.StateData_Fight;
          fightState.target = pair.Value.gameObject;
          foundAttackTarget = true;
          GotoState("engaged");
          break;
        }
      }
      // If every hit lies behind the character, the controller moves on as if nothing were
      // attackable.
      if (!foundAttackTarget)
      {
        AdvanceIfAble();
      }
    }
    else if (result.objects.Count <= 0)
    {
      if (idleFilter != null)
      {
        result = spatialQueryManager.findObjectsInTrackRegion(character.GetTrackDataObject(), nearEdge, farEdge, idleFilter);
        if (result.objects.Count >= 1)
        {
          GotoState("idle");
        }
        else
        {
          AdvanceIfAble();
        }
      }
      else
      {
        AdvanceIfAble();
      }
    }
  }

  protected virtual void AdvanceIfAble()
  {
    // Stops the character once it is in front of the boundary alpha and keeps it idle there.
    if (character.isInFrontOf(trackAlphaBoundary))
    {
      GotoState("idle");
    }
    else
    {
      GotoState("advance");
    }
  }

  /// <summary>
  /// Handles both Character_Fighter events; going to idle lets the next AIUpdate choose again.
  /// </summary>
  protected virtual void ForceDecision(Character sender)
  {
    GotoState("idle");
  }

  protected virtual void AdvanceBegin(StateMachine.State beginState, StateMachine.State endState)
  {
    character.GotoState("walk");
  }

  protected virtual void AdvanceEnd(StateMachine.State beginState, StateMachine.State endState)
  {
  }

  protected virtual void AdvanceUpdate(StateMachine.State currentState)
  {
  }

  protected virtual void IdleBegin(StateMachine.State beginState, StateMachine.State endState)
  {
    character.GotoState("idle");
  }

  protected virtual void IdleEnd(StateMachine.State beginState, StateMachine.State endState)
  {
  }

  protected virtual void IdleUpdate(StateMachine.State currentState)
  {
  }

  protected virtual void EngagedBegin(StateMachine.State beginState, StateMachine.State endState)
  {
    character.GotoState("fight");
  }

  protected virtual void EngagedEnd(StateMachine.State beginState, StateMachine.State endState)
  {
  }

  protected virtual void EngagedUpdate(StateMachine.State currentState)
  {
  }

  public static bool ShouldAttack(TrackObject a, TrackObject b)
  {
    TrackObstacleData obstacleB = b.GetComponent<TrackObstacleData>();;
    return ((obstacleB != null) && obstacleB.FilterOnTrackObject(a));
  }
}
