// MM's level scenes (every name LevelController_MM can load): a 3x3 grid of path tiles with
// StartPoint on tile 0_0 and EndPoint on tile 2_2, the scene's GameController_MM, LevelInfo,
// ShuffleBlockedController, camera, particles and the Canvas panels the controller looks up. The
// scene name picks the kind of the two middle path tiles 1_0 and 2_1: plain, linked (one group),
// memory (a pair, with another pair on two spare tiles), timed (timed blockers, and a hidden
// cover on 2_0) or SetShift (a frozen tile that opens the Jensen minigame).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using D = Tile.Direction;

/// <summary>
/// Build reads the loaded scene's name once, and every choice below rests on substring tests of
/// that name. It first makes the shared globals and the sound manager, then the level info, the
/// shape shuffler, and the grid with its nine tiles kept in a dictionary by "x_y" key. After that
/// come the controller with its two end points and the Canvas panels. Blockers are attached last,
/// because they hang under tiles the dictionary already holds and the frozen one needs the Canvas
/// for its minigame. The kind tests form an else-if chain, so a name gets at most one kind, while
/// the "Level_Intro" and "Trick" tests stand apart and can add to any kind.
/// </summary>
public static class MMLevels
{
    // Tile shapes, unturned: straight, elbow, tee, end.
    static readonly D[] S = { D.North, D.South };
    static readonly D[] L = { D.North, D.East };
    static readonly D[] T = { D.North, D.East, D.South };
    static readonly D[] E = { D.North };

    // x, y, shape, first turns (clockwise quarter turns).
    static readonly object[][] Tiles =
    {
        new object[] { 0, 0, E, 0 }, new object[] { 1, 0, S, 0 }, new object[] { 2, 0, L, 0 },
        new object[] { 0, 1, T, 0 }, new object[] { 1, 1, L, 2 }, new object[] { 2, 1, S, 3 },
        new object[] { 0, 2, S, 1 }, new object[] { 1, 2, L, 1 }, new object[] { 2, 2, E, 0 },
    };

    // The path's turns, in Grid.Solution's form.
    const string Solution = "|0_0:1|1_0:1|2_0:3|2_1:0|2_2:2";

    public static void Build()
    {
        // Application.loadedLevelName is the name of the scene Unity has loaded, so this one
        // method builds every level that SceneBuilders routes here.
        string name = Application.loadedLevelName;
        Kit.StaticGlobals();
        // GameObject.Find sees only active objects by name, and a new sound manager is created
        // only when none is found, so a scene entered with one already present does not get a
        // second.
        if (GameObject.Find("SoundManager_MM") == null)
        {
            GameObject.Find("StaticGlobals").GetComponent<SoundSingletonInitializer>().CreateSoundManager("mm");
        }
        Kit.Obj("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
        Camera cam = Kit.MainCamera();
        Kit.Obj("Background", cam.transform).AddComponent<SpriteRenderer>().gameObject.AddComponent<FitSpriteToScreen>();
        Kit.Obj("SceneParticles").AddComponent<SpriteRenderer>().gameObject.AddComponent<SceneParticles>();

        LevelInfo info = Kit.Obj("LevelInfo").AddComponent<LevelInfo>();
        // levelID is the name's position in the "mm" scene list; Array.IndexOf gives -1 when the
        // name is not in that list, and levelID keeps that -1 as it is.
        info.levelID = System.Array.IndexOf(Builds.Scenes("mm").ToArray(), name);
        info.levelName = name;

        ShuffleBlockedController shapes = Kit.Obj("ShuffleBlockedController").AddComponent<ShuffleBlockedController>();
        // Both Trick names, Level_SetShift_Trick_Square_A and Level_SetShift_Trick_Block_A, also
        // contain "SetShift", so they get this extra blank shape with a 0.3 share and also the
        // frozen tile further down.
        if (name.Contains("Trick"))
        {
            shapes.Shapes.Add(new Sprite());
            shapes.Share = 0.3f;
        }

        Grid grid = Kit.Obj("Grid").AddComponent<Grid>();
        grid.TileSpacing = new Vector2(1f, 1f);
        grid.Solution = Solution;
        // Keys are "x_y", built the same way as the tile object names, so the blocker code below
        // can reach a tile by its coordinates; for example, the entry {2, 0, L, 0} is stored as
        // "2_0".
        Dictionary<string, Tile> tiles = new Dictionary<string, Tile>();
        foreach (object[] t in Tiles)
        {
            string key = t[0] + "_" + t[1];
            // The table holds boxed values, so each cast must match the stored type; an entry of
            // any other type throws InvalidCastException here.
            tiles[key] = tile(grid.transform, (int)t[0], (int)t[1], (D[])t[2], (int)t[3]);
        }

        GameController_MM controller = Kit.Obj("GameController").AddComponent<GameController_MM>();
        controller.TileGrid = grid;
        // The end points get world positions equal to tile coordinates, while the tiles sit at
        // local positions under the Grid; the two line up only while the Grid is at the origin,
        // unrotated and unscaled.
        controller.StartPoint = point("StartPoint", 0, 0);
        controller.EndPoint = point("EndPoint", 2, 2);

        Transform canvas = Kit.Canvas();
        // StartsWith matches the four Level_Intro names but not Level_Timed_Intro, and
        // Level_Intro_BasicMemory gets both this panel and the memory blockers.
        if (name.StartsWith("Level_Intro"))
        {
            Transform tutorial = Kit.Panel("Tutorial_Panel", canvas);
            Kit.Text("Tutorial_Text_Path", tutorial, "");
            Kit.Text("Tutorial_Text_Rotate", tutorial, "");
            tutorial.gameObject.AddComponent<Tutorial_Panel>();
        }
        skipPanels(canvas, controller);
        bonusPanel(canvas);

        // The first match wins in this chain; names that match none, such as Level_SoClose_A or
        // Level_Simple_UFO_B, keep all tiles plain.
        if (name.Contains("Linked"))
        {
            linked(tiles["1_0"]);
            linked(tiles["2_1"]);
        }
        else if (name.Contains("Memory"))
        {
            // Symbol 0 goes on the two middle path tiles and symbol 1 on 0_2 and 1_2, which are
            // not in Solution, so the second pair never lies on the path.
            memory(tiles["1_0"], 0);
            memory(tiles["2_1"], 0);
            memory(tiles["0_2"], 1);
            memory(tiles["1_2"], 1);
        }
        else if (name.Contains("Timed"))
        {
            timed(tiles["1_0"]);
            timed(tiles["2_1"]);
            // The hidden cover sits on 2_0, the corner the path turns through between the two
            // timed tiles.
            Kit.Obj("HiddenBlocker", tiles["2_0"].transform).AddComponent<SpriteRenderer>().gameObject.AddComponent<HiddenBlocker>();
        }
        else if (name.Contains("SetShift"))
        {
            // Only 2_1 gets the frozen blocker; its minigame overlay is built now under the
            // Canvas, handed to the blocker, and left inactive.
            blocker("FrozenBlocker", tiles["2_1"]).AddComponent<FrozenBlocker>().Minigame = jensen(canvas);
        }
    }

    static Tile tile(Transform grid, int x, int y, D[] shape, int turns)
    {
        GameObject go = Kit.Obj("Tile_" + x + "_" + y, grid);
        go.transform.localPosition = new Vector3(x, y, 0f);
        // Negative z angles turn clockwise as the camera sees them, so turns counts clockwise
        // quarter turns: 1 gives -90 degrees and 3 gives -270.
        go.transform.localRotation = Quaternion.Euler(0f, 0f, -90f * turns);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<BoxCollider2D>();
        Tile tile = go.AddComponent<Tile>();
        // Entrances gets a new list copied from the shared shape array, so it holds the unturned
        // sides; the turn lives only in the transform's rotation.
        tile.Entrances = new List<D>(shape);
        tile.BaseColor = Color.white;
        tile.HighlightColor = Color.yellow;
        return tile;
    }

    static Transform point(string name, int x, int y)
    {
        GameObject go = Kit.Obj(name);
        go.transform.position = new Vector3(x, y, 0f);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<BotFX>();
        return go.transform;
    }

    // A blocker's object on a tile: its own collider over the tile and a blank cover sprite.
    static GameObject blocker(string name, Tile tile)
    {
        GameObject go = Kit.Obj(name, tile.transform);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<BoxCollider2D>();
        return go;
    }

    static void linked(Tile tile)
    {
        // Every linked tile gets Group 1, so both linked tiles of a level belong to one group.
        Kit.Obj("LinkedTile", tile.transform).AddComponent<LinkedTile>().Group = 1;
    }

    static void memory(Tile tile, int symbol)
    {
        MemoryBlocker memory = blocker("MemoryBlocker", tile).AddComponent<MemoryBlocker>();
        // Build gives the same index to two tiles, so index 0 and index 1 each mark one pair.
        memory.SymbolIndex = symbol;
        memory.Symbol = Kit.Obj("Symbol", memory.transform).AddComponent<SpriteRenderer>();
    }

    static void timed(Tile tile)
    {
        TimedBlocker timed = blocker("TimedBlocker", tile).AddComponent<TimedBlocker>();
        // The blocked and timer sprites are bare child transforms with no renderer of their own.
        timed.BlockedSprite = Kit.Obj("BlockedSprite", timed.transform).transform;
        timed.TimerSprite = Kit.Obj("TimerSprite", timed.transform).transform;
    }

    static void skipPanels(Transform canvas, GameController_MM controller)
    {
        GameObject timerButton = Kit.UI("SkipTimerButton", canvas);
        timerButton.AddComponent<Image>();
        SkipTimerButton skipTimer = timerButton.AddComponent<SkipTimerButton>();
        skipTimer.button = timerButton.AddComponent<Button>();
        skipTimer.text = Kit.Text("Text", timerButton.transform, "");
        // The button's own click is wired to SkipTimerButton.OnClick here, because Kit.UI makes a
        // plain object with no action.
        skipTimer.button.onClick.AddListener(skipTimer.OnClick);

        Transform panel = Kit.Panel("SkipPopupPanel", canvas);
        Transform popup = Kit.Panel("SkipPopup", panel);
        Kit.Text("Text_Instructions", popup, "");
        Kit.Text("Text_Skip", popup, "");
        // Skip ends the level through DoLevelOutro and, by the extra listener, also hides the
        // popup panel; Stay only hides it.
        Button skip = Kit.Button("SkipButton", popup, controller.DoLevelOutro, "");
        skip.onClick.AddListener(() => panel.gameObject.SetActive(false));
        Kit.Button("StayButton", popup, () => panel.gameObject.SetActive(false), "");
        GameObject toggle = Kit.UI("Toggle", popup);
        toggle.AddComponent<Toggle>().isOn = false;
        Kit.Text("Label", Kit.UI("Background", toggle.transform).transform, "");
        // The popup panel is hidden only once everything under it has been built.
        panel.gameObject.SetActive(false);
    }

    static void bonusPanel(Transform canvas)
    {
        BonusPanel bonus = Kit.UI("BonusPanel", canvas).AddComponent<BonusPanel>();
        string[] texts = { "Solved", "Solved quickly", "Solved very quickly" };
        for (int i = 0; i < texts.Length; i++)
        {
            // Children Bonus_0 to Bonus_2 are added in the order of texts, so Bonuses[0] is
            // "Solved" and Bonuses[2] is "Solved very quickly"; each one starts hidden.
            GameObject shown = Kit.Panel("Bonus_" + i, bonus.transform, texts[i]).gameObject;
            shown.SetActive(false);
            bonus.Bonuses.Add(shown);
        }
    }

    // The Jensen minigame overlay, hidden until a frozen tile opens it.
    static JensenMinigame jensen(Transform canvas)
    {
        GameObject go = Kit.UI("JensenMinigame", canvas);
        go.AddComponent<Image>();
        JensenMinigame game = go.AddComponent<JensenMinigame>();
        game.FadeImage = Kit.UI("FadeImage", go.transform).AddComponent<Image>();
        game.JensenInstructions = Kit.Text("JensenInstructions", go.transform, "Hold the button");

        GameObject home = Kit.UI("HomeButton", go.transform);
        home.AddComponent<Image>();
        game.HomeButton = home.AddComponent<JensenButtonHome>();
        game.HomeButton.PressedIndicator = Kit.UI("PressedIndicator", home.transform).AddComponent<Image>();

        game.Buttons = new List<JensenButton>();
        for (int i = 0; i < 5; i++)
        {
            // Kit.Button gets no action here; the click is wired to the JensenButton's OnClick two
            // lines down.
            Button button = Kit.Button("Answer_" + i, go.transform, null);
            JensenButton answer = button.gameObject.AddComponent<JensenButton>();
            answer.ButtonLabel = Kit.Text("Label", button.transform, "");
            answer.ButtonImage = Kit.UI("Symbol", button.transform).AddComponent<Image>();
            button.onClick.AddListener(answer.OnClick);
            game.Buttons.Add(answer);
        }

        game.InstructionBubbleBackground = Kit.UI("InstructionBubbleBackground", go.transform).AddComponent<Image>();
        game.InstructionBubble = Kit.UI("InstructionBubble", go.transform).AddComponent<Image>();
        game.InstructionPrefix = Kit.Text("InstructionPrefix", game.InstructionBubble.transform, "Tap the");
        game.InstructionPrompt = Kit.Text("InstructionPrompt", game.InstructionBubble.transform, "");
        game.CorrectText = Kit.Text("CorrectText", go.transform, "");
        Kit.UI("AnswerTimer", go.transform).AddComponent<JensenAnswerTimer>();

        // Choices matches the five answer buttons made above.
        game.Choices = 5;
        // The rect starts at (-200, -150) and is 400 wide and 100 high, so it spans x from -200 to
        // 200 and y from -150 to -50.
        game.ButtonBounds = new Rect(-200f, -150f, 400f, 100f);
        game.ButtonTimeMin = 1f;
        game.ButtonTimeMax = 2f;
        game.AnswerTime = 3f;
        // The overlay is deactivated last, so all its children are already in place and are hidden
        // along with it.
        go.SetActive(false);
        return game;
    }
}
