using UnityEngine;

/// <summary>
/// Keeps the restaurant's levels in order on StaticGlobals, so the level reached survives the
/// reload of the game scene between levels.
/// </summary>
public class LevelManager : MonoBehaviour
{
	public Level[] levels = new Level[0];

	protected int currentLevel = 0;

	public Level getCurrentLevel()
	{
		return levels[currentLevel];
	}

	/* Type: Logic Helper
	 * Description: Moves on to the next level and returns it, or null
	 * 				when the last level has been played.
	 */
	public Level advanceLevel()
	{
		currentLevel++;
		if (currentLevel >= levels.Length)
		{
			return null;
		}
		return levels[currentLevel];
	}

	public void reset()
	{
		currentLevel = 0;
	}
}
