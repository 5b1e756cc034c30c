/*
 * Drives a charger character along the track by choosing one of three controller states on each AI
 * tick. AIUpdate asks the SpatialQueryManager for track objects between the character's track
 * alpha and its far edge that pass the attack filter. Any hits become targets in the character's
 * explode state data, and the controller enters engaged, which puts the character into explode.
 * With no hits, an optional idle filter picks idle or advance, which move the character to idle or
 * drive.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Brigade/AI/FireDude")]
public class AIController_Impala : AIController
{
  /// <summary>
  /// Looked up in Start from the StaticGlobals object; it stays null if that object is missing.
  /// </summary>
  private SpatialQueryManager spatialQueryManager;
  protected Filter idleFilter;
  protected Filter attackFilter;
  protected Filter teamFilter;

  /// <summary>
  /// Adds advance, idle and engaged to the base states, each with update, begin and end callbacks;
  /// only the begin callbacks change the character's own state.
  /// </summary>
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

  /// <summary>
  /// Pairs this character with ShouldAttack; it is built in Start, after Awake has set character.
  /// </summary>
  protected virtual Filter GetAttackFilter()
  {
    return new Filter(character, ShouldAttack);
  }

  /// <summary>
  /// Returning null makes AIUpdate skip the second query and go straight to advance when nothing is
  /// attackable.
  /// </summary>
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
    teamFilter = new Filter(character, TrackObject.DifferentTeamCompare);
    // The as cast gives null for other character types, so only Character_Charger instances get
    // the hit-react subscription.
    Character_Charger chargerCharacter = character as Character_Charger;
    if (chargerCharacter)
    {
      chargerCharacter.NotifyHitReactComplete += RespondToHitReactComplete;
    }
    character.GotoState("spawn");
  }

  protected override void Update()
  {
    base.Update();
  }

  protected override void AIUpdate()
  {
    float trackAlpha = character.GetTrackAlpha();
    float farEdge = spatialQueryManager.getTrackObjectEdge(character, false);
    // The region starts at the character's own track alpha, not at its near edge.
    SpatialQueryManager.SpatialQueryResult result = spatialQueryManager.findObjectsInTrackRegion(character.GetTrackDataObject(), trackAlpha, farEdge, attackFilter);
    if (result.objects.Count >= 1)
    {
      Character_Charger.StateData_Explode chargerState = character.GetStateData("explode") as Character_Charger.StateData_Explode;
      // Only the TrackObject values are used, and every hit is added as a target before the switch
      // to engaged.
      foreach (KeyValuePair<float, TrackObject> pair in result.objects)
      {
        chargerState.targets.Add(pair.Value.gameObject);
      }
      GotoState("engaged");
    }
    else if (result.objects.Count <= 0)
    {
      if (idleFilter != null)
      {
        result = spatialQueryManager.findObjectsInTrackRegion(character.GetTrackDataObject(), trackAlpha, farEdge, idleFilter);
        if (result.objects.Count >= 1)
        {
          GotoState("idle");
        }
        else
        {
          GotoState("advance");
        }
      }
      else
      {
        GotoState("advance");
      }
    }
  }

  protected virtual void RespondToHitReactComplete(Character sender)
  {
    GotoState("idle");
  }

  protected void SpawnBegin(StateMachine.State beginState, StateMachine.State endState)
  {
    character.GotoState("spawn");
  }

  protected void SpawnEnd(StateMachine.State beginState, StateMachine.State endState)
  {
  }

  protected void SpawnUpdate(StateMachine.State currentState)
  {
  }

  protected void AdvanceBegin(StateMachine.State beginState, StateMachine.State endState)
  {
    character.GotoState("drive");
  }

  protected void AdvanceEnd(StateMachine.State beginState, StateMachine.State endState)
  {
  }

  protected void AdvanceUpdate(StateMachine.State currentState)
  {
  }

  protected void IdleBegin(StateMachine.State beginState, StateMachine.State endState)
  {
    character.GotoState("idle");
  }

  protected void IdleEnd(StateMachine.State beginState, StateMachine.State endState)
  {
  }

  protected void IdleUpdate(StateMachine.State currentState)
  {
  }

  protected void EngagedBegin(StateMachine.State beginState, StateMachine.State endState)
  {
    character.GotoState("explode");
  }

  protected void EngagedEnd(StateMachine.State beginState, StateMachine.State endState)
  {
    // Leaving engaged makes this end callback request advance itself.
    GotoState("advance");
  }

  protected void EngagedUpdate(StateMachine.State currentState)
  {
  }

  /// <summary>
  /// Accepts b only if it carries a TrackObstacleData whose FilterOnTrackObject approves a.
  /// </summary>
  public static bool ShouldAttack(TrackObject a, TrackObject b)
  {
    TrackObstacleData obstacleB = b.GetComponent<TrackObstacleData>();;
    return ((obstacleB != null) && obstacleB.FilterOnTrackObject(a));
  }

}
