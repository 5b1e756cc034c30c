/// <summary>
/// Holds the identity of whichever game build is running, meaning its name, version string, app id,
/// store id and key scene names, along with per-session progress such as completed levels and
/// completion flags. Awake resets the progress state and looks for a Logger on the same object.
/// Start then works out which game this is from the number of scenes in the build settings and
/// calls switchGame, which sets all of the identity fields together. The identity properties are
/// read-only, so their values depend on Start having run first. The level lists grow through
/// addCompletedLevel and addLevel, or can be replaced wholesale through their setters.
/// </summary>
[UnityEngine.AddComponentMenu("Studio/GameInfo")]
public class GameInfo : Manager
{
    /// <summary>
    /// Names assigned to gameName by switchGame; CombinedGamesName is used by its default case,
    /// which covers GAME_NONE.
    /// </summary>
    public const string CombinedGamesName = "CombinedGames";
    public const string GameNameMM = "MetaMaze";
    public const string GameNameWW = "WasabiWaiterMobile";
    public const string GameNameBB = "BalloonBrigade4Business";

    /// <summary>
    /// Suffixes appended to VersionPrefix in switchGame, e.g. prefix "1" with GameVersionMM gives
    /// "1.22.16", while the combined build uses prefix "2" from Start and gets "2.02.16".
    /// </summary>
    public const string GameVersionCombined = ".02.16";
    public const string GameVersionMM = ".22.16";
    public const string GameVersionWW = ".22.16";
    public const string GameVersionBB = ".22.16";

    public string gameName = string.Empty;

    public string deviceID = string.Empty;
    public string transitionToScene = string.Empty;
    public string firstLevelScene = string.Empty;
    /// <summary>
    /// switchGame reads this when it builds version, so it has to be set before that call; changing
    /// it later does not update version.
    /// </summary>
    public string VersionPrefix = "1";
    public string version = string.Empty;

    public string appId = string.Empty;
    public string appStoreId;
    public string creditsSceneName = "Credits";
    public string tutorialSceneName = "Tutorial";
    public string titleSceneName = "Title";

    private Logger _logger;

    private int _levelID = 0;
    private float _timeInLevel = 0;

    /// <summary>
    /// addCompletedLevel appends without checking for duplicates, so the same level ID can appear
    /// more than once.
    /// </summary>
    private System.Collections.Generic.List<int> completedLevels = new System.Collections.Generic.List<int>();

    private bool completedGameMM = false;
    private bool completedGameWW = false;
    private bool completedGameBB = false;

    private int completedGameCount = 0;

    /// <summary>
    /// Game IDs for switchGame: GAME_BB and GAME_BBB select the same settings, and GAME_NONE or any
    /// unlisted value falls through to the combined-games settings.
    /// </summary>
    public const int GAME_NONE = 0;
    public const int GAME_BB = 1;
    public const int GAME_BBB = 2;
    public const int GAME_MM = 3;
    public const int GAME_WW = 4;
    
    
    System.Collections.Generic.List<int> levelList = new System.Collections.Generic.List<int>();
    private int levelListSize = 1;
	private int levelCount = 0;
	private float _timeInGrid = 0;
    
    public Logger Logger
    {
        // Null when Awake found no Logger component on this GameObject.
        get { return _logger; }
    }

    public string GameName
    {
        get { return gameName; }
    }

    public string DeviceID
    {
        get { return deviceID; }
        set { deviceID = value; }
    }

    public string TransitionToScene
    {
        get { return transitionToScene; }
        set { transitionToScene = value; }
    }

    public string FirstLevelScene
    {
        get { return firstLevelScene; }
        set { firstLevelScene = value; }
    }

    public string Version
    {
        get { return version; }
        // Only assignments through this setter are logged; switchGame writes the field directly.
        set { 
            version = value; 
            UnityEngine.Debug.Log("version: " + version);
        }
    }

    public string AppId
    {
        get { return appId; }
    }

    public string AppStoreId
    {
        get { return appStoreId; }
    }

    public string CreditsSceneName
    {
        get { return creditsSceneName; }
    }

    public string TutorialSceneName
    {
        get { return tutorialSceneName; }
    }

    public string TitleSceneName
    {
        get { return titleSceneName; }
    }

    public int LevelID
    {
        get { return _levelID; }
    }

    public float TimeInGame
    {
        // This is Unity's Time.time, the seconds since the game started, so it keeps counting
        // across scene loads instead of restarting per level.
        get { return UnityEngine.Time.time; }
    }

    public float TimeInLevel
    {
        get { return _timeInLevel; }
    }

    public bool CompletedGameMM
    {
        get { return completedGameMM; }
        set { completedGameMM = value; }
    }

    public bool CompletedGameWW
    {
        get { return completedGameWW; }
        set { completedGameWW = value; }
    }

    public bool CompletedGameBB
    {
        get { return completedGameBB; }
        set { completedGameBB = value; }
    }

    public int CompletedGameCount
    {
        get { return completedGameCount; }
        set { completedGameCount = value; }
    }

    public System.Collections.Generic.List<int> CompletedLevels
    {
        get { return completedLevels; }
        // Replaces the list reference itself, so code still holding the previous list will not see
        // later additions.
        set { completedLevels = value; }
    }

    /// <summary>
    /// Appends levelID and logs the count before and after, plus a Contains check that is always
    /// true right after the Add.
    /// </summary>
    public void addCompletedLevel(int levelID)
    {
        UnityEngine.Debug.Log("Completed levels count: " + completedLevels.Count);
        completedLevels.Add(levelID);
        UnityEngine.Debug.Log("Completed Levels Updated Count: " + completedLevels.Count + " contains new level? " + completedLevels.Contains(levelID));

    }

    /// <summary>
    /// Sets name, version, app id, store id and scene names together so they all describe the same
    /// game. Example: switchGame(GAME_WW) with VersionPrefix "1" gives gameName
    /// "WasabiWaiterMobile", firstLevelScene "Game" and version "1.22.16".
    /// </summary>
    public void switchGame(int gameID)
    {
        switch (gameID)
        {   
            case GAME_BB:
            case GAME_BBB:
                UnityEngine.Debug.Log("loading bb4b");
                gameName = GameNameBB;
                firstLevelScene = "Tutorial_Flick_Flowers";
                version = VersionPrefix + GameVersionBB;
                appId = "com.example.brigadeforbusiness";
                appStoreId = "APP_STORE_ID_BB";
                creditsSceneName = "000_05_Credits";
                tutorialSceneName = "Tutorial_Flick_Flowers";
                titleSceneName = "Tutorial_Flick_Flowers";
                break;
            case GAME_MM:
                UnityEngine.Debug.Log("loading mm");
                gameName = GameNameMM;
                // This game has an empty first level scene, and its tutorial and title scenes are
                // the same intro scene.
                firstLevelScene = string.Empty;
                version = VersionPrefix + GameVersionMM;
                appId = "com.example.maze";
                appStoreId = "APP_STORE_ID_MM";
                creditsSceneName = "Credits";
                tutorialSceneName = "Level_Intro_HowTo";
                titleSceneName = "Level_Intro_HowTo";
                break;
            case GAME_WW:
                UnityEngine.Debug.Log("loading ww");
                gameName = GameNameWW;
                firstLevelScene = "Game";
                version = VersionPrefix + GameVersionWW;
                appId = "com.example.wasabiwaiter";
                appStoreId = "APP_STORE_ID_WW";
                creditsSceneName = "Credits";
                tutorialSceneName = "Tutorial";
                titleSceneName = "Tutorial";
                break;
            // The combined build leaves the store id and the tutorial and title scenes empty, so
            // readers get string.Empty.
            default:
                UnityEngine.Debug.Log("loading combined games");
                gameName = CombinedGamesName;
                firstLevelScene = string.Empty;
                version = VersionPrefix + GameVersionCombined;
                appId = "com.example.combinedgames";
                appStoreId = string.Empty;
                creditsSceneName = "CombinedCredits";
                tutorialSceneName = string.Empty;
                titleSceneName = string.Empty;
                break;
        }
        UnityEngine.Debug.Log("game version: " + version);
    }
    
    
    
    public System.Collections.Generic.List<int> LevelList
    {
        get { return levelList; }
        set { levelList = value; }
    }
    
    public int LevelListSize
    {
        get { return levelListSize; }
        set { levelListSize = value; }
    }
    
	public int LevelCount
    {
        get { return levelCount; }
        set { levelCount = value; }
    }
	
    public void addLevel(int levelID)
    {
        UnityEngine.Debug.Log("levels count: " + levelList.Count);
        // Uses the same append-and-log pattern as addCompletedLevel, but on levelList; duplicates
        // are kept.
        levelList.Add(levelID);
        UnityEngine.Debug.Log("Levels Updated Count: " + levelList.Count + " contains new level? " + levelList.Contains(levelID));

    }
    
    public float TimeInGrid
    {
        get { return _timeInGrid; }
    }
    
    protected override void Awake()
    {
        base.Awake();
        
        // Searches only this GameObject; if no Logger is found, a warning is logged and Awake
        // continues, leaving the Logger property null.
        _logger = GetComponent<Logger>();

        if (_logger == null)
        {
            UnityEngine.Debug.LogWarning("GameInfo:Awake: Unable to find Logger.");
        }

        // Level ID, timers and completion flags restart at zero or false each time this component
        // wakes.
        _levelID = 0;
        _timeInLevel = 0;
		_timeInGrid = 0;
        
        gameName = GameName;
        version = Version;
        appId = AppId;

        completedGameBB = false;
        completedGameMM = false;
        completedGameWW = false;

    }

    // Use this for initialization
    override protected void Start()
    {
        base.Start();

        // The build's scene count selects the game: up to 10 scenes is WasabiWaiter, 11 to 30
        // BalloonBrigade, 31 to 60 MetaMaze, and more than 60 the combined build. For example, 25
        // scenes fails the first test and passes the second, giving GAME_BB.
        if (UnityEngine.SceneManagement.SceneManager.sceneCountInBuildSettings <= 10)
        {
            // WW
            switchGame(GAME_WW);

        }
        else if (UnityEngine.SceneManagement.SceneManager.sceneCountInBuildSettings <= 30)
        {
            // BB
            switchGame(GAME_BB);
        }
        else if (UnityEngine.SceneManagement.SceneManager.sceneCountInBuildSettings <= 60)
        {
            // MM
            switchGame(GAME_MM);
        }
        else
        {
            // combined games
            VersionPrefix = "2";
            // VersionPrefix has to be "2" before this call because switchGame reads it when
            // composing version, which becomes "2.02.16".
            switchGame(GAME_NONE);
        }

    }
        
    override protected void OnDestroy()
    {
        base.OnDestroy();
    }

    // Update is called once per frame
    override protected void Update()
    {
        base.Update();
    }
	
	public int WWWsWaiting = 0;
}
