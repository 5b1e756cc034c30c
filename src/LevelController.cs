using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

//this is the base class for level controlling scripts.

public abstract class LevelController : StateMachineObject
{
	public delegate void NotifyPauseState();
	public delegate void NotifyScoreUpdate(int score, int deltaScore);
	
	public event NotifyPauseState NotifyPause;
	public event NotifyPauseState NotifyResume;
	public event NotifyPauseState NotifyVictory;
	public event NotifyPauseState NotifyDefeat;
	public event NotifyScoreUpdate OnScoreUpdate;
	public enum ScoreType { UNIT_KILL, BUILDING_STATE, CONTRAPTION_STATE, TIME_VS_PAR, BALLOON, SUB_OBJECTIVE, BONUS, MISC };

	private Transform guiCamera;

	public string progressBarObjectName;
	protected ProgressBar progressBar;

	public string visibleName = string.Empty;
	public string GUICameraName = "GUICamera";
	public string gameplayLayerName = "100_GameplayLayer";

	public Controller_LevelComplete levelCompletePrefab;
	private Controller_LevelComplete levelCompleteInstance;

	public string introSceneDirectorName = "DefaultIntroSceneDirector";
	private SceneDirector introSceneDirector;
	public string introString = "Ready?";

	protected AsyncOperation async;		//for asynchronously loading the next level

	protected float _currentLevelTime = 0;
	private int _currentLevelID = -1;
	private int _currentLevelInstanceID = -1;
	
	public int levelID = -1;
	public int maxScoreAwardForTime = 10; //maximum score that can be earned for time
	public int minScoreAwardForTime; //minimum score that can be earned for time
	public float maxParTime = 1000.0f; //par time is the maximum time before you get penalized.
	public float minParTime;	//min par time is the lowest time possible to complete the mission
	public int star1Score = 100; //score needed for one star
	public int star2Score = 200; //score needed for two stars
	public int star3Score = 300; //score needed for three stars
	protected string _currentLevelName;
	public float outroDelay = 3f;       //how long to wait after victory/defeat before going to win/lose screen
	protected float timeInOutro = 0;		//how long we've been in the finish state of the level (outro)

	protected int score = 0; //total score for the mission
	protected bool subobjectiveComplete = false; //has the subobjective been completed

	/// <summary>
	/// One total per ScoreType, indexed by the enum's integer value and sized in Awake.
	/// </summary>
	private int[] ScoreBuckets;
	public GameObject ScoreLabelUnits;
	public GameObject ScoreLabelBldg;
	public GameObject ScoreLabelContraption;
	public GameObject ScoreLabelTime;
	public GameObject ScoreLabelBalloon;
	public GameObject ScoreLabelBonus;
	public GameObject ScoreLabelSubobjective;

	protected int stars = 0;

	protected int balloonsBurst = 0; //total number of balloons burst during game
	protected int balloonsFlicked = 0; //total number of balloons flicked during game
	protected int waterGenerated = 0; //total amount of water generated during game
	protected int plantoidsSaved = 0; //total number of plantoids saved during game

	/// <summary>
	/// Indexed by balloon stage 1 to 5; index 0 is never written, which is why the size is 6.
	/// </summary>
	protected int[] stageBalloons = new int[6]; //number of balloons of each stage flicked during game
	
	public string globalTextOverlayObjectName;
	protected tk2dTextMesh  globalTextOverlay;        //display this for victory and loss
	protected Text			globalTextOverlay_UI;	  //UI version also
	private bool showUI = false;
	
	private int counter = 0;
    public PauseWindow pauseWindow;
	public string nextLevel = "000_01_MainMenu";		//this is the next level to load when Continue is clicked
	protected string levelEndString = "Level Complete";

	protected Logger logger;

	private float timeInGameplay = 0; //total time spent in gameplay state
	
	public float CurrentLevelTime { get { return _currentLevelTime; } }
	public int CurrentLevelID { get { return _currentLevelID; } }
	public int CurrentLevelInstanceID { get { return _currentLevelInstanceID; } }
	public string CurrentLevelName { get { return _currentLevelName; } }
	public int Score { get { return score; } }

    public bool SubobjectiveComplete
    {
        get
        {
            return subobjectiveComplete;
        }
        set
        {
            subobjectiveComplete = value;
        }
    }

	/// <summary>
	/// ScoreBuckets is allocated in Awake, so calling this before Awake throws. Negative values are
	/// accepted and lower both the bucket and the total.
	/// </summary>
	public void AddScore(int toAdd, ScoreType type)
	{
		ScoreBuckets[(int)type] += toAdd;
		// Stars are recalculated from the new total, so a negative toAdd can lower the rating.
		updateStars(score, score + toAdd);
		score += toAdd;

		//invoke score change delegate only for added scores, we could have also made 2 methods for adding and subtracting score but 1 should be fine since we don't subtract score often
		if(OnScoreUpdate != null)
		{
			OnScoreUpdate(score, toAdd);
		}

		//send score log
		LevelEvent_Score scoreEvent = new LevelEvent_Score(Time.time, CurrentLevelTime, CurrentLevelName, CurrentLevelID, CurrentLevelInstanceID, toAdd, score, TimeInGameplay);
		// Logger is found in Start; a score added before then has no logger to send to.
		logger.QueueMessage(scoreEvent);
	}

	public int GetScoreByType(ScoreType type)
	{
		return ScoreBuckets[(int)type];
	}

	/// <summary>
	/// Only newScore is used. Thresholds are checked from the highest down, so the defaults give
	/// 250 → 2 stars and 99 → 0 stars.
	/// </summary>
	protected void updateStars(int oldScore, int newScore)
	{
		if(newScore >= star3Score)
		{
			stars = 3;
		}
		else if (newScore >= star2Score)
		{
			stars = 2;
		}
		else if(newScore >= star1Score)
		{
			stars = 1;
		}
		else
		{
			stars = 0;
		}
	}

	/// <summary>
	/// Adds up the most score each source could give: spawner waves, buildings, time, flowers and
	/// the subobjective.
	/// </summary>
	protected void CalculateStarValues()
	{
		//iterate through each spawner wave and find the total of the score values for each wave	
		int spawnerPossibleScore = 0;
		GameObject sceneObject = GameObject.Find("Campfire");
		Spawner_Waves[] spawnerWaves = sceneObject == null ? null : sceneObject.GetComponentsInChildren<Spawner_Waves>();

		if(spawnerWaves != null)
		{
			foreach(Spawner_Waves wave in spawnerWaves)
			{
				spawnerPossibleScore += wave.GetTotalScoreValue();
			}
		}
		else
		{
			Debug.LogWarning("No spawner waves found for score calculation");
		}

		//iterate through each building and calculate the max score possible fromt that building
		int buildingPossibleScore = 0;
		// The same variable is reused to hold the gameplay layer object; the flower search below
		// also relies on it.
		sceneObject = null;//clear
		sceneObject = GameObject.Find(gameplayLayerName);
        Building[] buildings = sceneObject == null ? null : sceneObject.GetComponentsInChildren<Building>();

		if(buildings != null)
		{
			foreach(Building build in buildings)
			{
				AnimController_DamageStates animController = build.GetComponent<AnimController_DamageStates>();
				if(animController != null)
				{
					Attribute_Basic attBasic = build.GetComponent<Attribute_Basic>();
					// Health as a percentage. With Health 50 and health_max 200 this gives 25.
					float currentHealth = attBasic.Health / attBasic.health_max * 100;
					
					buildingPossibleScore += animController.GetDamageStateDataForHealthPerc(currentHealth).scoreValue;
				}
			}
		}
		else
		{
			Debug.LogWarning("No buildings with animType 'AnimController_DamageStates' found for score calculation");
		}
		
		int timeBasedScore = maxScoreAwardForTime;

		int flowerScore = 0;
		// Flowers are looked up under the gameplay layer found above, not under the campfire.
		Character_FlowerPlantoid[] flowers = sceneObject == null ? null : sceneObject.GetComponentsInChildren<Character_FlowerPlantoid>();
		if(flowers != null)
		{
			foreach(Character_FlowerPlantoid flower in flowers)
			{
				flowerScore += flower.pointValue;
			}
		}
		else
		{
			Debug.LogWarning("No flowers found for score calculation");
		}


		int subobjectiveScore = 0;
		sceneObject = null;
		sceneObject = GameObject.Find("Subobjective");
		Subobjective subobj = sceneObject == null ? null : sceneObject.GetComponent<Subobjective>();
		if(subobj != null)
		{
			subobjectiveScore += subobj.scoreAwarded;
		}
		else
		{
			Debug.LogWarning("No subobjective found for score calculation");
		}

        int totalScore = buildingPossibleScore + timeBasedScore + flowerScore + subobjectiveScore;
	}
	
	public int Stars { get { return stars; } }
	public int BalloonsBurst { get { return balloonsBurst; } }
	public int BalloonsFlicked { get { return balloonsFlicked; } }
	public int WaterGenerated { get { return waterGenerated; } }
	public int PlantoidsSaved { get { return plantoidsSaved; } }
	public int[] StageBalloons { get { return stageBalloons; } }
	public float TimeInGameplay { get { return timeInGameplay; } }

	protected override void Awake()
	{
		base.Awake();

		// The progress bar is looked up by name, so progressBarObjectName must match an object in
		// the scene.
		GameObject progressBarHolder = GameObject.Find(progressBarObjectName);
		if(progressBarHolder != null)
		{
			progressBar = progressBarHolder.GetComponent<ProgressBar>();
		}
		else
		{
			Debug.LogError("LevelController cannot find an object name: " + progressBarObjectName);
		}
		
		if(progressBar == null)
		{
			Debug.LogError(progressBarObjectName + " doesn't have a progress bar component attached to it but LevelController is trying to use it as a ProgressBar");
		}

		//do initial scene setup for analytics stuff

		//set this scene's id
		_currentLevelID = levelID;

		//set this scene's name
		_currentLevelName = Application.loadedLevelName;

		GameObject introSceneDirectorHolder = GameObject.Find(introSceneDirectorName);
		if(introSceneDirectorHolder != null)
		{
			//check if scene has intro scene director
			introSceneDirector = introSceneDirectorHolder.GetComponent<SceneDirector>();
		}

		//init score buckets
		ScoreBuckets = new int[System.Enum.GetNames(typeof(ScoreType)).Length];
	}

	protected override void InitStates()
	{
		// Base states are added first; the level states below are added after them.
		base.InitStates();//add base states fist
		
		AddState(new StateMachine.State("intro", null, IntroUpdate, IntroBegin, IntroEnd));
		AddState(new StateMachine.State("gameplay", null, GameplayUpdate, GameplayBegin, GameplayEnd));
		AddState(new StateMachine.State("victory", null, VictoryUpdate, VictoryBegin, VictoryEnd));
		AddState(new StateMachine.State("defeat", null, DefeatUpdate, DefeatBegin, DefeatEnd));
		AddState(new StateMachine.State("paused", null, PausedUpdate, PausedBegin, PausedEnd));
		// Finish and finishRestart supply a transition-out check; both currently always allow
		// leaving.
		AddState(new StateMachine.State("finish", null, FinishUpdate, FinishBegin, FinishEnd, null, Finish_TransitionOutAllowed));
		AddState(new StateMachine.State("finishRestart", null, FinishRestartUpdate, FinishRestartBegin, FinishRestartEnd, null, FinishRestart_TransitionOutAllowed));
        AddState(new StateMachine.State("dead", null, Dead_Update, Dead_Begin, Dead_End, null, null));
	}
	
	
	protected override void Start()
	{
		base.Start();

		//find scene instance counter
		_currentLevelInstanceID = SceneManager_BB.Get().GetSceneCount(_currentLevelName);

		// Throws if no object has GUICameraName. FinishBegin depends on this camera to reach its
		// HUD children.
		guiCamera = GameObject.Find(GUICameraName).transform;
		GameObject overtextholder = GameObject.Find(globalTextOverlayObjectName);
		GameObject overtextholder_ui = GameObject.Find(globalTextOverlayObjectName + "_UI");
		if(overtextholder != null)
		{
			globalTextOverlay = overtextholder.GetComponent<tk2dTextMesh>();
		}
		else
		{
			Debug.LogError("LevelController cannot find an object name: " + globalTextOverlayObjectName);
		}

		if(overtextholder_ui != null)
		{
			globalTextOverlay_UI = overtextholder_ui.GetComponent<Text>();
		}
		else
		{
			Debug.LogError("LevelController cannot find an object named: " + globalTextOverlayObjectName + "_UI");
		}
		
		if(globalTextOverlay == null)
		{
			Debug.LogError(globalTextOverlayObjectName + " doesn't have a tk2dTextMesh component attached to it but LevelController is trying to use it as a text mesh"); 
		}

		if(globalTextOverlay_UI == null)
		{
			Debug.LogError(globalTextOverlayObjectName + " doesn't have a Text component attached to it but LevelController is trying to use it as text");
		}

		GameObject staticGlobals = GameObject.Find("StaticGlobals");
		if(staticGlobals != null)
		{
			logger = staticGlobals.GetComponent<Logger>();
		}
		else
		{
			Debug.LogError("LevelController::Start: globals is null.");
		}
		
		if(logger == null)
		{
			Debug.LogError("LevelController::Start: logger is null");
		}

		// Runs in Start rather than Awake so that buildings and spawners have finished their own
		// Awake setup.
		CalculateStarValues();

		InfoEvent_LevelInfo levelInfo = new InfoEvent_LevelInfo(CurrentLevelID, CurrentLevelName, GetObjectiveTypeInfo());
		// Logger is used without a null check; if StaticGlobals or its Logger is missing, this
		// throws.
		logger.QueueMessage(levelInfo);

		// The pause window's buttons pause, resume, restart or leave the level.
		if(pauseWindow != null)
		{
			pauseWindow.NotifyPaused += Pause;
			pauseWindow.NotifyUnpaused += Unpause;
			pauseWindow.NotifyRestart += Restart;
			pauseWindow.NotifyExit += ReturnToLevelSelect;
		}
		StartCoroutine(BeginGame());
	}
	
	IEnumerator BeginGame()
	{
		// Waits one frame so the GUI drawers can subscribe before the intro begins.
		yield return null;  //make sure all the drawers have a chance to startup and subscribe to the GUIDrawer event
		
		// Holds the intro back while a pause carried over from scene loading is still active.
		while(paused == true) //make sure to not start game mode until the pause is lifted (from the post level loading scene, if any)
		{
			yield return null;
		}
		
		//set state to intro
		GotoState("intro");
	}
	
	public ProgressBar GetProgressBar()
	{
		return progressBar;
	}

	//subclasses should override
	protected virtual System.Collections.ArrayList GetObjectiveTypeInfo()
	{
		return null; //subclasses should implement this method
	}

	protected override void Update()
	{
		base.Update();

		// Level time runs in every state, including pause and outro. TimeInGameplay counts only
		// the gameplay state.
		_currentLevelTime += Time.deltaTime;
	}

	//virtual, subclasses  should override for custom messages
	protected virtual void SendLevelEvent_LevelStartMessage()
	{
		LevelEvent_LevelStart levelEvent = new LevelEvent_LevelStart(Time.time, CurrentLevelTime, CurrentLevelName, CurrentLevelID, CurrentLevelInstanceID, TimeInGameplay);
		logger.QueueMessage(levelEvent);
	}

	//virtual, subclasses should override for custom messages
	protected virtual void SendLevelEvent_LevelEndMessage()
	{
		LevelEvent_LevelEnd levelEvent = new LevelEvent_LevelEnd(Time.time, CurrentLevelTime, CurrentLevelName, CurrentLevelID, Score, "neutral", CurrentLevelInstanceID, TimeInGameplay);
		logger.QueueMessage(levelEvent);
	}

	private void sendLevelCloseEvent()
	{
		LevelEvent_Close closeEvent = new LevelEvent_Close(Time.time, _currentLevelTime, _currentLevelName, _currentLevelID, CurrentLevelInstanceID, TimeInGameplay);
		// Looks the logger up again rather than using the cached field.
		GameObject.Find("StaticGlobals").GetComponent<Logger>().QueueMessage(closeEvent);
	}
	
	//Continue to the next level
	public void Continue()
	{
		//This is called by a button tap so reset the sound manager if it's active.
		if (SoundManager_BB != null)
			SoundManager_BB.Reset (false);

		// An empty nextLevel returns to the common front end instead of loading another scene.
		if(nextLevel != string.Empty)
		{
            SceneManager_BB.Get().LoadScene(nextLevel, null, false, true);
            SceneManager_BB.Get().ShowLoadingScreen(nextLevel);            
			// The close event is queued after the load is requested, but still within the same
			// frame.
			sendLevelCloseEvent();
		}
		else
		{
			ReturnToCommonCode();
		}
	}
	
	//Restart this level
	public void Restart()
	{
		//This is called by a button tap so reset the sound manager if it's active.
		if (SoundManager_BB != null)
			SoundManager_BB.Reset (false);

        SceneManager_BB.Get().LoadScene(Application.loadedLevelName, null, false, true);
        SceneManager_BB.Get().ShowLoadingScreen(Application.loadedLevelName);        
		sendLevelCloseEvent();
	}
	
	//Pause this level
	public void Pause()
	{
		// Only the first Pause call records the state to return to. Repeated pauses therefore do
		// not overwrite it with "paused".
		if(!IsInState("paused"))
		{
			prePauseState = GetCurrentStateName ();
		}
		GotoState("paused");
	}
	
	private string prePauseState = string.Empty;
	
	//Unpause this level
	public void Unpause()
	{
		// If the level was never paused, prePauseState is empty and Unpause does nothing.
		if(prePauseState != string.Empty)
		{
			// prePauseState is never cleared, so a later Unpause without a Pause goes back to the
			// same state again.
			GotoState(prePauseState);
		}
	}

	public void ReturnToLevelSelect()
	{
		if (SoundManager_BB != null)
			SoundManager_BB.Reset (true);

        SceneManager_BB.Get().LoadScene("000_02_LevelSelect", null, false, true);
        SceneManager_BB.Get().ShowLoadingScreen("000_02_LevelSelect");        
		sendLevelCloseEvent();
	}
	
	public void ReturnToCommonCode()
	{

		if (SoundManager_BB != null)
			SoundManager_BB.Reset (true);

		sendLevelCloseEvent();
		
		GameInfo globalscript = GameObject.Find("StaticGlobals").GetComponent<GameInfo>();
		// Completion is recorded in memory for every session; only registered sessions save it
		// below.
		globalscript.CompletedGameBB = true;
		globalscript.CompletedGameCount = globalscript.CompletedGameCount + 1;
		
		//Don't save completed game info for unregistered flows
		UserAuthenticator userAuthScript = GameObject.Find ("StaticGlobals").GetComponent<UserAuthenticator> ();
		
		if (userAuthScript.UnregisteredSession == false) 
		{
			GameDataManager gameDataManagerScript = GameObject.Find ("StaticGlobals").GetComponent<GameDataManager> ();
			gameDataManagerScript.Data.completedGameBB = globalscript.CompletedGameBB;
			gameDataManagerScript.saveGame ();
		}
		
		globalscript.LevelCount = 0;
		globalscript.TransitionToScene = "Common_FrontEnd";

		// The target scene is carried in TransitionToScene and loaded after the rotation scene.
		Application.LoadLevel ("RotateToVertical");
	}
	
	public void notifyBalloonBurst()
	{
		balloonsBurst++;
	}
	
	public void notifyWaterGenerated(int addedWaterGenerated)
	{
		waterGenerated += addedWaterGenerated;
	}
	
	public void notifyPlantoidSaved()
	{
		plantoidsSaved++;
	}
	
	public void notifyBalloonFlicked(Balloon balloon)
	{
		// Only stages 1 to 5 are counted per stage; any other stage still increases the total
		// flicked count.
		if(balloon.GetCurrentStageIndex() >= 1 && balloon.GetCurrentStageIndex() <= 5)
		{
			stageBalloons[balloon.GetCurrentStageIndex()]++;
		}
		
		balloonsFlicked++;
	}

	//---------------------------------------------------------
	
	protected virtual void IntroBegin(StateMachine.State beginState, StateMachine.State endState)
	{
		//reset the time
		_currentLevelTime = 0;

		//log event
		LevelEvent_Open levelEvent = new LevelEvent_Open(Time.time, _currentLevelTime, _currentLevelName, _currentLevelID, CurrentLevelInstanceID, TimeInGameplay);
		logger.QueueMessage(levelEvent);

		// Gameplay listeners get a pause notice during the intro; GameplayBegin resumes them.
		if(NotifyPause != null)
		{
			NotifyPause();
		}

		if(SoundManager_BB != null)
		{
			SoundManager_BB.StartBackgroundMusic();
		}

		if(introSceneDirector != null)
		{
			introSceneDirector.BeginScene();
		}
	}
	
	protected virtual void IntroEnd(StateMachine.State beginState, StateMachine.State endState)
	{
		SendLevelEvent_LevelStartMessage();
	}
	
	protected virtual void IntroUpdate(StateMachine.State currentState)
	{
		// With no intro director the intro ends on its first update. Otherwise it waits for
		// RequestGameStart.
		if(introSceneDirector == null)
		{
			GotoState("gameplay");
		}
	}
	
	public void RequestGameStart()
	{
		// Ignored outside the intro, so a second request or a late request cannot restart
		// gameplay.
		if(GetCurrentStateName() == "intro")
		{
			GotoState("gameplay");
		}
	}
	
	protected virtual void GameplayBegin(StateMachine.State beginState, StateMachine.State endState)
	{
		if(NotifyResume != null)
		{
			NotifyResume();
		}
	}
	
	protected virtual void GameplayEnd(StateMachine.State beginState, StateMachine.State endState)
	{
		
	}
	
	protected virtual void GameplayUpdate(StateMachine.State currentState)
	{
		timeInGameplay += Time.deltaTime;
	}
	
	protected virtual void VictoryBegin(StateMachine.State beginState, StateMachine.State endState)
	{
		if(NotifyPause != null)
		{
			NotifyPause();
		}
		
		if(NotifyVictory != null)
		{
			NotifyVictory();
		}

		if(SoundManager_BB != null)
		{
			SoundManager_BB.Reset(false);
		}

		// The time bonus is added before the end event and the save, so both include it.
		int timeBasedScore = CalculateTimeBasedScore();

		AddScore(timeBasedScore, ScoreType.TIME_VS_PAR);

		// Counts down in VictoryUpdate; when it drops below zero the level moves to finish.
		timeInOutro = outroDelay;
		SendLevelEvent_LevelEndMessage();

		logger.addCompletedLevel(CurrentLevelID.ToString());

		LocationLogTracker logTracker = GetComponent<LocationLogTracker>();
		if(logTracker != null)
		{
			logTracker.SendLog();
		}

		GameDataManager gameData = GameObject.Find("StaticGlobals").GetComponent<GameDataManager>();

		if(gameData != null)
		{
			// Only improvements are kept for score, stars and best time. The lifetime counters
			// below add this run on top of the stored values.
			LevelData newData = gameData.Data.getLevelData(_currentLevelName);

			//mark as not locked
			newData.locked = false;

			//mark as complete
			newData.complete = true;

			//set score if higher
			newData.score = score > newData.score ? score : newData.score;

			//set stars if more
			newData.stars = stars > newData.stars ? stars : newData.stars;

			//set best time if less
			newData.bestTime = TimeInGameplay < newData.bestTime ? TimeInGameplay : newData.bestTime;

			//track lifetime stats
			newData.balloonsBurst += balloonsBurst;
			newData.balloonsFlicked += balloonsFlicked;
			newData.waterGenerated += waterGenerated;
			newData.plantoidsSaved += plantoidsSaved;
			newData.stage1Balloons += stageBalloons[1];
			newData.stage2Balloons += stageBalloons[2];
			newData.stage3Balloons += stageBalloons[3];
			newData.stage4Balloons += stageBalloons[4];
			newData.stage5Balloons += stageBalloons[5];

			newData.subObjectiveComplete = this.SubobjectiveComplete || newData.subObjectiveComplete; // If completed previously, stay complete, otherwise use the level's value

			gameData.Data.updateLevelData(newData);

			// Saves right away so progress is kept even if the outro is skipped.
			gameData.saveGame();
		}
		else
		{
			logger.forceBatch();
			Debug.LogWarning("LevelController: unable to find game data manager. Could not load level information");
		}
		
		//do one last batch transmit before we swtich scenes
		logger.RetryFailedBatches();


		// Latin-script languages show the text on the tk2d mesh and others on the UI Text. The
		// unused one is blanked so only one shows.
		if(Localizer.latinLanguage)
		{
			globalTextOverlay.text = levelEndString;
			globalTextOverlay_UI.text = string.Empty;
		}
		else
		{
			globalTextOverlay_UI.text = levelEndString;
			globalTextOverlay.text = string.Empty;
		}
		
		// tk2d text meshes only rebuild after Commit, so the new text needs this call to appear.
		globalTextOverlay.Commit();
	}
	
	protected virtual void VictoryEnd(StateMachine.State beginState, StateMachine.State endState)
	{
	
	}
	
	protected virtual void VictoryUpdate(StateMachine.State currentState)
	{
		timeInOutro -= Time.deltaTime;
		
		if(timeInOutro < 0f)
		{
			GotoState("finish");
		}
	}
	
	protected virtual void DefeatBegin(StateMachine.State beginState, StateMachine.State endState)
	{
		if(NotifyPause != null)
		{
			NotifyPause();
		}
		
		if(NotifyDefeat != null)
		{
			NotifyDefeat();
		}

		if(SoundManager_BB != null)
		{
			SoundManager_BB.Reset(false);
		}

		timeInOutro = outroDelay;
		
		SendLevelEvent_LevelEndMessage();		

		if(Localizer.latinLanguage)
		{
			globalTextOverlay.text = levelEndString;
			globalTextOverlay_UI.text = string.Empty;
		}
		else
		{
			globalTextOverlay_UI.text = levelEndString;
			globalTextOverlay.text = string.Empty;
		}

		globalTextOverlay.Commit();

		// Sends the queued analytics before the outro, since defeat saves no level data.
		logger.forceBatch();

		GameDataManager gameData = GameObject.Find("StaticGlobals").GetComponent<GameDataManager>();

		if(gameData != null)
		{
			gameData.saveGame();
		}
	}
	
	protected virtual void DefeatEnd(StateMachine.State beginState, StateMachine.State endState)
	{
	
	}
	
	protected virtual void DefeatUpdate(StateMachine.State currentState)
	{
		timeInOutro -= Time.deltaTime;
		
		if(timeInOutro < 0f)
		{
			GotoState("finish");
		}
	}

	protected virtual void PausedBegin(StateMachine.State beginState, StateMachine.State endState)
	{
		if(NotifyPause != null)
		{
			NotifyPause();
		}

		// Both pause and resume are logged with the same event type, told apart by the label.
		LevelEvent_Pause pause = new LevelEvent_Pause(Time.time, _currentLevelTime, _currentLevelName, _currentLevelID, CurrentLevelInstanceID, "Pause", TimeInGameplay);

		if(logger != null)
		{
			logger.QueueMessage(pause);

			LocationLogTracker logTracker = GetComponent<LocationLogTracker>();
			if(logTracker != null)
			{
				logTracker.SendLog();
			}
		}
	}
	
	protected virtual void PausedEnd(StateMachine.State beginState, StateMachine.State endState)
	{
		if(NotifyResume != null)
		{
			NotifyResume();
		}

		LevelEvent_Pause pause = new LevelEvent_Pause(Time.time, _currentLevelTime, _currentLevelName, _currentLevelID, CurrentLevelInstanceID, "Resume", TimeInGameplay);
		
		if(logger != null)
		{
			logger.QueueMessage(pause);

			LocationLogTracker logTracker = GetComponent<LocationLogTracker>();
			if(logTracker != null)
			{
				logTracker.SendLog();
			}
		}
	}
	
	protected virtual void PausedUpdate(StateMachine.State currentState)
	{

	}

	protected virtual bool Finish_TransitionOutAllowed(StateMachine.State newState)
	{
		return true;
	}
	
	protected virtual void FinishBegin(StateMachine.State beginState, StateMachine.State endState)
	{
		//activate rollouts
		guiCamera.Find("HUD").gameObject.SetActive(false);
		guiCamera.Find("LevelCompleteRollout").gameObject.SetActive(true);

		levelCompleteInstance = Instantiate<Controller_LevelComplete>(levelCompletePrefab);
		// Here endState is the state being left, so this is true only when finish was reached from
		// victory.
		levelCompleteInstance.Victory = endState.Name == "victory";
	}
	
	protected virtual void FinishEnd(StateMachine.State beginState, StateMachine.State endState)
	{
		
	}
	
	protected virtual void FinishUpdate(StateMachine.State currentState)
	{
		
	}

	protected virtual bool FinishRestart_TransitionOutAllowed(StateMachine.State newState)
	{
		return true;
	}
	
	protected virtual void FinishRestartBegin(StateMachine.State beginState, StateMachine.State endState)
	{
		
	}
	
	protected virtual void FinishRestartEnd(StateMachine.State beginState, StateMachine.State endState)
	{
		
	}
	
	protected virtual void FinishRestartUpdate(StateMachine.State currentState)
	{
		
	}

	protected virtual void Dead_Begin(StateMachine.State beginState, StateMachine.State endState)
	{

	}
	
	protected virtual void Dead_End(StateMachine.State beginState, StateMachine.State endState)
	{

	}
	
	protected virtual void Dead_Update(StateMachine.State currentState)
	{
		
	}

	private int CalculateTimeBasedScore()
	{
		//calculate time based score
		float percent = (timeInGameplay - minParTime) / (maxParTime - minParTime);
		//calculate time based score
		percent = percent < 0 ? 0 : percent;
		percent = percent > 1 ? 1 : percent;
		// With max 10, min 0 and a percent of 0.25, this gives 10 - 2.5 = 7.5, which the int cast
		// truncates to 7.
		int timeBasedScore = (int)(maxScoreAwardForTime - ((percent * (maxScoreAwardForTime - minScoreAwardForTime)) + minScoreAwardForTime)); //calculate the score based on play time, it will calculate a value between max And (max - (min + current))
		return timeBasedScore;
	}
}
