using UnityEngine;

/// <summary>
/// The synopsis popup at the end of a level: the level, "Complete!" and the customers served.
/// Tapping it goes on to the next level.
/// </summary>
public class LevelComplete : MonoBehaviour
{
	protected GameController gameController;

	protected virtual void Start()
	{
		gameController = GameObject.Find("GameController").GetComponent<GameController>();
		transform.Find("Title").GetComponent<TextMesh>().text =
			string.Format(Localizer.GetText("Level_X"), gameController.CurrentLevel.name) + "\n" + Localizer.GetText("Complete");
		transform.Find("ServedText").GetComponent<TextMesh>().text =
			string.Format(Localizer.GetText("X_served"), gameController.getServiceMeter().CustomersServed);
	}

	protected virtual void OnMouseUpAsButton()
	{
		GameDataTracker.Get().onLevelEndScreenTouched();
		gameController.startNextLevel();
	}
}
