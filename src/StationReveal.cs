using UnityEngine;

/// <summary>
/// The popup at the start of a level that presents the station the level adds; tapping it
/// dismisses it and lets the level begin.
/// </summary>
public class StationReveal : MonoBehaviour
{
	/// <summary>
	/// Station labels by emotion index, the last one for the any-mood station (Customer.Emotion.MAX).
	/// </summary>
	protected static readonly string[] stationNames =
		{ "Happy", "Sad", "Angry", "Surprise", "Fear", "Disgust", "Contempt", "Any_Mood" };

	public void pickStationToReveal(int emotionIndex)
	{
		transform.Find("Text").GetComponent<TextMesh>().text = Localizer.GetText(stationNames[emotionIndex]);
	}

	protected virtual void OnMouseUpAsButton()
	{
		GameObject.Find("GameController").GetComponent<GameController>().dismissReveal();
		Destroy(gameObject);
	}
}
