/*
 * Runs the end-of-level chalkboard screen. Start builds an empty quad for the beaker fill, finds
 * the LevelController and the stored LevelData, then asks the state machine for "intro".
 * IntroBegin fills in the title, the win or fail text, the stars and the times, then plays the
 * matching sound. ShowBegin starts two coroutines side by side: one raises the beaker fill and
 * reveals stars, the other counts the score up one category at a time and then spawns an upload or
 * login label. scoreCounter carries the running total across those category counts, and ShowEnd
 * stops both looping sounds.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;


/// <summary>
/// Controlls all Tasks like showing the Chalkboard, showing the Level Score. Is also part of the StateMachine.
/// </summary>
public class Controller_LevelComplete : Controller_Chalkboards
{
    public GameObject DataLabel_UploadRequest;
    /// <summary>
    /// These two prefabs are placed under ScoreLabelRoot after the score tally: Uploading when the
    /// authenticator reports a login, LoginRequest otherwise. A null field means no label is shown.
    /// </summary>
    public GameObject DataLabel_Uploading;
    public GameObject DataLabel_WifiRequired;
    public GameObject DataLabel_LoginRequest;
    /// <summary>
    /// Colours for the status text and CompleteText, picked by Victory in initLevelEndChalkboard.
    /// </summary>
    public Color CompleteLabelColor;
    public Color FailLabelColor;

    /// <summary>
    /// Each sound below is only played after a null check on SoundManager_BB, so a scene without a
    /// sound manager runs silently.
    /// </summary>
    protected SoundManager_BB.SoundType star1Sound = SoundManager_BB.SoundType.UI_StarAppear1;
    protected SoundManager_BB.SoundType star2Sound = SoundManager_BB.SoundType.UI_StarAppear2;
    protected SoundManager_BB.SoundType star3Sound = SoundManager_BB.SoundType.UI_StarAppear3;
    protected SoundManager_BB.SoundType earnHatSound = SoundManager_BB.SoundType.UI_EarnHat;
    protected SoundManager_BB.SoundType fireworkSound = SoundManager_BB.SoundType.UI_Firework;
    protected SoundManager_BB.SoundType levelFailSound = SoundManager_BB.SoundType.UI_LevelFail;
    protected SoundManager_BB.SoundType chalkWaterFillSound = SoundManager_BB.SoundType.UI_ChalkWaterFill;
    protected SoundManager_BB.SoundType scoreTickUpSound = SoundManager_BB.SoundType.UI_ScoreTickUp;
    protected SoundManager_BB.SoundType dataLabelSound = SoundManager_BB.SoundType.LI_Cheer;

    private UserAuthenticator authenticator;

    /// <summary>
    /// Current Levelstuff
    /// </summary>
    private LevelController levelController;
    private LevelData levelData;
    private MeshFilter beakerMesh;

    /// <summary>
    /// Running total shown in ScoreText. It is never reset between showScoreEvent calls, so each
    /// category adds on top of the previous ones.
    /// </summary>
    private float scoreCounter;
    private float scoreCountTimer;
    /// <summary>
    /// Points added per second in the current category: bucket value divided by the label's
    /// duration.
    /// </summary>
    private float scoreCountStep;
    private float scoreTarget;

    protected override void Start()
    {
        base.Start();

        createBeakerMesh();

        // Find the level controller to get at its information
        levelController = FindObjectOfType(typeof(LevelController)) as LevelController;
        // Returning here skips setting levelData and authenticator and skips GotoState, so the
        // screen never enters "intro" without a level controller.
        if (levelController == null)
        {
            Debug.LogWarning("No level controller found for Controller_LevelComplete to use");
            return;
        }

        // Get data about the level from the GameDataManager
        levelData = GameDataManager != null ? GameDataManager.Data.getLevelData(levelController.CurrentLevelName) : null;
        authenticator = GameObject.Find("StaticGlobals").GetComponent<UserAuthenticator>();

        GotoState("intro");
    }

    /// <summary>
    /// Rebuilds the fill quad from y=0 up to maxHeight*percentage, 2.2 units either side of centre.
    /// The top vertices get V = percentage, so the texture is cropped rather than stretched.
    /// Example: maxHeight 5.29 and percentage 0.5 give a top edge at 2.65 with V 0.5.
    /// </summary>
    protected void updateBeakerMesh(float maxHeight, float percentage)
    {
        // The data isn't set up to handle negative fills (all fill lerps are 0->1)
        // so we shouldn't have to guard maxHeight from being negative
        float height = maxHeight * percentage;
        float width = 2.2f;

        // Positions on the mesh
        beakerMesh.mesh.vertices = new Vector3[4] { new Vector3(width, 0), new Vector3(-width, 0), new Vector3(-width, height), new Vector3(width, height) };

        // UV for transparent water
        beakerMesh.mesh.uv = new Vector2[4] { new Vector3(1, 0), new Vector3(0, 0), new Vector3(0, percentage), new Vector3(1, percentage) };
    }

    /// <summary>
    /// Must run before any updateBeakerMesh call, because it assigns beakerMesh. Start calls it
    /// before the level-controller check, so the fill exists even when that check bails out.
    /// </summary>
    protected void createBeakerMesh()
    {
        beakerMesh = transform.Find("Chalkboards/LevelEndChalkboard/BeakerAndStars/Fill").GetComponent<MeshFilter>();
        Mesh msh = new Mesh();
        beakerMesh.mesh = msh;

        msh.Clear();

        // These unit-square positions are replaced straight away by updateBeakerMesh(0, 0), which
        // flattens all four vertices onto y=0.
        msh.vertices = new Vector3[4] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(1, 1, 0), new Vector3(0, 1, 0) };
        msh.uv = new Vector2[4] { new Vector3(1, 0), new Vector3(0, 0), new Vector3(0, 1), new Vector3(1, 1) };
        msh.normals = new Vector3[4] { new Vector3(0, 0, -1), new Vector3(0, 0, -1), new Vector3(0, 0, -1), new Vector3(0, 0, -1) };
        // Two triangles (0,1,2) and (2,3,0). updateBeakerMesh writes vertices in the order
        // right-bottom, left-bottom, left-top, right-top, so this winding still holds after each
        // update.
        msh.triangles = new int[6] { 0, 1, 2, 2, 3, 0 };
        updateBeakerMesh(0, 0);
    }

    protected void initLevelEndChalkboard()
    {
        // Get the end chalkboard
        Transform chalkboard = transform.Find("Chalkboards/LevelEndChalkboard").transform;
        Text titleText = transform.Find("Chalkboards/LevelEndChalkboard/Canvas/Title_Text").GetComponent<Text>();
        Text endText = transform.Find("Chalkboards/LevelEndChalkboard/Canvas/Status_Text").GetComponent<Text>();
        // Latin-script languages use the LevelName and CompleteText children. Other languages use
        // the Canvas Title and Status texts. The unused one is blanked so only one version is
        // visible.
        if (Localizer.latinLanguage) {
            setChildText(chalkboard, "LevelName", Localizer.GetText(levelController.visibleName));
            titleText.text = string.Empty;
        } else {
            setChildText(chalkboard, "LevelName", string.Empty);
            titleText.text = Localizer.GetText(levelController.visibleName);
        }
        // Set the proper title and icon based on if we won or not
        if (Victory)
        {
            endText.color = CompleteLabelColor;
            if (Localizer.latinLanguage) {
                setChildTextColor(chalkboard, "CompleteText", Localizer.GetText("Complete"), CompleteLabelColor);
                endText.text = string.Empty;
            } else {
                setChildTextColor(chalkboard, "CompleteText", string.Empty, CompleteLabelColor);
                endText.text = Localizer.GetText("Complete");
            }
            setChildSprite(chalkboard, "Timer", "LC_timer_success");
            // Only swaps the sprite on Star1 to StarN. updateBeaker turns each star's renderer on
            // as the fill passes it.
            for (int i = 1; i <= levelController.Stars; i++)
                setChildSprite(chalkboard, "BeakerAndStars/Star" + i, "LC_beaker_starfill");

            // Set Professor success
            setChildAnimatedSprite(transform, "Professor", "cheer");
        }
        else
        {
            endText.color = FailLabelColor;
            if (Localizer.latinLanguage) {
                setChildTextColor(chalkboard, "CompleteText", Localizer.GetText("Fail"), FailLabelColor);
                endText.text = string.Empty;
            } else {
                setChildTextColor(chalkboard, "CompleteText", string.Empty, FailLabelColor);
                endText.text = Localizer.GetText("Fail");
            }
            setChildSprite(chalkboard, "Timer", "LC_timer_fail");

            // Set Professor sad
            setChildAnimatedSprite(transform, "Professor", "sad");
        }

        // The hat always starts as the fail sprite. updateBeaker switches it to success after the
        // fill if SubobjectiveComplete.
        setChildSprite(chalkboard, "Hat", "LC_hat_fail");
        // Shows whatever scoreCounter holds now. showScoreEvent later ticks this same text upward.
        setChildText(chalkboard, "ScoreBox/ScoreText", scoreCounter.ToString("0"));
        // A bestTime of 999999 or more is treated as no record and shown blank. Formatting as
        // minutes:seconds, 125.7 gives Floor(2.095) = 2 and 125 % 60 = 5, so "2:05".
        setChildText(chalkboard, "Timer/BestTimeText", levelData != null && levelData.bestTime < 999999 ? string.Format("{0}:{1:00}", Math.Floor(levelData.bestTime / 60), Math.Truncate(levelData.bestTime) % 60) : "");
        
		// Same minutes:seconds format for this run's gameplay time, with no "no record" check.
		setChildText(chalkboard, "Timer/TimeText", string.Format("{0}:{1:00}", Math.Floor(levelController.TimeInGameplay / 60), Math.Truncate(levelController.TimeInGameplay) % 60));
    }

    protected void initLevelStatsChalkboard()
    {
        // Get the stats chalkboard
        Transform chalkboard = transform.Find("Chalkboards/LevelStatsChalkboard").transform;
        
        setChildText(chalkboard, "Bursts/BurstText", string.Empty + levelController.BalloonsBurst);
        setChildText(chalkboard, "Droplets/DropletsText", string.Empty + levelController.WaterGenerated);
        setChildText(chalkboard, "Thrown/ThrownText", string.Empty + levelController.BalloonsFlicked);
        // Reads StageBalloons indices 1 to 5, so that collection needs at least six entries. Index
        // 0 is never shown.
        for (int i = 1; i <= 5; i++) {
            setChildText(chalkboard, "BalloonTypes/Stage" + i + "Text", string.Empty + levelController.StageBalloons[i]);
        }
    }

    /// <summary>
    /// Picks the score segment for the earned star count (0 to 3), maps the score's fraction of
    /// that segment onto the matching stretch of the beaker, then moves the cap there over about
    /// three seconds.
    /// </summary>
    private IEnumerator updateBeaker()
    {
        Transform levelEndChalkboard = transform.Find("Chalkboards/LevelEndChalkboard").transform;
        int stars = levelController.Stars;

        float secondsToFill = 3.0f;
        
        float startPos = -3.236176f;
        float star1Pos = -2.734179f;
        float star2Pos = -0.3154545f;
        float star3Pos = 2.057632f;
        float[] lowPos = {startPos, star1Pos, star2Pos, star3Pos};
        float[] highPos = {star1Pos, star2Pos, star3Pos, star3Pos};
        float[] lowScore = { 0, levelController.star1Score, levelController.star2Score, levelController.star3Score };
        float[] highScore = { levelController.star1Score, levelController.star2Score, levelController.star3Score, levelController.star3Score + 1 };
        // Example: star1Score 100, star2Score 200, Score 150 and Stars 1 give alpha
        // (150-100)/(200-100) = 0.5. With 3 stars the segment is star3Score to star3Score+1 with
        // both positions at star3Pos, so the target is star3Pos whatever the score.
        float scoreSegmentAlpha = (levelController.Score - lowScore[stars])/(highScore[stars] - lowScore[stars]);

        // Continuing the example: (-0.3154545 - -2.734179) * 0.5 + -2.734179 ≈ -1.525, halfway
        // between the star1 and star2 marks.
        float targetPos = (highPos[stars] - lowPos[stars]) * scoreSegmentAlpha + lowPos[stars];
        // Speed is set so that moving from startPos to the target takes secondsToFill. In the
        // example, (-1.525 + 3.236) / 3 ≈ 0.57 units per second.
        float fillSpeed = (targetPos - startPos)/secondsToFill;

        Transform star1 = levelEndChalkboard.transform.Find("BeakerAndStars/Star1").transform;
        Transform star2 = levelEndChalkboard.transform.Find("BeakerAndStars/Star2").transform;
        Transform star3 = levelEndChalkboard.transform.Find("BeakerAndStars/Star3").transform;
        Transform cap = transform.Find("Chalkboards/LevelEndChalkboard/BeakerAndStars/BeakerFillCap").transform;

        if (SoundManager_BB != null) {
            SoundManager_BB.PlayLoop(chalkWaterFillSound);
		}

        // Moves the cap once per frame until it reaches the target. A target at or below the cap's
        // position skips the loop. The last step can overshoot the target by up to one frame's
        // movement.
        while(cap.localPosition.y < targetPos)
        {
            cap.localPosition += new Vector3(0, fillSpeed*Time.deltaTime, 0);

            // The enabled check makes each star appear, and its sound play, only once rather than
            // every frame the cap stays above its mark.
            if (cap.localPosition.y >= star1Pos && !star1.GetComponent<Renderer>().enabled) {
                star1.GetComponent<Renderer>().enabled = true;
                if (SoundManager_BB != null) {
                    SoundManager_BB.PlaySound(star1Sound);
                }
            }
            if (cap.localPosition.y >= star2Pos && !star2.GetComponent<Renderer>().enabled) {
                star2.GetComponent<Renderer>().enabled = true;
                if (SoundManager_BB != null) {
                    SoundManager_BB.PlaySound(star2Sound);
                }
            }
            if (cap.localPosition.y >= star3Pos && !star3.GetComponent<Renderer>().enabled) {
                star3.GetComponent<Renderer>().enabled = true;
                if (SoundManager_BB != null) {
                    SoundManager_BB.PlaySound(star3Sound);
                }
            }

            // The fill height is scaled against the full beaker span star3Pos - startPos ≈ 5.294.
            // A cap at -1.525 gives (1.711 / 5.294) ≈ 0.32 fill.
            updateBeakerMesh(star3Pos - startPos, (cap.localPosition.y - startPos) / (star3Pos - startPos));

            yield return null;
        }

        if (SoundManager_BB != null) {
            // Loop out instead of stopping immediately so it doesn't abruptly pop on
            SoundManager_BB.StopLoop(chalkWaterFillSound);
		}

        // A 1.5 second pause after the fill before the hat is revealed.
        yield return new WaitForSeconds(1.5f);

        if (levelController.SubobjectiveComplete)
        {
            setChildSprite(transform.Find("Chalkboards/LevelEndChalkboard").transform, "Hat", "LC_hat_success");

            if (SoundManager_BB != null) {
                SoundManager_BB.PlaySound(earnHatSound);
            }
        }
    }

    /// <summary>
    /// Each yield return StartCoroutine waits for that category to finish. Labels therefore appear
    /// one at a time in the order units, building, contraption, balloon, bonus, time, with one tick
    /// loop covering all of them. This runs alongside updateBeaker.
    /// </summary>
    private IEnumerator showScore()
    {
        if (SoundManager_BB != null) {
            SoundManager_BB.PlayLoop(scoreTickUpSound);
		}

		// Units
		if (levelController.ScoreLabelUnits != null) {
            yield return StartCoroutine(showScoreEvent(levelController.ScoreLabelUnits, LevelController.ScoreType.UNIT_KILL));

		}

        if(levelController.ScoreLabelBldg != null)
        {
            yield return StartCoroutine(showScoreEvent(levelController.ScoreLabelBldg, LevelController.ScoreType.BUILDING_STATE));
        }

        if (levelController.ScoreLabelContraption != null) {
            yield return StartCoroutine(showScoreEvent(levelController.ScoreLabelContraption, LevelController.ScoreType.CONTRAPTION_STATE));

        }

        if (levelController.ScoreLabelBalloon != null)
		{
		    yield return StartCoroutine(showScoreEvent(levelController.ScoreLabelBalloon, LevelController.ScoreType.BALLOON));
		}

		if (levelController.ScoreLabelBonus != null) {
            yield return StartCoroutine(showScoreEvent(levelController.ScoreLabelBonus, LevelController.ScoreType.BONUS));
		}


		if (levelController.ScoreLabelTime != null) {
            yield return StartCoroutine(showScoreEvent(levelController.ScoreLabelTime, LevelController.ScoreType.TIME_VS_PAR));
		}

        if (SoundManager_BB != null) {
            SoundManager_BB.StopLoop(scoreTickUpSound);
		}

        // Show the player datalabels if they are logged in, or a request to upload if they aren't
        if (authenticator != null)
        {
            // No data label appears when authenticator is null, but dataLabelSound below still
            // plays.
            if (authenticator.isLoggedIn())
            {
                if(DataLabel_Uploading != null)
                {
                    GameObject go = Instantiate(DataLabel_Uploading, transform.Find("Chalkboards/LevelEndChalkboard/EmptyBox/ScoreLabelRoot").transform.position, Quaternion.identity);
                    // Spawned at ScoreLabelRoot's world position, then parented to it so it moves
                    // with the chalkboard.
                    go.transform.parent = transform.Find("Chalkboards/LevelEndChalkboard/EmptyBox/ScoreLabelRoot").transform;
                }
            }
            else
            {
                if (DataLabel_LoginRequest != null)
                {
                    GameObject go = Instantiate(DataLabel_LoginRequest, transform.Find("Chalkboards/LevelEndChalkboard/EmptyBox/ScoreLabelRoot").transform.position, Quaternion.identity);
                    go.transform.parent = transform.Find("Chalkboards/LevelEndChalkboard/EmptyBox/ScoreLabelRoot").transform;
                }
            }
        }

        if (SoundManager_BB != null) {
            SoundManager_BB.PlaySound(dataLabelSound);
        }
    }

    // This is breaking apart a series of functions that were quite similar to each other.
    // The same action can be done just as well using if statements inside the function.
    private IEnumerator showScoreEvent(GameObject toCreate, LevelController.ScoreType type)
    {
        if (toCreate == null)
            yield return false;

        // Each category label is spawned at ScoreLabelRoot, shows its bucket value, and is
        // destroyed after its count so the next one takes its place.
        GameObject go = Instantiate(toCreate, transform.Find("Chalkboards/LevelEndChalkboard/EmptyBox/ScoreLabelRoot").transform.position, Quaternion.identity);
        go.transform.parent = transform.Find("Chalkboards/LevelEndChalkboard/EmptyBox/ScoreLabelRoot").transform;
        ScoreLabel label = go.GetComponentInChildren<ScoreLabel>();
        if (label == null)
            Debug.LogError("Prefab provided to Controller_LevelComplete for rendering score bucket value didn't have a score label component on any child");

        // Waits one frame after spawning before writing to the label.
        yield return null;

        label.SetText(string.Format("{0}", levelController.GetScoreByType(type)));
        scoreCountTimer = label.duration;
        // The target is the running total plus this bucket. Example: a bucket of 300 with a
        // duration of 1.5 gives a step of 200 per second, about 3.3 points per frame at 60 fps.
        scoreTarget = scoreCounter + levelController.GetScoreByType(type);
        scoreCountStep = levelController.GetScoreByType(type) / label.duration;
        while (scoreCountTimer > 0)
        {
            scoreCountTimer -= Time.deltaTime;
            float remaining = scoreTarget - scoreCounter;
            // Clamps so a frame never passes the target. With a negative bucket, for example -100,
            // the step is negative but still greater than the remaining -100, so the counter jumps
            // to the target on the first frame.
            if (scoreCountStep * Time.deltaTime > remaining)
            {
                scoreCounter = scoreTarget;
            }
            else
            {
                scoreCounter += scoreCountStep * Time.deltaTime;
            }
            setChildText(transform, "Chalkboards/LevelEndChalkboard/ScoreBox/ScoreText", scoreCounter.ToString("0"));
            yield return null;
        }
        // Snapping after the timer runs out covers frame timing that left the counter short, and a
        // duration of zero that skips the loop entirely.
        scoreCounter = scoreTarget;
        setChildText(transform, "Chalkboards/LevelEndChalkboard/ScoreBox/ScoreText", scoreCounter.ToString("0"));
        Destroy(go);
    }

    // The initLevelEndChalkboard() function is called by IntroBegin.  The reason for doing this instead of in
    // initLevelEndChalkboard itself is because it seems to be a chance that the localize transform hasn't
    // been initialized fully before it is actually needed during a level load.
    protected override void IntroBegin(StateMachine.State beginState, StateMachine.State endState)
    {
        // The chalkboard text and sprites are filled in before the base intro runs.
        initLevelEndChalkboard();

        // Play the ending sound
        if (SoundManager_BB != null) {
            if (Victory) {
                SoundManager_BB.PlaySound(fireworkSound);
            } else {
                SoundManager_BB.PlaySound(levelFailSound);
            }
        }

        base.IntroBegin(beginState, endState);
    }

    protected override void ShowBegin(StateMachine.State beginState, StateMachine.State endState)
    {
        base.ShowBegin(beginState, endState);

        // Both coroutines start together. They share only the sound manager; updateBeaker never
        // touches scoreCounter.
        StartCoroutine(updateBeaker());
        StartCoroutine(showScore());
    }

    protected override void ShowEnd(StateMachine.State beginState, StateMachine.State endState)
    {
        base.ShowEnd(beginState, endState);

        // Make sure we don't stop the sound if they force quit the state before the sound finished
        if (SoundManager_BB != null) {
            // Stopping both loops here covers leaving the show state before either coroutine has
            // stopped its own loop.
            SoundManager_BB.StopLoop(scoreTickUpSound);
            SoundManager_BB.StopLoop(chalkWaterFillSound);
        }
    }
}
