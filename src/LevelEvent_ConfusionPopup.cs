/*
 * Builds a level event that stores a confusion type as text under the confusionType key.
 * addConfusionPopupParams adds nothing, and addConfusionPopupType sets the value; both return the
 * same instance so the two can be chained.
 */
using UnityEngine;

/// <summary>
/// A LevelEvent that indicates when a confusion message has appeared
/// </summary>
[AddComponentMenu("WasabiWaiter/Logging/LevelEvent_ConfusionPopup")]
public class LevelEvent_ConfusionPopup : LevelEvent
{
	public LevelEvent_ConfusionPopup()
	{
	}

	public LevelEvent_ConfusionPopup(float gameTime) : base(gameTime)
	{
	}

	public override string MessageType
	{
		get
		{
			return ("LevelEvent_ConfusionPopup");
		}
	}

	/*
	 * Getters and setters
	 */
	
	public string ConfusionType {
		get { return (string)message["confusionType"]; }
		set { message["confusionType"] = value; }
	}

	public LevelEvent_ConfusionPopup addConfusionPopupParams()
	{
		return this;
	}
	public LevelEvent_ConfusionPopup addConfusionPopupType(string confusionPopupType)
	{
		ConfusionType = confusionPopupType;
		return this;
	}
}
