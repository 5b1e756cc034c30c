using UnityEngine;

/// <summary>
/// A cover that hides a tile's shape for the first GameController_MM.HiddenBlockerTime seconds of
/// the level. The tile still turns under it (those taps are logged as hidden-tile turns); when
/// the time is up the cover goes away.
/// </summary>
public class HiddenBlocker : MonoBehaviour
{
	void Update()
	{
		if (GameController_MM.Instance.LevelTime >= GameController_MM.Instance.HiddenBlockerTime)
		{
			gameObject.SetActive(false);
		}
	}
}
