/*
 * Drives BB's front end, level select, intro, pause window and level-end boards through a scripted
 * Player whose text commands (wait, tap, click, down/move/up, pinch, show) return text that the
 * asserts search for scene and state lines. Small helpers find objects by hierarchy path, read
 * tk2d text meshes, and fetch the shared game data on StaticGlobals and the scene's
 * LevelController. playing and splash set up the two usual starting points; throwBalloon and
 * backToTheMainMenu repeat multi-step gestures. Tests edit the live game data mid-run so later
 * screens show it, and every assert depends on the waits before it, so shortening a wait changes
 * what is seen.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BBMenusTests
{
    /// <summary>
    /// Paired with a following wait in the same Contains, because the scene line can land in either
    /// command's output.
    /// </summary>
    private const string Continue = "click GUICamera/LevelCompleteRollout/Canvas/Panel_LevelComplete/Button_Continue";
    /// <summary>
    /// Prefix of the level-end chalkboard under the spawned level-complete clone; child paths are
    /// appended to it.
    /// </summary>
    private const string Board = "LevelComplete(Clone)/Chalkboards/LevelEndChalkboard/";

    /// <summary>
    /// The returned object is the live game data, so fields set on it are what menus and windows
    /// read afterwards.
    /// </summary>
    private static GameData data()
    {
        return GameObject.Find("StaticGlobals").GetComponent<GameDataManager>().Data;
    }

    /// <summary>
    /// Returns null when the path finds no object, so callers can assert absence without an
    /// exception.
    /// </summary>
    private static T find<T>(string path) where T : Component
    {
        GameObject go = GameObject.Find(path);
        return go != null ? go.GetComponent<T>() : null;
    }

    /// <summary>
    /// No null guard: a missing object throws here instead of yielding an empty string.
    /// </summary>
    private static string mesh(string path)
    {
        return find<tk2dTextMesh>(path).text;
    }

    /// <summary>
    /// Queried afresh on each call because a restart replaces the controller and a held reference
    /// goes stale.
    /// </summary>
    private static LevelController level()
    {
        return Object.FindObjectOfType<LevelController>();
    }

    // BB's first level, the tutorial, through its intro (the tutorial panel closed by a tap) into
    // play.
    private static Player playing(Player player)
    {
        // 4.5 s covers the intro cutscene up to the tutorial panel; the tap closes it and 0.2 s
        // lets the controller change state.
        player.Command("wait 4.5");
        player.Command("tap 500 300");
        player.Command("wait 0.2");
        // Failing here points at the setup rather than at the test that called it.
        Assert.Equal("gameplay", level().GetCurrentStateName());
        return player;
    }

    // BB's splash, which no scene of the build loads: behind the front end's gate, loaded by name.
    private static Player splash()
    {
        // PlayGame starts in the tutorial, so the splash has to be loaded by name on top of it.
        Player player = TestSupport.PlayGame("bb");
        Application.LoadLevel("000_00_Intro");
        // 0.1 s is enough for the load to be reported in the wait's output.
        Assert.Contains("scene: 000_00_Intro", player.Command("wait 0.1"));
        return player;
    }

    [Fact]
    public void SplashMainMenuAndLevelSelectLeadToALevel()
    {
        Player player = splash();
        // A tap skips the splash before its ten-second timeout.
        Assert.Contains("scene: 000_01_MainMenu", player.Command("tap 500 400") + player.Command("wait 1"));
        Assert.Null(GameObject.Find("BlackBG"));
        Assert.NotNull(GameObject.Find("MenuBackdrop"));
        // Signed in, the main menu screen shows without the info panel.
        Assert.Null(GameObject.Find("MainMenu/SelbelorInfoPanel"));
        // Play leads to the level select, whose scene is SandyBeaches.
        Assert.Contains("scene: SandyBeaches", player.Command("click MainMenu/MainMenuScreen/Panel_MainMenu/Button_Play") + player.Command("wait 2"));

        // An unplayed level's window; a swipe to the next map closes it.
        player.Command("tap Unit_BB_LeakyBucket_01");
        // An unplayed level shows an empty best time, a score of 0 and no first star.
        Assert.Equal("", mesh("LevelSelectWindow(Clone)/BestTimeText"));
        Assert.Equal("0", mesh("LevelSelectWindow(Clone)/ScoreText"));
        Assert.False(find<Renderer>("LevelSelectWindow(Clone)/Star1").enabled);
        // A drag from x 800 to 200 swipes to the next map; the window closes within 0.1 s, and
        // after 1 s the camera sits at x 30. The reverse drag brings it back to 0.
        player.Command("down 800 600");
        player.Command("move 200 600");
        player.Command("up 200 600");
        player.Command("wait 0.1");
        Assert.Null(Object.FindObjectOfType<LevelSelectWindow>());
        player.Command("wait 1");
        Assert.Equal(30f, Camera.main.transform.position.x, 2);
        player.Command("down 200 600");
        player.Command("move 800 600");
        player.Command("up 800 600");
        player.Command("wait 1");
        Assert.Equal(0f, Camera.main.transform.position.x, 2);

        // The window reads these fields when it opens, so they are set before the tap. 125.7 s
        // shows as 2:05: 125 s is 2 minutes 5 seconds, with the fraction dropped.
        LevelData saved = data().getLevelData("BB_Flowers_01");
        saved.score = 42;
        saved.stars = 2;
        saved.bestTime = 125.7f;
        saved.balloonsFlicked = 7;
        player.Command("tap Unit_BB_Flowers_01");
        string window = player.Command("show");
        Assert.Contains("ScoreText: \"42\"", window);
        Assert.Contains("BestTimeText: \"2:05\"", window);
        Assert.Contains("BalloonText: \"7\"", window);
        // Two stars: Star2 lit, Star3 not.
        Assert.True(find<Renderer>("LevelSelectWindow(Clone)/Star2").enabled);
        Assert.False(find<Renderer>("LevelSelectWindow(Clone)/Star3").enabled);
        player.Command("tap CancelButton");
        player.Command("wait 0.1");
        Assert.Null(Object.FindObjectOfType<LevelSelectWindow>());

        // The window opened a second time; its PlayButton loads the level named by the unit.
        player.Command("tap Unit_BB_Flowers_01");
        player.Command("tap PlayButton");
        player.Command("wait 0.1");
        Assert.Equal("BB_Flowers_01", Application.loadedLevelName);
        // Its intro shows the level's subobjective.
        player.Command("wait 2.8");
        Assert.Equal("Put out the campfire", mesh("GUICamera/SubobjectiveText/Title"));
    }

    [Fact]
    public void TheSplashLeavesAfterTenSecondsWithoutATap()
    {
        Player player = splash();
        // With the 0.1 s wait in splash, nothing changes by 9.8 s, and the main menu is loaded by
        // 10.3 s.
        Assert.DoesNotContain("scene:", player.Command("wait 9.7"));
        Assert.Contains("scene: 000_01_MainMenu", player.Command("wait 0.5"));
    }

    // The splash camera's fade to black takes its fade time, and tells its listeners once.
    [Fact]
    public void TheSplashFadeTakesItsFadeTime()
    {
        Player player = splash();
        CameraFader fader = Object.FindObjectOfType<CameraFader>();
        // Counts notifications: none after 0.8 s, exactly one after 1.2 s, so the fade ends
        // between the two and fires once.
        int completed = 0;
        fader.NotifyFadeComplete += () => completed++;
        fader.fadeOut();
        player.Command("wait 0.8");
        Assert.Equal(0, completed);
        player.Command("wait 0.4");
        Assert.Equal(1, completed);
    }

    [Fact]
    public void TheIntroRunsItsEventsInOrderAndHandsBackControl()
    {
        Player player = TestSupport.PlayGame("bb");
        List<string> started = new List<string>();
        // Subscribed before any wait so the first event is not missed.
        Object.FindObjectOfType<SceneDirector>().NotifyTriggerEvent += e => started.Add(e.name);
        tk2dTextMesh overlay = find<tk2dTextMesh>("GUICamera/GlobalTextOverlay");
        // A marker value, so the test can see the Ready step write its text and then put the old
        // text back.
        overlay.text = "level";
        Controller_CameraTrack track = Camera.main.GetComponent<Controller_CameraTrack>();
        player.Command("wait 1.1");
        // At 1.1 s the track camera is at the far end and the professor has walked in to x -9.
        Assert.Equal(1f, track.Alpha, 2);
        Assert.Equal(-9f, GameObject.Find("Professor_Puppet").transform.position.x, 2);
        player.Command("wait 0.2");
        // At 1.3 s the overlay reads Ready?; by 2.8 s the marker is back and the camera has
        // returned to the start.
        Assert.Equal("Ready?", overlay.text);
        player.Command("wait 1.5");
        Assert.Equal("level", overlay.text);
        Assert.Equal(0f, track.Alpha, 2);
        player.Command("wait 1.5");
        // At 4.3 s the intro waits on the tutorial panel's tap.
        Assert.Equal("intro", level().GetCurrentStateName());
        player.Command("tap 500 300");
        player.Command("wait 0.2");
        // All eight events fire, in this order.
        Assert.Equal(new[] { "1_CameraToEnd", "2_ProfessorWalksIn", "3_ProfessorWaves", "4_Ready", "5_CameraBack", "6_Subobjective", "7_Tutorial", "8_GameStart" }, started);
        Assert.Equal("gameplay", level().GetCurrentStateName());
        // The director object is gone once it has handed control to gameplay.
        Assert.Null(GameObject.Find("DefaultIntroSceneDirector"));
        // A drag after handoff moves the track camera, so input reaches it again.
        player.Command("down 400 300");
        player.Command("move 450 300");
        player.Command("move 650 300");
        Assert.True(track.Alpha > 0.1f);
    }

    [Fact]
    public void TheTutorialPanelAndTheFingerHintShowAndComplete()
    {
        Player player = TestSupport.PlayGame("bb");
        // At 4.2 s the tutorial panel is listed by show; a tap removes it and marks the 7_Tutorial
        // event complete.
        player.Command("wait 4.2");
        Assert.Contains("GUICamera/TutorialPanel/Panel_Tutorial", player.Command("show"));
        player.Command("tap 500 300");
        Assert.DoesNotContain("Panel_Tutorial", player.Command("show"));
        Assert.Equal("complete", find<SceneEvent>("DefaultIntroSceneDirector/7_Tutorial").GetCurrentStateName());

        Renderer finger = find<Renderer>("TutorialFingerOverlay/FingerOverlay");
        // After the panel closes the finger hint is still hidden at 5 s and shown by 6 s; tapping
        // the pump hides it.
        player.Command("wait 5");
        Assert.False(finger.enabled);
        player.Command("wait 1");
        Assert.True(finger.enabled);
        player.Command("tap StagedPump");
        Assert.False(finger.enabled);
    }

    [Fact]
    public void ThePauseWindowPausesContinuesRestartsAndExits()
    {
        Player player = playing(TestSupport.PlayGame("bb"));
        // The pause window slides to y 204; Continue returns it to y 222.
        Assert.Contains("LevelController: paused", player.Command("tap PauseButton") + player.Command("wait 0.6"));
        Assert.Equal(204f, GameObject.Find("PauseWindow").transform.position.y, 2);
        Assert.Contains("LevelController: gameplay", player.Command("tap ContinueButton") + player.Command("wait 0.6"));
        Assert.Equal(222f, GameObject.Find("PauseWindow").transform.position.y, 2);

        // Unity's == reports a destroyed object as null, so after Restart the old controller reads
        // as null and a new one is in its intro.
        LevelController before = level();
        player.Command("tap PauseButton");
        player.Command("wait 0.6");
        player.Command("tap RestartButton");
        player.Command("wait 0.2");
        Assert.True(before == null);
        Assert.Equal("intro", level().GetCurrentStateName());

        player.Command("tap PauseButton");
        player.Command("wait 0.6");
        // Exit leaves for the level select.
        Assert.Contains("scene: 000_02_LevelSelect", player.Command("tap ExitButton") + player.Command("wait 0.2"));
    }

    // A signed-in player's tutorial won with its subobjective: the boards count the score up, fill
    // the beaker, upload the data and give the hat; Continue goes on to BB's main menu, where a
    // signed-in player sees no info panel.
    [Fact]
    public void TheLevelEndCountsUpFillsTheBeakerAndContinues()
    {
        Player player = playing(TestSupport.PlayGame("bb"));
        // 12 + 9 points and the subobjective set before the win; the 2 s wait gives the timer its
        // 0:02.
        level().AddScore(12, LevelController.ScoreType.UNIT_KILL);
        level().AddScore(9, LevelController.ScoreType.BALLOON);
        level().SubobjectiveComplete = true;
        player.Command("wait 2");
        level().GotoState("victory");
        List<int> shown = new List<int>();
        // Samples the board's score every 0.1 s for up to 9 s, only while the score text exists.
        for (int i = 0; i < 90; i++)
        {
            player.Command("wait 0.1");
            if (GameObject.Find(Board + "ScoreBox/ScoreText") != null)
            {
                shown.Add(int.Parse(mesh(Board + "ScoreBox/ScoreText")));
            }
        }
        Assert.Equal(Localizer.GetText("Complete"), mesh(Board + "CompleteText"));
        Assert.Equal("0:02", mesh(Board + "Timer/TimeText"));
        // 12 units, 9 balloons, 10 for the flower still unwatered at the win and 9 for the time,
        // counted up one after another.
        Assert.Equal(shown.OrderBy(v => v), shown);
        // Values between 0 and 12, and between 21 and 31, show the parts counted in separate steps
        // rather than in one jump.
        Assert.Contains(shown, v => v > 0 && v < 12);
        Assert.Contains(shown, v => v > 21 && v < 31);
        Assert.Equal(40, shown[shown.Count - 1]);
        Assert.True(find<Renderer>(Board + "BeakerAndStars/Star3").enabled);
        // The three stars are also written to the saved level data.
        Assert.Equal(3, data().getLevelData("Tutorial_Flick_Flowers").stars);
        // Signed in, the boards show the uploading label and no login request.
        Assert.NotNull(GameObject.Find(Board + "EmptyBox/ScoreLabelRoot/DataLabel_Uploading(Clone)"));
        Assert.Null(GameObject.Find(Board + "EmptyBox/ScoreLabelRoot/DataLabel_LoginRequest(Clone)"));
        tk2dSprite hat = find<tk2dSprite>(Board + "Hat");
        Assert.Equal(hat.GetSpriteIdByName("LC_hat_success"), hat.spriteId);

        Assert.Contains("scene: 000_01_MainMenu", player.Command(Continue) + player.Command("wait 0.1"));
        Assert.Null(GameObject.Find("MainMenu/SelbelorInfoPanel"));
        Assert.NotNull(GameObject.Find("MainMenu/MainMenuScreen"));
        // Its LocalizeComponent translates the label's key.
        Assert.Equal("Play now", mesh("MainMenu/Replace Me"));
    }

    [Fact]
    public void TheCamerasFollowTheTrackTheBalloonAndTheFinger()
    {
        // Dragging from x 300 to 700 pushes the track camera past alpha 0.5; after release it
        // idles and returns to x 0 within 4 s.
        Player player = playing(TestSupport.PlayGame("bb"));
        Controller_CameraTrack track = Camera.main.GetComponent<Controller_CameraTrack>();
        player.Command("down 300 300");
        player.Command("move 350 300");
        player.Command("move 700 300");
        Assert.True(track.Alpha > 0.5f);
        Assert.True(Camera.main.transform.position.x > 10f);
        player.Command("up 700 300");
        Assert.Contains("Main Camera: idle", player.Command("wait 4"));
        Assert.Equal(0f, Camera.main.transform.position.x, 2);

        // A second scene, BB_Cameras, with a target camera and a grabber balloon.
        player = TestSupport.NewPlayer("bb", "BB_Cameras");
        Transform targetCamera = GameObject.Find("TargetCamera").transform;
        Transform balloon = GameObject.Find("GrabberBalloon").transform;
        // The 7 s wait lets that scene's intro finish before the throw.
        player.Command("wait 7");
        throwBalloon(player, balloon);
        player.Command("wait 1");
        Assert.True(balloon.position.x > -7f);
        // Precision 0 compares the two x values rounded to whole units.
        Assert.Equal(balloon.position.x, targetCamera.position.x, 0);

        Controller_CameraMovement free = Camera.main.GetComponent<Controller_CameraMovement>();
        float x = Camera.main.transform.position.x;
        // A drag from x 800 to 500 puts the free camera in its move state and moves the view more
        // than 3 units right.
        player.Command("down 800 600");
        player.Command("move 700 600");
        player.Command("move 500 600");
        Assert.Equal("move", free.GetCurrentStateName());
        Assert.True(Camera.main.transform.position.x > x + 3f);
        player.Command("up 500 600");
        // Two fingers spread apart zoom in, brought together zoom out, within the camera's sizes.
        Assert.Contains("Main Camera: zoom", player.Command("pinch 512 384 100 600"));
        // Spreading the fingers leaves the size at 5 and pinching them together leaves it at 15;
        // after that the free camera is idle.
        Assert.Equal(5f, Camera.main.orthographicSize, 2);
        player.Command("pinch 512 384 600 50");
        Assert.Equal(15f, Camera.main.orthographicSize, 2);
        Assert.Equal("idle", free.GetCurrentStateName());
    }

    // A balloon thrown while the target camera's intro still runs: the camera follows it, zoomed out.
    [Fact]
    public void TheTargetCameraFollowsABalloonThrownDuringItsIntro()
    {
        Player player = TestSupport.NewPlayer("bb", "BB_Cameras");
        Camera targetCamera = GameObject.Find("TargetCamera").GetComponent<Camera>();
        Transform balloon = GameObject.Find("GrabberBalloon").transform;
        // At 1 s the intro is still running when the balloon is thrown.
        player.Command("wait 1");
        throwBalloon(player, balloon);
        player.Command("wait 2");
        // The size is 12 two seconds after the throw and still 12 six seconds later, with the
        // camera within 1 unit of the balloon.
        Assert.Equal(12f, targetCamera.orthographicSize, 2);
        player.Command("wait 6");
        Assert.Equal(12f, targetCamera.orthographicSize, 2);
        Assert.InRange(targetCamera.transform.position.x - balloon.position.x, -1f, 1f);
    }

    // The grabber's balloon dragged up and to the right, and let go.
    private static void throwBalloon(Player player, Transform balloon)
    {
        // Uses the main camera at call time, so it must be the one that shows the balloon. Screen
        // y grows upward, so +40 and then +100 on both axes drags up and to the right.
        Vector3 p = Camera.main.WorldToScreenPoint(balloon.position);
        player.Command("down " + p.x + " " + p.y);
        player.Command("move " + (p.x + 40) + " " + (p.y + 40));
        player.Command("move " + (p.x + 100) + " " + (p.y + 100));
        player.Command("up " + (p.x + 100) + " " + (p.y + 100));
    }

    // From BB's main menu back to it: its play button, the level select's tutorial unit, the
    // tutorial won and continued. No one is signed in, so the boards ask the player to log in.
    private static void backToTheMainMenu(Player player)
    {
        player.Command("click MainMenu/MainMenuScreen/Panel_MainMenu/Button_Play");
        player.Command("wait 2");
        // The tutorial unit starts its level straight away, with no window in between.
        player.Command("tap Unit_Tutorial_Flick_Flowers");
        player.Command("wait 0.1");
        playing(player);
        level().GotoState("victory");
        // 9 s for the boards to finish before their labels are checked.
        player.Command("wait 9");
        Assert.NotNull(GameObject.Find(Board + "EmptyBox/ScoreLabelRoot/DataLabel_LoginRequest(Clone)"));
        Assert.Contains("scene: 000_01_MainMenu", player.Command(Continue) + player.Command("wait 0.1"));
    }

    // BB's splash behind the gate, the player then signed out (as the front end's Log Out leaves
    // the authenticator).
    [Fact]
    public void TheInfoPanelShowsEveryFewVisitsUntilThePlayerSignsIn()
    {
        Player player = splash();
        // Signs the player out before leaving the splash, so the main menu shows the info panel
        // instead of its screen.
        GameObject.Find("StaticGlobals").GetComponent<UserAuthenticator>().clearUserInfo();
        player.Command("tap 500 400");
        player.Command("wait 1");
        Assert.NotNull(GameObject.Find("MainMenu/SelbelorInfoPanel"));
        Assert.Null(GameObject.Find("MainMenu/MainMenuScreen"));
        // The panel's countdown starts at 2 or 3; the tap closes the panel.
        int delay = data().introPanelDelay;
        Assert.InRange(delay, 2, 3);
        player.Command("tap 500 400");
        // Each round trip lowers the countdown by one and shows no panel. Starting at 2, the trips
        // leave 1 and then 0, and the next trip shows the panel again.
        for (int visit = delay - 1; visit >= 0; visit--)
        {
            backToTheMainMenu(player);
            Assert.Null(GameObject.Find("MainMenu/SelbelorInfoPanel"));
            Assert.Equal(visit, data().introPanelDelay);
        }
        backToTheMainMenu(player);
        Assert.NotNull(GameObject.Find("MainMenu/SelbelorInfoPanel"));
    }
}
