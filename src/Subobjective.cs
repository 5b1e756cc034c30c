using UnityEngine;

/// <summary>
/// The level's optional side goal, on the object named "Subobjective": its title, description
/// and the score it is worth.
/// </summary>
public class Subobjective : MonoBehaviour
{
	public string title = string.Empty;
	public string description = string.Empty;
	public int scoreAwarded = 0;

	public string GetDescription()
	{
		return Localizer.GetText(description);
	}
}
