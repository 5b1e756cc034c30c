using UnityEngine;

/// <summary>
/// Shows the level being played in its child "Title".
/// </summary>
public class LevelDisplay : MonoBehaviour
{
	public void setLevel(Level level)
	{
		transform.Find("Title").GetComponent<TextMesh>().text =
			string.Format(Localizer.GetText("Level_X"), level.name);
	}
}
