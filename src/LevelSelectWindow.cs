using UnityEngine;
using System;

/// <summary>
/// The window that pops up when the user presses a level on the map
/// </summary>
public class LevelSelectWindow : MonoBehaviour {

    // Strings for the level, name, and subtitle text
    private string level = string.Empty;
    private string levelString = string.Empty;
    private string subobjectiveString = string.Empty;

    // Format for the actual values
    public string Level {
        get { return level; }
        set { level = value; }
    }
    public string LevelString {
        get { return levelString; }
        set { levelString = value; }
    }
    public string SubobjectiveString {
        get { return subobjectiveString; }
        set { subobjectiveString = value; }
    }

    protected virtual void Start()
    {
	}

    /// <summary>
    /// Sets the level the window will be using, but moreso, displaying from the static data
    /// </summary>
    public void setLevel(string newLevel, string newLevelString, string newSubobjectiveString)
    {
        // Find the play button and cancel button, and override the default actions to do something new
        // For now, it's just to close the screen on quit
        // Override any existing actions
        tk2dButton oPlayButton = transform.Find("PlayButton").GetComponent<tk2dButton>();
        // Removing before adding keeps one handler per button when setLevel is called more than
        // once.
        oPlayButton.ButtonPressedEvent -= handlePlayButtonPressed;
        oPlayButton.ButtonPressedEvent += handlePlayButtonPressed;

        tk2dButton oCancelButton = transform.Find("CancelButton").GetComponent<tk2dButton>();
        oCancelButton.ButtonPressedEvent -= handleCancelButtonPressed;
        oCancelButton.ButtonPressedEvent += handleCancelButtonPressed;

		// Update the strings
        level = newLevel;
        levelString = newLevelString;
        subobjectiveString = newSubobjectiveString;
        
        // Update the title
        updateTextMesh("Title", levelString);

        // Now find and update all of the stats

        // Get the data for the level
        GameDataManager gameDataManager = GameObject.Find("StaticGlobals").GetComponent<GameDataManager>();
        // Assumes data exists for this level; a null result throws when the score is read.
        LevelData levelData = gameDataManager.Data.getLevelData(level);

        // Update the score
        updateTextMesh("ScoreText", string.Empty + levelData.score);

        // Update the time
        updateTextMesh("BestTimeText", levelData.bestTime < 999999 ? string.Format("{0}:{1:00}", Math.Floor(levelData.bestTime / 60), Math.Truncate(levelData.bestTime) % 60) : "");

        // Update the balloons
        updateTextMesh("BalloonText", string.Empty + levelData.balloonsFlicked);

        // Update the water
        updateTextMesh("WaterText", string.Empty + levelData.waterGenerated);

        // Update the bursts
        updateTextMesh("BurstText", string.Empty + levelData.balloonsBurst);

        // Now for the stars
        for (int i = 1; i <= 3; i ++)
        {
            tk2dSprite star = transform.Find("Star" + i).GetComponent<tk2dSprite>();
            // Shows the first levelData.stars of the three stars and hides the rest.
            star.GetComponent<Renderer>().enabled = i <= levelData.stars ? true : false;
        }

        // Finally, the subobjective icon
        Transform subObjectiveGroup = transform.Find("SubObjectiveIcon");

        tk2dSprite subObjectiveIcon = subObjectiveGroup.GetComponent<tk2dSprite>();
        string subobjectiveIconSprite = (levelData.subObjectiveComplete == true) ? "LC_hat_success" : "LC_hat_fail";
        subObjectiveIcon.spriteId = subObjectiveIcon.GetSpriteIdByName(subobjectiveIconSprite);
        tk2dTextMesh subObjectiveText = subObjectiveGroup.Find("SubObjectiveText").GetComponent<tk2dTextMesh>();
        subObjectiveText.text = subobjectiveString;
        subObjectiveText.Commit();
    }

    /// <summary>
    /// Shortcut for updating text meshes with find in this level select window
    /// </summary>
    private void updateTextMesh(string path, string text)
    {
        tk2dTextMesh mesh = transform.Find(path).GetComponent<tk2dTextMesh>();
        mesh.text = text;
        mesh.Commit();
    }

    #region Button Actions

    /// <summary>
    /// Handles when the play button is pressed on the window, starts the level
    /// </summary>
    protected void handlePlayButtonPressed(tk2dButton source)
    {
        // Build the levels
        // NOTE: This is a copy and paste straight from Controller_MainMenu, to load before the unload so the transition is smoother.
        SceneManager_BB.Get().LoadScene(level);
        SceneManager_BB.Get().ShowLoadingScreen(level);
    }

    /// <summary>
    /// Handles when the cancel button is hit to cancel the radial menu
    /// </summary>
    protected void handleCancelButtonPressed(tk2dButton source)
    {
        GameObject.Find("LevelSelect").GetComponent<Controller_LevelSelect>().hideLevelSelectWindow();
    }

    #endregion
}
