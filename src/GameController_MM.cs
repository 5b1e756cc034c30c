/*
 * Runs one puzzle level. At the start it mirrors and snaps the tile grid, plays the intro and
 * frames the camera. During play it counts the hint and skip timers each frame. Callers request a
 * path check with QueuePathUpdate, and the next Update runs one search between the start and end
 * markers. A found path locks input, plays the win effects and schedules DoLevelOutro, which in
 * turn schedules EndLevel to log the result and load the next level. BeginRestartLevel reuses the
 * outro and reloads the scene instead. The static Instance is set in Awake, so it only returns
 * this controller after it has woken.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;



public class GameController_MM : MonoBehaviour 
{

	/// <summary>
	/// Set in Awake with no check, so if two controllers exist the last one to wake is the one
	/// Instance returns.
	/// </summary>
	private static GameController_MM instance;


	public Grid			TileGrid;
	public Transform	StartPoint;	
	public Transform	EndPoint;

	/// <summary>
	/// True for the first half second after Start and from the moment a path is found; nothing here
	/// clears it after a win.
	/// </summary>
	public bool			Locked;
	
	/// <summary>
	/// Lets many requests in one frame collapse into a single UpdatePath call in Update.
	/// </summary>
	bool				pathUpdateQueued;
	/// <summary>
	/// Set once a path is found or the outro starts; it freezes LevelTime and the three countdowns,
	/// and IsTransitioning reports it.
	/// </summary>
	bool				beginOutro;
	
	/// <summary>
	/// Counted with unscaled time, so it keeps growing when the time scale is zero, unlike the
	/// countdowns below.
	/// </summary>
	public float		LevelTime;
	public bool			Victory;
	
    /// <summary>
    /// Snapshots of the configured countdown lengths taken in Awake, since the TimeTo fields below
    /// are decremented in place.
    /// </summary>
    public float StartSkipTime;
    public float StartHintTime;
    public float StartSkipPopupTime;
    
    public float TimeToSkip = 120f;
    public float TimeToSkipPopup = 180f;
    public float TimeToHint = 60f;
    public float HiddenBlockerTime = 12f;

	public static GameController_MM Instance
	{
		get { return instance; }
	}

	
	void Awake () 
	{
		instance = this;
		
		StartSkipTime = TimeToSkip;
		StartHintTime = TimeToHint;
		StartSkipPopupTime = TimeToSkipPopup;
		LevelTime = 0;
        
	}

    public bool AllowRandomMirroring = true;
	void Start ()
	{
		// Flips are chosen before any alignment because AlignTransform and BeginLevel (through
		// AlignChildren) mirror positions according to these flags.
		if (AllowRandomMirroring)
		{
	        TileGrid.VerticalFlip = UnityEngine.Random.value < 0.5f;
	        TileGrid.HorizontalFlip = UnityEngine.Random.value < 0.5f;
		}

		TileGrid.AlignTransform(StartPoint);
		TileGrid.AlignTransform(EndPoint);
        
        StartPoint.GetComponent<BotFX>().OnStart();
        EndPoint.GetComponent<BotFX>().OnStart();
        
		// BeginLevel builds the grid's tile lookup, which GetGridAsString needs, so the
		// level-begin log must come after it; intro delays grow with distance from the start
		// marker.
		TileGrid.BeginLevel(new Vector2(StartPoint.localPosition.x, StartPoint.localPosition.y));
		// Input stays blocked for 0.5 s while the intro plays.
		lockAndUnlockIn(0.5f);
		// Queued so that a layout which is already solved is detected on the first Update.
		QueuePathUpdate();

		LevelInfo levelInfo = GameObject.Find("LevelInfo").GetComponent<LevelInfo>();
		
        Logger.QuickQueueMessage(new LevelEvent_LevelBegin(Time.time, LevelTime, levelInfo.LevelName, levelInfo.LevelID, 0, Time.time, TileGrid.GetGridAsString(), TileGrid.HorizontalFlip, TileGrid.VerticalFlip));

        RevealAll();
		
		ChangeLanguage();
	}
	
    public bool ShuffleSprite(Tile tile)
    {
        // Returns whatever the shuffle controller reports for assigning a shape to the tile's
        // sprite.
        return ShuffleBlockedController.Instance.AssignShape(tile.GetComponent<SpriteRenderer>());
    }
    
	void Update () 
	{

		if (!beginOutro)
		{
			LevelTime += Time.unscaledDeltaTime;
		    // The countdowns use scaled time, so they pause when the time scale is zero.
		    TimeToSkip -= Time.deltaTime;
            TimeToSkipPopup -= Time.deltaTime;
		    TimeToHint -= Time.deltaTime;

			// Each timer acts once, in the frame it runs out: the hint turns part of the path (or
			// frees memory pairs), and the skip popup opens.
			if (TimeToHint <= 0 && TimeToHint + Time.deltaTime > 0)
			{
				TileGrid.Hint();
				TileGrid.HintMemory();
			}
			if (TimeToSkipPopup <= 0 && TimeToSkipPopup + Time.deltaTime > 0)
			{
				GameObject.Find("Canvas").transform.Find("SkipPopupPanel").gameObject.SetActive(true);
			}
		}
		
		// The flag is cleared only after the search returns, so a request made while UpdatePath
		// runs is dropped.
		if (pathUpdateQueued)
		{
			UpdatePath();
			pathUpdateQueued = false;
		}
		
	}
	
	public void QueuePathUpdate()
	{
		pathUpdateQueued = true;
	}
	
	public void UpdatePath()
	{
		// The markers' world x and y are used as grid coordinates; on failure the results hold
		// every tile reachable from either marker instead of a route.
		Grid.PathResults results = TileGrid.PathBetween(new Vector2(StartPoint.position.x, StartPoint.position.y),
														new Vector2(EndPoint.position.x, EndPoint.position.y));
		
        // Every RevealBlocker receives the point list, whether or not a path was found.
        RevealBlocker[] rbList = FindObjectsOfType<RevealBlocker>();
        foreach (RevealBlocker rb in rbList)
        {
            rb.CheckConnected(results.PointsOnPath);
        }
	
		if (results.PathFound)
		{
			TileGrid.HighlightTiles(results.PointsOnPath);
		    // Stores the solved route in the grid's Solution string.
		    TileGrid.GetGridAsStringForHintSystem(results.PointsOnPath);
			
			lockInput();
			Victory 			= true;
			beginOutro			= true;
			StartPoint.GetComponent<BotFX>().Bounce();
			EndPoint.GetComponent<BotFX>().Bounce();                                                                
			StartPoint.GetComponent<BotFX>().Emit();
			EndPoint.GetComponent<BotFX>().Emit();
			
			
			// The delay matches the highlight wave, where tile i lights at 0.1·i s. For 8 tiles
			// the last one lights at 0.7 s and the outro starts at 1.3 s.
			Invoke("DoLevelOutro", 0.1f * results.PointsOnPath.Count + 0.5f);

			GameObject.Find("SoundManager_MM").GetComponent<SoundManager_MM>().StartBackgroundOverlayMusic();

			SoundManager_MM soundManager = GameObject.Find ("SoundManager_MM").GetComponent<SoundManager_MM>();

			if (soundManager != null)
				soundManager.PlaySound (SoundManager_MM.SoundType.SmallVictory_01_nl);
		}
	}

    /// <summary>
    /// Runs after a win through Invoke, or from BeginRestartLevel with no win; setting beginOutro
    /// here stops the timers in the second case.
    /// </summary>
    public void DoLevelOutro()
    {
        Transform tfCanvas = GameObject.Find("Canvas").transform;
        if (tfCanvas.Find("Tutorial_Panel") != null)
        {
            tfCanvas.Find("Tutorial_Panel").transform.gameObject.SetActive(false);
        }

        beginOutro = true;
        StartPoint.GetComponent<BotFX>().OnOutro();
        EndPoint.GetComponent<BotFX>().OnOutro();
        TileGrid.EndLevel(new Vector2(EndPoint.localPosition.x, EndPoint.localPosition.y));
        List<SceneParticles>ParticleList = new List<SceneParticles>(FindObjectsOfType<SceneParticles>());
        foreach (SceneParticles SceneParticle in ParticleList)
        {
            SceneParticle.FadeOut(2.5f);
        }

        BonusPanel panel = FindObjectOfType<BonusPanel>();
        if (panel != null)
        {
            if (Victory)
            {
                // On a win the type is 2 if the hint never fired, else 1 if the skip popup never
                // opened, else 0. With the default lengths, a win at 45 s gives 2, at 90 s gives 1
                // and at 200 s gives 0. Without a win the panel gets -1.
                int type = 0;
                if (TimeToSkipPopup > 0 )
                {
                    type = 1;
                }
                if (TimeToHint > 0)
                {
                    type = 2;
                }
                
                panel.BeginAnimation(type, 0.75f);
            }
            else
            {
                panel.BeginAnimation(-1, 0.75f);
            }
        }

        // EndLevel runs 3 s later, after the tile outro delays, which are capped at 2 s.
        Invoke("EndLevel", 3f);
    }

	public void EndLevel()
	{
		// Any end without Victory is logged as a skip.
		string victory = "skipped";
		if (Victory)
			victory = "won";

        LevelInfo levelInfo = GameObject.Find("LevelInfo").GetComponent<LevelInfo>();
        Logger.QuickQueueMessage(new LevelEvent_LevelEnd_MM(Time.time,LevelTime, levelInfo.LevelName, levelInfo.LevelID, 0,victory, 1,Time.time));

	    // The next level is chosen from the name of the scene now loaded.
	    LevelController_MM.GoToNextLevel(Application.loadedLevelName);
	}
	
	/// <summary>
	/// RestartLevel fires at 1.5 s, before the 3 s EndLevel call that DoLevelOutro schedules.
	/// </summary>
	public void BeginRestartLevel()
	{
		DoLevelOutro();
		Invoke ("RestartLevel", 1.5f);
	}

	public void RestartLevel()
	{
	    Application.LoadLevel(Application.loadedLevelName);
	}

	public void AlignLevel()
	{
		// Re-snaps tiles and both markers to the spacing and the current flip flags, then lets
		// each tile realign its rotations.
		TileGrid.AlignChildren();
		TileGrid.AlignTransform(StartPoint);
		TileGrid.AlignTransform(EndPoint);

		foreach (Transform t in TileGrid.transform)
		{
			if (t.GetComponent<Tile>())
			{
				t.GetComponent<Tile>().AlignRotations();
			}
		}
	}
	
	public void RevealAll()
	{
		// Switches from the overlay music back to the main track.
		GameObject.Find("SoundManager_MM").GetComponent<SoundManager_MM>().StartBackgroundMusic();
		GameObject.Find("SoundManager_MM").GetComponent<SoundManager_MM>().StopBackgroundOverlayMusic();

		Camera cam = Camera.main;
		
		// Starts inverted at plus and minus 100, so the first tile's coordinates replace every
		// bound.
		Rect r = new Rect();
		r.xMin = 100;
		r.xMax = -100;
		r.yMin = 100;
		r.yMax = -100;
		
		foreach (Transform t in TileGrid.transform)
		{
			r.xMin = Mathf.Min(t.transform.position.x, r.xMin);
			r.xMax = Mathf.Max(t.transform.position.x, r.xMax);
			r.yMin = Mathf.Min(t.transform.position.y, r.yMin);
			r.yMax = Mathf.Max(t.transform.position.y, r.yMax);
		}
		
		// Centres the camera on the tiles' bounding box and keeps its z.
		Vector3 newPos = cam.transform.position;
		newPos.x = r.center.x;
		newPos.y = r.center.y;
		cam.transform.position = newPos;
		
		float buffer = 0.25f;
		float minDist = 0.55f;
		// If the box's lower-left corner falls in the left quarter of the view, the box is widened
		// 0.45 to the left and the camera is recentred, which moves it left by half that amount.
		if(cam.WorldToViewportPoint(new Vector3(r.xMin, r.yMin)).x <= buffer)
		{
			r.xMin -= 0.45f;
			newPos.x = r.center.x;
			newPos.y = r.center.y;
			cam.transform.position = newPos;
		}
		
        // The size is the largest of MinCameraSize, half the box height plus 0.55, and half its
        // width over the aspect plus 0.55. For an 8 by 4 box at aspect 1.5 that gives 2.55, 2.55
        // and 3.22, so the size is 3.22.
        cam.orthographicSize = Mathf.Max(MinCameraSize,
                                         r.height / 2f + minDist,
                                         (r.width / 2f / cam.aspect + minDist));
		
		foreach (FitSpriteToScreen fs in cam.GetComponentsInChildren<FitSpriteToScreen>())
		{
			fs.FitToScreen();
		}
	}
	
    public float MinCameraSize = 2.55f;
	public void RandomizeTileRotations()
	{
        foreach (Transform t in TileGrid.transform)
        {
            // Tiles without a LinkedTile child that are not marked CannotRotate get their own
            // random turn.
            if (t.GetComponentInChildren<LinkedTile>() == null && t.GetComponent<Tile>().CannotRotate == false)
            {
                // The integer Range excludes 4, so the turn is 0, 90, 180 or 270 degrees.
                t.transform.Rotate(new Vector3(0, 0, UnityEngine.Random.Range(0, 4) * 90));
            }
            else if (t.GetComponentInChildren<LinkedTile>())
            {
                // One turn count is drawn here and applied to the parent of every LinkedTile in
                // the scene, so all linked tiles turn together. This repeats for each tile that
                // holds a LinkedTile.
                int rot = UnityEngine.Random.Range(0, 4);
                List<LinkedTile> LinkedTiles = new List<LinkedTile> (FindObjectsOfType<LinkedTile>());
                foreach (LinkedTile LinkedTile in LinkedTiles)
                {
                    LinkedTile.transform.parent.Rotate(new Vector3(0, 0, rot * 90));
                }
            }
        }
	}
	
	private void lockAndUnlockIn(float seconds)
	{
		lockInput();
		// Invoke finds the method by its name string, so renaming unlockInput would stop the
		// unlock without a compile error.
		Invoke ("unlockInput",  seconds);
	}

	private void lockInput()
	{
		Locked = true;
	}

	private void unlockInput()
	{
		Locked = false;
	}

	public bool IsPathUpdateQueued()
	{
		return pathUpdateQueued;
	}

	public bool IsTransitioning()
	{
		return beginOutro;
	}
    
    /// <summary>
    /// Fills the skip popup texts from the localizer. The popup elements must exist under Canvas,
    /// while the tutorial texts are set only if a Tutorial_Panel is present.
    /// </summary>
    public static void ChangeLanguage()
    {
        Transform tfCanvas = GameObject.Find("Canvas").transform;
        if (tfCanvas.Find("SkipPopupPanel") == null)
        {
            tfCanvas = GameObject.Find("Canvas").transform;
        }
        Debug.Log("tfCanvas: " + tfCanvas);
        Text txt = tfCanvas.Find("SkipPopupPanel/SkipPopup/Text_Instructions").GetComponent<Text>();
        txt.text = Localizer.GetText("You_can_skip_a_level");
		txt = tfCanvas.Find("SkipPopupPanel/SkipPopup/Text_Skip").GetComponent<Text>();
		txt.text = Localizer.GetText("Skip_Level");
		txt = tfCanvas.Find("SkipPopupPanel/SkipPopup/SkipButton/Text").GetComponent<Text>();
		txt.text = Localizer.GetText("Yes_skip_level");
		txt = tfCanvas.Find("SkipPopupPanel/SkipPopup/StayButton/Text").GetComponent<Text>();
		txt.text = Localizer.GetText("No_I_want_to_continue");
		txt = tfCanvas.Find("SkipPopupPanel/SkipPopup/Toggle/Background/Label").GetComponent<Text>();
		txt.text = Localizer.GetText("Dont_show_this_popup_again");
        
        if (tfCanvas.Find("Tutorial_Panel") != null)
        {
            txt = tfCanvas.Find("Tutorial_Panel/Tutorial_Text_Rotate").GetComponent<Text>();
            txt.text = Localizer.GetText("Tap_to_Rotate");
            txt = tfCanvas.Find("Tutorial_Panel/Tutorial_Text_Path").GetComponent<Text>();
            txt.text = Localizer.GetText("Make_a_path_to_connect_Red_and_Blue");
        }
    }
}
