// BB's front scenes and what its levels hold around the play: the splash "000_00_Intro" (Intro);
// "000_01_MainMenu" (TransitionToMenu with its black cover, MenuScript, MenuMusicManager, the
// info panel and the main menu screen) and the "Menu" backdrop it adds; the level select
// "000_02_LevelSelect" and "SandyBeaches" (where MenuScript goes; the same scene): the maps with
// their level units, the level window prefab, and the units LevelSelectController loads at once;
// "000_05_Credits" (the front end's credits screen). AddToLevel puts into a level scene the pause
// window, the level-end boards and, with the track camera, the intro cutscene; "BB_Cameras" is a
// small level of this file's own with the free camera and the prototype balloon thrower with its
// target camera.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class BBMenus
{
    static GameObject Obj(string name, Transform parent = null, float x = 0f, float y = 0f, float z = 0f)
    {
        GameObject go = Kit.Obj(name, parent);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    // Blank art: a renderer and a tk2d sprite.
    static tk2dSprite Sprite(GameObject go)
    {
        go.AddComponent<MeshRenderer>();
        return go.AddComponent<tk2dSprite>();
    }

    static tk2dTextMesh TextMesh(string name, Transform parent, float x = 0f, float y = 0f)
    {
        return Obj(name, parent, x, y).AddComponent<tk2dTextMesh>();
    }

    static tk2dButton Button(string name, Transform parent, float x, float y, float z = 0f, float w = 2f, float h = 1f)
    {
        GameObject go = Obj(name, parent, x, y, z);
        Sprite(go);
        go.AddComponent<BoxCollider>().size = new Vector3(w, h, 1f);
        return go.AddComponent<tk2dButton>();
    }

    static Transform Canvas(string name, Transform parent)
    {
        GameObject go = Kit.UI(name, parent);
        go.AddComponent<Canvas>();
        return go.transform;
    }

    public static void Splash()
    {
        Camera cam = Kit.MainCamera();
        cam.gameObject.AddComponent<CameraFader>();
        cam.gameObject.AddComponent<Intro>().cameraFader = cam.GetComponent<CameraFader>();
        Sprite(Obj("Splash"));
    }

    public static void MainMenu()
    {
        Kit.Obj("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
        Camera cam = Kit.MainCamera();
        cam.gameObject.AddComponent<TransitionToMenu>();
        Sprite(Obj("BlackBG", null, 0f, 0f, -1f));
        Kit.Obj("MenuMusicManager").AddComponent<MenuMusicManager>();

        GameObject menuScriptObj = Kit.Obj("MenuScript");
        menuScriptObj.AddComponent<CameraFader>();
        MenuScript menuScript = menuScriptObj.AddComponent<MenuScript>();

        GameObject menu = Kit.Obj("MainMenu");
        menu.AddComponent<Controller_SelbelorInfoPanel>();
        Transform info = Canvas("SelbelorInfoPanel", menu.transform);
        info.gameObject.AddComponent<Controller_TutorialPanel>();
        Kit.Panel("Panel_Info", info, "Selbelor");
        Transform screen = Canvas("MainMenuScreen", menu.transform);
        Kit.Button("Button_Play", Kit.Panel("Panel_MainMenu", screen), () => menuScript.GotoState(MenuScript.STATE_DEAD), "Play");
        Kit.Obj("Replace Me", menu.transform).AddComponent<tk2dTextMesh>().text = "Play_now";
        Kit.Obj("LocalizeComponent", menu.transform).AddComponent<LocalizeComponent>();
    }

    public static void MenuBackdrop()
    {
        Sprite(Obj("MenuBackdrop", null, 0f, 0f, 1f));
    }

    // Maps 30 units apart; the camera looks at a map from 100 units in front of it.
    public static void LevelSelect()
    {
        Camera cam = Kit.MainCamera();
        cam.orthographicSize = 10f;
        cam.transform.position = new Vector3(0f, 0f, -100f);

        GameObject select = Kit.Obj("LevelSelect");
        select.AddComponent<InputListener>();
        select.AddComponent<LevelSelectMapManager>().levelSelectWindowTemplate = LevelSelectWindowPrefab();
        select.AddComponent<Controller_LevelSelect>();
        // The maps' units in the order of play; each level's nextLevel is the unit after it.
        string[][] maps =
        {
            new[] { "BB_Flowers_01", "BB_LeakyBucket_01", "BB_Defense_01" },
            new[] { "BB_FirePrince_01", "BB_Defense_02", "BB_Grabber_01", "BB_Slingshot_01" },
        };
        for (int m = 0; m < maps.Length; m++)
        {
            GameObject map = Obj("Map_" + (m + 1), select.transform, 30f * m);
            map.AddComponent<LevelSelectMap>();
            Sprite(map);
            // The map's background takes the swipes.
            map.AddComponent<BoxCollider>().size = new Vector3(26f, 20f, 1f);
            for (int i = 0; i < maps[m].Length; i++)
            {
                LevelUnit(maps[m][i], map.transform, 6f * i - 3f * (maps[m].Length - 1), 0f);
            }
        }

        GameObject holder = Kit.Obj("LevelUnitHolder");
        LevelUnit("Tutorial_Flick_Flowers", holder.transform, -10f, -7f);
        Kit.Obj("LevelSelectController").AddComponent<LevelSelectController>();
    }

    static void LevelUnit(string levelName, Transform parent, float x, float y)
    {
        tk2dButton unit = Button("Unit_" + levelName, parent, x, y, -1f, 2f, 2f);
        unit.gameObject.AddComponent<Controller_LevelUnit>().levelName = levelName;
    }

    static LevelSelectWindow LevelSelectWindowPrefab()
    {
        return EngineHost.BuildAsset(() =>
        {
            GameObject go = Kit.Obj("LevelSelectWindow");
            Sprite(go);
            Transform t = go.transform;
            Button("PlayButton", t, 3f, -4f, -1f);
            Button("CancelButton", t, -3f, -4f, -1f);
            TextMesh("Title", t, 0f, 4f);
            TextMesh("ScoreText", t, 2f, 2f);
            TextMesh("BestTimeText", t, 2f, 1f);
            TextMesh("BalloonText", t, 2f, 0f);
            TextMesh("WaterText", t, 2f, -1f);
            TextMesh("BurstText", t, 2f, -2f);
            for (int i = 1; i <= 3; i++)
            {
                Sprite(Obj("Star" + i, t, -4f + i, 3f));
            }
            GameObject icon = Obj("SubObjectiveIcon", t, -3f, 0f);
            Sprite(icon);
            TextMesh("SubObjectiveText", icon.transform, 1f, 0f);
            return go.AddComponent<LevelSelectWindow>();
        });
    }

    // A level frame whose main camera is the free camera, with the prototype thrower: a balloon
    // moved by touch (Controller_Grabber) in its layer, and the camera that follows it.
    public static void Cameras()
    {
        Frame();
        Camera main = Camera.main;
        main.gameObject.AddComponent<InputListener>();
        Controller_CameraMovement free = main.gameObject.AddComponent<Controller_CameraMovement>();
        free.cameraBound_LowerLeft = new Vector2(-40f, -20f);
        free.cameraBound_UpperRight = new Vector2(40f, 20f);
        free.minCameraSize = 5f;
        free.maxCameraSize = 15f;

        GameObject targetCamera = Obj("TargetCamera", null, 0f, 0f, -20f);
        targetCamera.AddComponent<Camera>().orthographicSize = 10f;
        Controller_CameraTarget target = targetCamera.AddComponent<Controller_CameraTarget>();
        target.cameraBound_LowerLeft = new Vector2(-100f, -100f);
        target.cameraBound_UpperRight = new Vector2(100f, 100f);
        target.minCameraSize = 5f;
        target.maxCameraSize = 12f;

        GameObject layer = Kit.Obj("GrabberLayer");
        layer.AddComponent<BBLayer>();
        GameObject go = Obj("GrabberBalloon", layer.transform, -8f, -4f);
        go.AddComponent<Rigidbody>().isKinematic = true;
        go.AddComponent<SphereCollider>().radius = 1f;
        go.AddComponent<Projectile>();
        AnimController_Balloon anim = go.AddComponent<AnimController_Balloon>();
        anim.fxSpriteTemplate = EngineHost.BuildAsset(() =>
        {
            GameObject fx = Kit.Obj("BalloonFX");
            fx.AddComponent<MeshRenderer>();
            return fx.AddComponent<tk2dAnimatedSprite>();
        });
        anim.animationData = new List<AnimController_Balloon.AnimationData>
        {
            new AnimController_Balloon.AnimationData { name = "small", stageName = "small" }
        };
        Balloon balloon = go.AddComponent<Balloon>();
        balloon.balloonStageData = new List<Balloon.StageData> { new Balloon.StageData { name = "small", volumeMaximum = -1f, resilience = 1f } };
        GameObject sprite = Kit.Obj("Sprite", Kit.Obj("SpriteRoot", go.transform).transform);
        sprite.AddComponent<tk2dAnimatedSprite>();
        sprite.AddComponent<SphereCollider>().radius = 1f;
        SphereCollider trigger = Kit.Obj("Balloon_Trigger", go.transform).AddComponent<SphereCollider>();
        trigger.radius = 1.1f;
        trigger.isTrigger = true;
        Controller_Grabber grabber = go.AddComponent<Controller_Grabber>();
        grabber.targetCamera = target;
        grabber.layer = layer.GetComponent<BBLayer>();
    }

    // The frame a level's controller needs (globals, cameras, HUD with its progress bar and pause
    // button, text overlay), a flowers controller without flowers (its countdown ends in a defeat)
    // and a subobjective.
    static void Frame()
    {
        Kit.StaticGlobals();
        Kit.Obj("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
        Camera cam = Kit.MainCamera();
        cam.orthographicSize = 10f;
        cam.transform.position = new Vector3(0f, 0f, -20f);

        GameObject gui = Kit.Obj("GUICamera");
        gui.AddComponent<Camera>().orthographicSize = 10f;
        GameObject hud = Kit.Obj("HUD", gui.transform);
        Kit.Obj("ProgressBar", hud.transform).AddComponent<ProgressBar>();
        Button("PauseButton", hud.transform, 12f, 9f, 10f, 1f, 1f);
        Kit.Obj("LevelCompleteRollout", gui.transform).SetActive(false);
        TextMesh("GlobalTextOverlay", gui.transform);
        Kit.Text("GlobalTextOverlay_UI", Kit.Canvas(), "");
        Kit.Obj("100_GameplayLayer");

        Subobjective subobjective = Kit.Obj("Subobjective").AddComponent<Subobjective>();
        subobjective.title = "Bonus";
        subobjective.description = "Burst no balloon";
        subobjective.scoreAwarded = 10;

        GameObject lcObj = Kit.Obj("LevelController");
        LevelController_Flowers lc = lcObj.AddComponent<LevelController_Flowers>();
        lcObj.AddComponent<LocationLogTracker>();
        lc.levelID = 90;
        lc.visibleName = "Level End";
        lc.progressBarObjectName = "GUICamera/HUD/ProgressBar";
        lc.globalTextOverlayObjectName = "GlobalTextOverlay";
        lc.countdownTime = 60f;
        lc.star1Score = 10;
        lc.star2Score = 20;
        lc.star3Score = 30;
        lc.nextLevel = string.Empty;
        lc.outroDelay = 1f;
    }

    // What a BB level holds besides its play. The intro cutscene runs the track camera, so only a
    // level with one gets it; the tutorial level also gets a tutorial panel in its intro and the
    // finger hint over its pump.
    public static void AddToLevel(bool trackCamera = true)
    {
        Add(Application.loadedLevelName.StartsWith("Tutorial"), trackCamera);
    }

    static void Add(bool tutorial, bool trackCamera = true)
    {
        LevelController lc = GameObject.Find("LevelController").GetComponent<LevelController>();
        Transform gui = GameObject.Find("GUICamera").transform;

        lc.levelCompletePrefab = LevelCompletePrefab();
        lc.ScoreLabelUnits = ScoreLabelPrefab("Units");
        lc.ScoreLabelBldg = ScoreLabelPrefab("Buildings");
        lc.ScoreLabelContraption = ScoreLabelPrefab("Contraption");
        lc.ScoreLabelBalloon = ScoreLabelPrefab("Balloons");
        lc.ScoreLabelBonus = ScoreLabelPrefab("Bonus");
        lc.ScoreLabelTime = ScoreLabelPrefab("Time");
        Transform rollout = Kit.Panel("Panel_LevelComplete", Canvas("Canvas", gui.Find("LevelCompleteRollout")), null, false);
        Kit.Button("Button_Continue", rollout, lc.Continue, "Continue");

        // Under the GUI camera, which stands at the origin: the window's own tweens set its world
        // position.
        GameObject pause = Obj("PauseWindow", gui, -1f, 222f);
        Sprite(pause);
        Button("RestartButton", pause.transform, -4f, 0f);
        Button("ExitButton", pause.transform, 0f, 0f);
        Button("ContinueButton", pause.transform, 4f, 0f);
        lc.pauseWindow = pause.AddComponent<PauseWindow>();

        if (trackCamera)
        {
            TrackCamera();
            IntroDirector(lc, gui, tutorial);
        }

        GameObject pump = GameObject.Find("StagedPump");
        if (tutorial && pump != null)
        {
            TutorialFingerOverlay_Timer finger = Kit.Obj("TutorialFingerOverlay").AddComponent<TutorialFingerOverlay_Timer>();
            finger.gates = pump;
            finger.startAt = pump.transform;
        }
    }

    // The main camera runs along "CameraTrack": from where it stands to three points to the right;
    // the first keeps the camera's size (a target left at -1), the last is wider.
    static void TrackCamera()
    {
        Camera cam = Camera.main;
        if (cam.GetComponent<Controller_CameraTrack>() != null)
        {
            return;
        }
        Vector3 p = cam.transform.position;
        GameObject track = Obj("CameraTrack");
        Obj("Point_1", track.transform, p.x + 8f, p.y, p.z).AddComponent<Camera_Target>();
        Obj("Point_2", track.transform, p.x + 16f, p.y, p.z);
        Obj("Point_3", track.transform, p.x + 24f, p.y + 2f, p.z).AddComponent<Camera_Target>().orthographicSize = cam.orthographicSize * 1.2f;
        cam.gameObject.AddComponent<InputListener>();
        // Sized for this screen, so the track keeps the camera's own size.
        cam.gameObject.AddComponent<Controller_CameraTrack>().targetAspect = (float)Screen.width / Screen.height;
    }

    // The intro: the camera runs down the track and back while the professor walks in, waves and
    // the overlay says "Ready?"; the subobjective shows; the tutorial panel (tutorial level)
    // waits for a tap; then the game starts.
    static void IntroDirector(LevelController lc, Transform gui, bool tutorial)
    {
        Transform director = Kit.Obj(lc.introSceneDirectorName).transform;
        director.gameObject.AddComponent<SceneDirector>();

        GameObject professor = Obj("Professor_Puppet", null, -20f, -5f, -2f);
        professor.AddComponent<MeshRenderer>();
        professor.AddComponent<tk2dAnimatedSprite>();
        AnimController_Puppet puppet = professor.AddComponent<AnimController_Puppet>();
        GameObject mark = Obj("Professor_Mark", null, -9f, -5f, -2f);

        CameraEvent toEnd = Kit.Obj("1_CameraToEnd", director).AddComponent<CameraEvent>();
        toEnd.targetAlpha = 1f;
        toEnd.duration = 1f;

        TranslationEvent walk = Kit.Obj("2_ProfessorWalksIn", director).AddComponent<TranslationEvent>();
        walk.triggerTime = 0.1f;
        walk.toMove = professor;
        walk.toMoveTo = mark.transform;
        walk.duration = 1f;
        walk.transitionAnimation = "walk";

        PuppetAnimationEvent wave = Kit.Obj("3_ProfessorWaves", director).AddComponent<PuppetAnimationEvent>();
        wave.triggerTime = 1.2f;
        wave.Puppet = puppet;
        wave.animsToPlay = new List<string> { "wave", "talk" };

        DisplayTextEvent ready = Kit.Obj("4_Ready", director).AddComponent<DisplayTextEvent>();
        ready.triggerTime = 1.2f;
        ready.message = lc.introString;
        ready.duration = 1f;

        CameraEvent back = Kit.Obj("5_CameraBack", director).AddComponent<CameraEvent>();
        back.triggerTime = 1.3f;
        back.targetAlpha = 0f;
        back.duration = 1f;

        GameObject subText = Obj("SubobjectiveText", gui, 0f, 5f);
        subText.AddComponent<SignalEventListener_SubobjectiveText>();
        TextMesh("Title", subText.transform);
        TextMesh("Description", subText.transform, 0f, -1f);
        Sprite(Obj("Hat", subText.transform, -3f, 0f));
        GenericSignalEvent signal = Kit.Obj("6_Subobjective", director).AddComponent<GenericSignalEvent>();
        signal.triggerTime = 2.4f;
        signal.duration = 1f;
        signal.pauseTimelineWhileActive = true;

        if (tutorial)
        {
            Transform panel = Canvas("TutorialPanel", gui);
            Kit.Panel("Panel_Tutorial", panel, "Hold the pump to fill a balloon, then flick it");
            TutorialEvent tutorialEvent = Kit.Obj("7_Tutorial", director).AddComponent<TutorialEvent>();
            tutorialEvent.triggerTime = 2.5f;
            tutorialEvent.pauseTimelineWhileActive = true;
            tutorialEvent.tutorialPanel = panel.gameObject.AddComponent<Controller_TutorialPanel>();
            panel.gameObject.SetActive(false);
        }

        Kit.Obj("8_GameStart", director).AddComponent<GameStartEvent>().triggerTime = 2.6f;
    }

    static GameObject ScoreLabelPrefab(string name)
    {
        return EngineHost.BuildAsset(() =>
        {
            GameObject go = Kit.Obj("ScoreLabel_" + name);
            go.AddComponent<tk2dTextMesh>();
            go.AddComponent<ScoreLabel>();
            return go;
        });
    }

    static GameObject DataLabelPrefab(string name, string text)
    {
        return EngineHost.BuildAsset(() =>
        {
            GameObject go = Kit.Obj(name);
            go.AddComponent<tk2dTextMesh>().text = text;
            return go;
        });
    }

    // The end-of-level boards: the result board with its beaker and stars, timer, hat and score,
    // the stats board, and the professor.
    static Controller_LevelComplete LevelCompletePrefab()
    {
        return EngineHost.BuildAsset(() =>
        {
            GameObject go = Kit.Obj("LevelComplete");
            Transform boards = Kit.Obj("Chalkboards", go.transform).transform;

            Transform end = Kit.Obj("LevelEndChalkboard", boards).transform;
            Transform beaker = Kit.Obj("BeakerAndStars", end).transform;
            Obj("Fill", beaker).AddComponent<MeshFilter>();
            Sprite(Obj("BeakerFillCap", beaker, 0f, -3.236176f));
            float[] starY = { -2.734179f, -0.3154545f, 2.057632f };
            for (int i = 1; i <= 3; i++)
            {
                Sprite(Obj("Star" + i, beaker, 1f, starY[i - 1])).GetComponent<Renderer>().enabled = false;
            }
            Transform canvas = Canvas("Canvas", end);
            Kit.Text("Title_Text", canvas, "");
            Kit.Text("Status_Text", canvas, "");
            Kit.Obj("ScoreLabelRoot", Kit.Obj("EmptyBox", end).transform);
            TextMesh("LevelName", end);
            TextMesh("CompleteText", end);
            GameObject timer = Kit.Obj("Timer", end);
            Sprite(timer);
            TextMesh("BestTimeText", timer.transform);
            TextMesh("TimeText", timer.transform);
            Sprite(Kit.Obj("Hat", end));
            TextMesh("ScoreText", Kit.Obj("ScoreBox", end).transform);

            Transform stats = Kit.Obj("LevelStatsChalkboard", boards).transform;
            TextMesh("BurstText", Kit.Obj("Bursts", stats).transform);
            TextMesh("DropletsText", Kit.Obj("Droplets", stats).transform);
            TextMesh("ThrownText", Kit.Obj("Thrown", stats).transform);
            Transform types = Kit.Obj("BalloonTypes", stats).transform;
            for (int i = 1; i <= 5; i++)
            {
                TextMesh("Stage" + i + "Text", types);
            }

            GameObject professor = Kit.Obj("Professor", go.transform);
            professor.AddComponent<MeshRenderer>();
            professor.AddComponent<tk2dAnimatedSprite>().clips.AddRange(new[]
            {
                new tk2dSpriteAnimationClip("cheer", 1f, true), new tk2dSpriteAnimationClip("sad", 1f, true)
            });

            Controller_LevelComplete c = go.AddComponent<Controller_LevelComplete>();
            c.DataLabel_UploadRequest = DataLabelPrefab("DataLabel_UploadRequest", "Upload your data");
            c.DataLabel_Uploading = DataLabelPrefab("DataLabel_Uploading", "Uploading");
            c.DataLabel_WifiRequired = DataLabelPrefab("DataLabel_WifiRequired", "Wi-Fi required");
            c.DataLabel_LoginRequest = DataLabelPrefab("DataLabel_LoginRequest", "Log in to keep your data");
            c.CompleteLabelColor = Color.green;
            c.FailLabelColor = Color.red;
            return c;
        });
    }
}
