using System.Collections.Generic;

/// <summary>
/// What the save file holds: the games completed, the signed-in player's token, the intro panel
/// delay and each level's results.
/// </summary>
public class GameData
{
    public bool completedGameBB = false;
    public bool completedGameMM = false;
    public bool completedGameWW = false;
    public string loggedInUserJwtToken = string.Empty;
    public int introPanelDelay = 0;
    public List<LevelData> levels = new List<LevelData>();

    /// <summary>
    /// A level asked for the first time gets a new record under its name.
    /// </summary>
    public LevelData getLevelData(string levelName)
    {
        foreach (LevelData level in levels)
        {
            if (level.name == levelName)
            {
                return level;
            }
        }

        LevelData newLevel = new LevelData();
        newLevel.name = levelName;
        levels.Add(newLevel);
        return newLevel;
    }

    public void updateLevelData(LevelData levelData)
    {
        int index = levels.FindIndex(level => level.name == levelData.name);
        if (index >= 0)
        {
            levels[index] = levelData;
        }
        else
        {
            levels.Add(levelData);
        }
    }
}
