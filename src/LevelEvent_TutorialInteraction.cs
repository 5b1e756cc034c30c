/*
 * Builds a level event that stores a tutorial step as text under the tutorialStep key.
 * addTutorialInteractionParams adds nothing, and addTutorialInteractionType sets the step; both
 * return the same instance so the two calls can be chained before queueing.
 */
using UnityEngine;

/// <summary>
/// A LevelEvent that indicates when a tutorial step has begun
/// </summary>
[AddComponentMenu("WasabiWaiter/Logging/LevelEvent_TutorialInteraction")]
public class LevelEvent_TutorialInteraction : LevelEvent
{
	public LevelEvent_TutorialInteraction()
	{
	}

	public LevelEvent_TutorialInteraction(float gameTime) : base(gameTime)
	{
	}

	public override string MessageType
	{
		get
		{
			return ("LevelEvent_TutorialInteraction");
		}
	}

	/*
	 * Getters and setters
	 */
	
	public string TutorialStep {
		get { return (string)message["tutorialStep"]; }
		set { message["tutorialStep"] = value; }
	}

	public LevelEvent_TutorialInteraction addTutorialInteractionParams()
	{
		return this;
	}
	public LevelEvent_TutorialInteraction addTutorialInteractionType(string tutorialStepNumber)
	{
		TutorialStep = tutorialStepNumber;
		return this;
	}
}
