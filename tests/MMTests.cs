/*
 * Plays the MM tile-turning game through the front end and checks its rules: turning tiles into a
 * path from the start point to the end point, moving between levels and ending the run, the skip
 * popup and hints, and frozen tiles freed by memory pairs, timers or the Jensen minigame. It also
 * checks linked tiles and the log messages sent for taps and level events. startMM sets GameInfo's
 * level list and calls Reinitialize, and next steps through that list. solution and solve read the
 * grid's solution string and tap each tile into place. messages flattens every batch the host
 * stored for the active session into one list.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MMTests
{
    /// <summary>
    /// Path prefix of the minigame's objects under the canvas, joined to child names in
    /// GameObject.Find.
    /// </summary>
    private const string Jensen = "Canvas/JensenMinigame/";

    // Levels of LevelController_MM's table, by their index in the level list that GameInfo holds.
    private const int AllElbows = 9, SetShift = 5, BasicMemory = 10, TimedIntro = 39, TimedNine = 41, LinkedHowTo = 16;

    // MM from the front end (signed in, or the trial's unregistered run), in its first level; the
    // game's level list is then GameInfo's: the first level and the given ones.
    private static Player startMM(bool signIn, params int[] later)
    {
        // Level 0 leads the list because the game is already in its first level when this runs.
        // The given indices follow in order.
        Player player = TestSupport.PlayGame("mm", signIn);
        List<int> list = new List<int> { 0 };
        list.AddRange(later);
        GameObject.Find("StaticGlobals").GetComponent<GameInfo>().LevelList = list;
        LevelController_MM.Reinitialize();
        return player;
    }

    // Goes on to the list's next level as a level's end does, and waits for its tiles to come in.
    private static void next(Player player)
    {
        LevelController_MM.GoToNextLevel(Application.loadedLevelName);
        player.Command("wait 1.5");
    }

    private static Tile tile(string key)
    {
        // Tile objects are named Tile_ plus a cell key x_y, as the name split in
        // TilesOnAFractionalSpacingKeepTheirCells shows.
        return GameObject.Find("Tile_" + key).GetComponent<Tile>();
    }

    // The solution's turn for a tile, for the grid as mirrored (Grid.Solution is unmirrored).
    private static Dictionary<string, int> solution()
    {
        Grid grid = GameController_MM.Instance.TileGrid;
        Dictionary<string, int> turns = new Dictionary<string, int>();
        // The solution string's first character is dropped; the rest is steps split by '|', each
        // key:turns. For example, step 1_1:2 maps to tile 1_1's turn for solution turn 2 under the
        // grid's current mirroring.
        foreach (string step in grid.Solution.Substring(1).Split('|'))
        {
            string[] parts = step.Split(':');
            // A later step with the same key overwrites the earlier one.
            turns[parts[0]] = tile(parts[0]).GetFlippedRotation(int.Parse(parts[1]), grid.HorizontalFlip, grid.VerticalFlip);
        }
        return turns;
    }

    // Taps each tile of the solution until it has the solution's turn; returns the taps.
    private static int solve(Player player)
    {
        int taps = 0;
        foreach (KeyValuePair<string, int> step in solution())
        {
            // One tap turns a tile one quarter, so each tile needs at most three taps. The loop
            // also stops once Victory is set. The cap of 40 counts taps across all tiles, so a
            // tile that never reaches its turn can't loop forever.
            while (tile(step.Key).Rotations != step.Value && !GameController_MM.Instance.Victory && taps < 40)
            {
                player.Command("tap Tile_" + step.Key);
                taps++;
            }
        }
        return taps;
    }

    private static List<Hashtable> messages()
    {
        Logger logger = GameObject.Find("StaticGlobals").GetComponent<Logger>();
        List<Hashtable> all = new List<Hashtable>();
        // Batches are taken in the order the host returns them, and messages keep their order
        // within each batch. Index 0 of the result is therefore the first entry of the first
        // batch.
        foreach (ArrayList batch in (ArrayList)TestSupport.Get("/log.service.example/sessions/" + logger.ActiveSession.SessionId + "/batches"))
        {
            foreach (Hashtable message in batch)
            {
                all.Add(message);
            }
        }
        return all;
    }

    [Fact]
    public void APathWinsTheLevelAndTheLastLevelEndsTheRun()
    {
        Player player = startMM(true, AllElbows);
        // A fresh MM run starts in Level_Intro_HowTo, the level at index 0.
        Assert.Equal("Level_Intro_HowTo", Application.loadedLevelName);
        player.Command("wait 1.5");
        int turns = tile("1_1").Rotations;
        player.Command("tap Tile_1_1");
        // Each tap adds one quarter turn, wrapping from 3 back to 0.
        Assert.Equal((turns + 1) % 4, tile("1_1").Rotations);
        Assert.False(GameController_MM.Instance.Victory);

        solve(player);
        // A win sets Victory and locks the grid. The bonus panel with Bonus_2 shows 2 s later, and
        // 2.5 s after that the next listed level, AllElbows, is loaded.
        Assert.True(GameController_MM.Instance.Victory);
        Assert.True(GameController_MM.Instance.Locked);
        player.Command("wait 2");
        Assert.NotNull(GameObject.Find("Canvas/BonusPanel/Bonus_2"));
        player.Command("wait 2.5");
        Assert.Equal("Level_Intro_AllElbows", Application.loadedLevelName);

        player.Command("wait 1.5");
        solve(player);
        // Winning the list's last level ends the run. The save is logged with MM status True and
        // the rotate scene loads with the front end as the next scene. The completion flag is set
        // and written to the save file, and the level count drops to 0.
        Assert.Contains("game saved. MM status: True", player.Command("wait 4.5"));
        GameInfo gameInfo = GameObject.Find("StaticGlobals").GetComponent<GameInfo>();
        Assert.Equal("RotateToVertical", Application.loadedLevelName);
        Assert.Equal("Common_FrontEnd", gameInfo.TransitionToScene);
        Assert.True(gameInfo.CompletedGameMM);
        Assert.Equal(0, gameInfo.LevelCount);
        Assert.Contains("<completedGameMM>true</completedGameMM>", File.ReadAllText(Path.Combine(TestSupport.DataPath, GameObject.Find("StaticGlobals").GetComponent<GameDataManager>().filename)));
        // The rotate scene hands back to the front end's end-game screen.
        Assert.Contains("Controller: endGame", player.Command("wait 1.2"));
        // Cancel on the end-game panel takes the front end back to its logged-in state.
        Assert.Contains("Controller: loggedIn", player.Command("click Canvas/Panel_EndGame/Button_Cancel"));
    }

    [Fact]
    public void TheSkipPopupSkipsOrStaysAndTheHintTurnsPartOfThePath()
    {
        Player player = startMM(true, AllElbows);
        // The skip popup is absent at the start and appears after 180 s of play.
        Assert.Null(GameObject.Find("Canvas/SkipPopupPanel"));
        player.Command("wait 180");
        Assert.Contains("Canvas/SkipPopupPanel/SkipPopup", player.Command("show"));
        player.Command("click Canvas/SkipPopupPanel/SkipPopup/SkipButton");
        Assert.Null(GameObject.Find("Canvas/SkipPopupPanel"));
        // Skip moves on to the next level and logs a level end whose outcome is skipped.
        player.Command("wait 3.5");
        Assert.Equal("Level_Intro_AllElbows", Application.loadedLevelName);
        Hashtable end = messages().FindLast(m => (string)m["messageType"] == "LevelEvent_LevelEnd_MM");
        Assert.Equal("skipped", end["levelOutcome"]);

        // At 59 s into the new level no solution tile is fixed; the hint arrives during the next
        // second.
        player.Command("wait 59");
        Dictionary<string, int> turns = solution();
        Assert.DoesNotContain(turns.Keys, key => tile(key).CannotRotate);
        player.Command("wait 1");
        // The path's ends are never hinted; 35% of the three tiles between, rounded up.
        List<string> hinted = new List<string>(turns.Keys).FindAll(key => tile(key).CannotRotate);
        // Worked number: 0.35 × 3 = 1.05, which rounds up to 2 hinted tiles.
        Assert.Equal(2, hinted.Count);
        Assert.DoesNotContain("0_0", hinted);
        Assert.DoesNotContain("2_2", hinted);
        foreach (string key in hinted)
        {
            // A hinted tile already holds its solution turn, and a tap leaves it there.
            Assert.Equal(turns[key], tile(key).Rotations);
            player.Command("tap Tile_" + key);
            Assert.Equal(turns[key], tile(key).Rotations);
        }

        // Another 120 s brings the popup back. Stay closes it without leaving the level or
        // starting a transition.
        player.Command("wait 120");
        player.Command("click Canvas/SkipPopupPanel/SkipPopup/StayButton");
        Assert.Null(GameObject.Find("Canvas/SkipPopupPanel"));
        player.Command("wait 4");
        Assert.Equal("Level_Intro_AllElbows", Application.loadedLevelName);
        Assert.False(GameController_MM.Instance.IsTransitioning());
    }

    [Fact]
    public void MemoryPairsTimedBlockersAndHiddenTilesFreeTheirTiles()
    {
        Player player = startMM(true, BasicMemory, TimedIntro);
        next(player);
        // BasicMemory starts with four frozen tiles in two pairs: 1_0 with 2_1, and 0_2 with 1_2.
        Assert.True(tile("1_0").Frozen && tile("2_1").Frozen && tile("0_2").Frozen && tile("1_2").Frozen);
        int turns = tile("1_0").Rotations;
        player.Command("tap Tile_1_0");
        // A frozen tile doesn't turn when tapped; the tap only shows its blocker's symbol.
        Assert.Equal(turns, tile("1_0").Rotations);
        Assert.True(tile("1_0").GetComponentInChildren<MemoryBlocker>().Symbol.enabled);
        player.Command("tap Tile_0_2");
        // Two taps that don't match leave both tiles frozen, and the symbol hides again after 1 s.
        Assert.True(tile("1_0").Frozen && tile("0_2").Frozen);
        player.Command("wait 1");
        Assert.False(tile("1_0").GetComponentInChildren<MemoryBlocker>().Symbol.enabled);
        player.Command("tap Tile_1_0");
        player.Command("tap Tile_2_1");
        // A matching pair frees both tiles, and from then on a tap turns them.
        Assert.False(tile("1_0").Frozen || tile("2_1").Frozen);
        player.Command("tap Tile_1_0");
        Assert.Equal((turns + 1) % 4, tile("1_0").Rotations);
        // The hint frees frozen pairs until half of them are free: here the one pair left.
        player.Command("wait 57");
        Assert.True(tile("0_2").Frozen && tile("1_2").Frozen);
        player.Command("wait 1");
        Assert.False(tile("0_2").Frozen || tile("1_2").Frozen);

        next(player);
        // In TimedIntro, a tap on a timed tile starts an 8 s countdown. The tap on 2_1 while 1_0's
        // countdown runs starts none, so at 8 s only 1_0 is free.
        Assert.NotNull(tile("2_0").GetComponentInChildren<HiddenBlocker>());
        player.Command("tap Tile_1_0");
        player.Command("tap Tile_2_1");
        player.Command("wait 7.8");
        Assert.True(tile("1_0").Frozen && tile("2_1").Frozen);
        player.Command("wait 0.2");
        Assert.False(tile("1_0").Frozen);
        Assert.True(tile("2_1").Frozen);
        // The second timer, and a tile's turn, in a scene without the sound manager.
        Object.Destroy(GameObject.Find("SoundManager_MM"));
        player.Command("tap Tile_2_1");
        player.Command("wait 8");
        Assert.False(tile("2_1").Frozen);
        turns = tile("2_1").Rotations;
        player.Command("tap Tile_2_1");
        Assert.Equal((turns + 1) % 4, tile("2_1").Rotations);
        // With both timed tiles freed, the hidden blocker on 2_0 has been removed.
        Assert.Null(tile("2_0").GetComponentInChildren<HiddenBlocker>());
    }

    [Fact]
    public void AFrozenTileOpensTheJensenMinigameAndARightAnswerUnfreezesIt()
    {
        Player player = startMM(true, SetShift);
        next(player);
        // In SetShift, tile 2_1 starts frozen, and tapping it opens the minigame's instructions
        // after about a second.
        Assert.True(tile("2_1").Frozen);
        player.Command("tap Tile_2_1");
        player.Command("wait 1.1");
        Assert.NotNull(GameObject.Find(Jensen + "JensenInstructions"));

        // Too short a hold asks nothing; a long one brings the question.
        player.Command("hold " + Jensen + "HomeButton 0.3");
        Assert.Null(GameObject.Find(Jensen + "InstructionBubble/InstructionPrompt"));
        player.Command("hold " + Jensen + "HomeButton 2.2");
        player.Command("wait 0.6");
        // A 2.2 s hold on the home button, then 0.6 s, brings the prompt asking for a vowel.
        Assert.Equal("Vowel!", GameObject.Find(Jensen + "InstructionBubble/InstructionPrompt").GetComponent<Text>().text);

        // A wrong answer, then running out of time, each start the round again; the blank button
        // where the vowel stood is no answer.
        string vowel = answer(true);
        player.Command("click " + Jensen + answer(false));
        player.Command("click " + Jensen + vowel);
        // Neither click brings Correct!. The instructions are back, and the home button can be
        // held again.
        Assert.Null(GameObject.Find(Jensen + "CorrectText"));
        Assert.NotNull(GameObject.Find(Jensen + "JensenInstructions"));
        Assert.True(GameObject.Find(Jensen + "HomeButton").GetComponent<Button>().interactable);
        player.Command("hold " + Jensen + "HomeButton 2.2");
        player.Command("wait 0.6");
        Assert.NotNull(GameObject.Find(Jensen + "InstructionBubble/InstructionPrompt"));
        // Left unanswered for 3 s, the question returns to the instructions, and the tile stays
        // frozen.
        player.Command("wait 3");
        Assert.NotNull(GameObject.Find(Jensen + "JensenInstructions"));
        Assert.True(tile("2_1").Frozen);

        player.Command("hold " + Jensen + "HomeButton 2.2");
        player.Command("wait 0.6");
        player.Command("click " + Jensen + answer(true));
        // A right answer shows Correct!. 1.5 s later the minigame is gone, the tile is free and
        // the level can be won.
        Assert.Equal("Correct!", GameObject.Find(Jensen + "CorrectText").GetComponent<Text>().text);
        player.Command("wait 1.5");
        Assert.Null(GameObject.Find("Canvas/JensenMinigame"));
        Assert.False(tile("2_1").Frozen);
        solve(player);
        Assert.True(GameController_MM.Instance.Victory);
    }

    // The answer button showing a vowel (or a consonant), as the player reads them.
    private static string answer(bool vowel)
    {
        foreach (JensenButton button in Object.FindObjectsOfType<JensenButton>())
        {
            // A label counts as a vowel when AEIOU contains it. The first match in
            // FindObjectsOfType's order is returned, or null when none matches.
            if ("AEIOU".Contains(button.ButtonLabel.text) == vowel)
            {
                return button.name;
            }
        }
        return null;
    }

    [Fact]
    public void EveryTapAndTheLevelsStartAndEndReachTheLogHost()
    {
        Player player = startMM(true);
        player.Command("wait 1.5");
        int taps = solve(player);
        player.Command("wait 4.5");

        List<Hashtable> sent = messages();
        // Index 1 holds the level begin for Level_Intro_HowTo. There is one LevelEvent_TileRotate
        // per tap that solve made, and the last entry is the level end with outcome won.
        Assert.Equal("LevelEvent_LevelBegin", sent[1]["messageType"]);
        Assert.Equal("Level_Intro_HowTo", sent[1]["levelName"]);
        Assert.Equal(taps, sent.FindAll(m => (string)m["messageType"] == "LevelEvent_TileRotate").Count);
        Assert.Equal("LevelEvent_LevelEnd_MM", sent[sent.Count - 1]["messageType"]);
        Assert.Equal("won", sent[sent.Count - 1]["levelOutcome"]);
    }

    [Fact]
    public void TilesTurnClockwiseAndAMirrorSwapsQuarterTurns()
    {
        Player player = startMM(true);
        // Unturned tiles read 0 turns when the level starts (and are logged so).
        Assert.DoesNotContain(",4,", GameController_MM.Instance.TileGrid.GetGridAsString());
        player.Command("wait 1.5");
        Tile elbow = tile("1_1");
        // RotateTo(0, false) sets the tile to no turns, so the entrances read next are the
        // unturned ones.
        elbow.RotateTo(0, false);
        List<Tile.Direction> unturned = new List<Tile.Direction>(elbow.GetEntrances());
        for (int i = 1; i <= 4; i++)
        {
            player.Command("tap Tile_1_1");
            Assert.Equal(i % 4, elbow.Rotations);
            // Each quarter turn adds one to every entrance's Direction value modulo 4, and four
            // taps bring the tile back to 0 turns.
            Assert.Equal(unturned.ConvertAll(d => (Tile.Direction)(((int)d + i) % 4)), elbow.GetEntrances());
        }

        // One mirror swaps the quarter turns, 1 into 3 and 3 into 1. Both mirrors together, or a
        // half turn under one mirror, leave the turn as it is.
        Assert.Equal(3, elbow.GetFlippedRotation(1, true, false));
        Assert.Equal(1, elbow.GetFlippedRotation(3, false, true));
        Assert.Equal(1, elbow.GetFlippedRotation(1, true, true));
        Assert.Equal(2, elbow.GetFlippedRotation(2, true, false));

        // Frozen, a tile whose entrances were read has none open; a new unturned tile has its own.
        elbow.Freeze();
        Assert.Empty(elbow.GetEntrances());
        Tile fresh = new GameObject("Tile").AddComponent<Tile>();
        fresh.Entrances = new List<Tile.Direction> { Tile.Direction.North, Tile.Direction.East };
        Assert.Equal(fresh.Entrances, fresh.GetEntrances());
    }

    [Fact]
    public void APathNeedsEveryTwoTilesOpenTowardEachOther()
    {
        Player player = startMM(true);
        player.Command("wait 1.5");
        GameController_MM game = GameController_MM.Instance;
        Dictionary<string, int> turns = solution();
        foreach (KeyValuePair<string, int> step in turns)
        {
            // Every solution tile is set directly, without taps or logging; then only 2_2 is
            // turned a half turn away.
            tile(step.Key).RotateTo(step.Value, false);
        }
        // The end tile turned away: the tile below opens toward it, but it does not open back.
        tile("2_2").RotateTo((turns["2_2"] + 2) % 4, false);
        // PathBetween returns whether a path was found and the cells it reached. Here the search
        // gets to 2_1 but not through 2_2, so Victory stays false after a frame.
        Grid.PathResults open = game.TileGrid.PathBetween(game.StartPoint.position, game.EndPoint.position);
        Assert.False(open.PathFound);
        Assert.Contains(game.TileGrid.transformToCoord(tile("2_1").transform), open.PointsOnPath);
        player.Command("wait 0.1");
        Assert.False(game.Victory);

        tile("2_2").RotateTo(turns["2_2"], false);
        Grid.PathResults path = game.TileGrid.PathBetween(game.StartPoint.position, game.EndPoint.position);
        Assert.True(path.PathFound);
        // A found path lists 5 cells, from the end point at index 0 back to the start point at
        // index 4. The next frame sets Victory.
        Assert.Equal(5, path.PointsOnPath.Count);
        Assert.Equal(game.TileGrid.transformToCoord(game.EndPoint), path.PointsOnPath[0]);
        Assert.Equal(game.TileGrid.transformToCoord(game.StartPoint), path.PointsOnPath[4]);
        player.Command("wait 0.1");
        Assert.True(game.Victory);
    }

    [Fact]
    public void TilesOnAFractionalSpacingKeepTheirCells()
    {
        Player player = startMM(true);
        player.Command("wait 1.5");
        // The tiles laid out again, unmirrored, one cell up and right at 0.9 spacing: 2.7 / 0.9
        // comes out just under 3.
        Grid grid = GameController_MM.Instance.TileGrid;
        grid.HorizontalFlip = grid.VerticalFlip = false;
        grid.TileSpacing = new Vector2(0.9f, 0.9f);
        foreach (Transform t in grid.transform)
        {
            string[] xy = t.name.Substring(5).Split('_');
            t.localPosition = new Vector3((int.Parse(xy[0]) + 1) * 0.9f, (int.Parse(xy[1]) + 1) * 0.9f, 0f);
        }
        // BeginLevel places each tile by its position over the spacing. The string must still hold
        // nine '|'-separated entries with 3_3 among them, so the top-right tile lands in cell 3
        // and not 2.
        grid.BeginLevel();
        string cells = grid.GetGridAsString();
        Assert.Equal(9, cells.Split('|').Length);
        Assert.Contains("3_3,", cells);
    }

    [Fact]
    public void ALinkedTileTurnsItsGroupOnlyOnThePlayersTurn()
    {
        Player player = startMM(true, LinkedHowTo);
        next(player);
        // In LinkedHowTo, tapping 2_1 also turns 1_0 one quarter. Turning 1_0 through Rotate()
        // doesn't pass the turn back to 2_1.
        int first = tile("1_0").Rotations;
        int second = tile("2_1").Rotations;
        player.Command("tap Tile_2_1");
        Assert.Equal((first + 1) % 4, tile("1_0").Rotations);
        Assert.Equal((second + 1) % 4, tile("2_1").Rotations);
        tile("1_0").Rotate();
        Assert.Equal((second + 1) % 4, tile("2_1").Rotations);

        Logger logger = GameObject.Find("StaticGlobals").GetComponent<Logger>();
        // After a forced batch, the linked-tap message names 2_1 as the tapped tile and 1_0's id
        // as its linked tiles.
        logger.forceBatch();
        player.Command("wait 0.1");
        Hashtable tap = messages().Find(m => (string)m["messageType"] == "LevelEvent_TileRotate_LinkedTile");
        Assert.Equal(tile("2_1").GetID(), tap["tileID"]);
        Assert.Equal(tile("1_0").GetID(), tap["linkedTiles"]);
    }

    [Fact]
    public void TheSkipButtonWaitsForItsTimeAndACountdownLeftBehindBlocksNothing()
    {
        Player player = startMM(true, TimedIntro, TimedNine);
        next(player);
        // The skip button does nothing this early in a timed level. After 120 s it skips to
        // Level_Timed_Nine_A.
        player.Command("click Canvas/SkipTimerButton");
        player.Command("wait 3.5");
        Assert.Equal("Level_Timed_Intro", Application.loadedLevelName);

        player.Command("wait 120");
        player.Command("tap Tile_1_0");
        player.Command("click Canvas/SkipTimerButton");
        player.Command("wait 3.5");
        Assert.Equal("Level_Timed_Nine_A", Application.loadedLevelName);
        player.Command("wait 1");
        // 1_0 was tapped just before the skip. In the new level, its tile 1_0 still frees within 8
        // s of a fresh tap.
        player.Command("tap Tile_1_0");
        player.Command("wait 8");
        Assert.False(tile("1_0").Frozen);
    }

    [Fact]
    public void AnUnregisteredRunEndsWithoutSavingTheCompletion()
    {
        Player player = startMM(false);
        player.Command("wait 1.5");
        solve(player);
        // An unregistered run logs no save, and the save file, if any, lacks the completion,
        // though GameInfo's flag is set. The front end then offers registration.
        Assert.DoesNotContain("game saved", player.Command("wait 4.5"));
        Assert.Equal("RotateToVertical", Application.loadedLevelName);
        Assert.True(GameObject.Find("StaticGlobals").GetComponent<GameInfo>().CompletedGameMM);
        string save = Path.Combine(TestSupport.DataPath, GameObject.Find("StaticGlobals").GetComponent<GameDataManager>().filename);
        Assert.DoesNotContain("<completedGameMM>true", File.Exists(save) ? File.ReadAllText(save) : "");
        Assert.Contains("Controller: registerUpsell", player.Command("wait 1.2"));
    }
}
