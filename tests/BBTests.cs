/*
 * Plays BB's levels through the same scripted Player. StartLevel reaches gameplay in a chosen
 * level the way a player would, At turns world positions into the screen coordinates the touch
 * commands take, and Flick drags the launcher's loaded balloon. From there the tests either act
 * through touches or call game objects directly (pumping, absorbing water, setting health,
 * handling hits), then check states, scores, saved level data, sound sources, logged message types
 * and track geometry. Tests that subscribe to static Character events unsubscribe before
 * asserting, so their counts cover only the waits in between.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class BBTests
{
    // BB from the front end into its tutorial; another level from there as a player goes: the
    // tutorial's pause window back to the level select, a swipe to the level's map, its unit and
    // its window's play button. The intro cutscene runs first; the tutorial's panel waits for a tap.
    private static Player StartLevel(string scene)
    {
        Player player = TestSupport.PlayGame("bb");
        // PlayGame lands in the tutorial; every other level is reached through its pause window's
        // Exit and the level select.
        if (scene != "Tutorial_Flick_Flowers")
        {
            player.Command("tap PauseButton");
            player.Command("wait 0.6");
            player.Command("tap ExitButton");
            player.Command("wait 0.1");
            // Units on Map_2 are reached only after a swipe to that map.
            if (GameObject.Find("LevelSelect/Map_2/Unit_" + scene) != null)
            {
                player.Command("down 800 600");
                player.Command("move 200 600");
                player.Command("up 200 600");
                player.Command("wait 1");
            }
            player.Command("tap Unit_" + scene);
            player.Command("tap PlayButton");
            player.Command("wait 0.1");
        }
        LevelController lc = Object.FindObjectOfType<LevelController>();
        // Polls for up to 100 × 0.1 s = 10 s and returns even if gameplay never starts. Tutorials
        // get a corner tap on each step to close their panel.
        for (int i = 0; i < 100 && lc.GetCurrentStateName() != "gameplay"; i++)
        {
            player.Command("wait 0.1");
            if (scene.StartsWith("Tutorial"))
            {
                player.Command("tap 5 5");
            }
        }
        return player;
    }

    private static T Find<T>(string name) where T : Component
    {
        // Unlike the menu tests' helper, this throws when no object has that name.
        return GameObject.Find(name).GetComponent<T>();
    }

    // A screen point of a world position, as the player's commands take it.
    private static string At(Vector3 world, float dx = 0f, float dy = 0f)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(world);
        // Rounds to whole pixels with invariant digits, and drops z. For example, (512.4, 383.6)
        // becomes "512 384".
        return string.Format(CultureInfo.InvariantCulture, "{0:0} {1:0}", p.x + dx, p.y + dy);
    }

    // A drag from the loaded balloon along (dx, dy) pixels, released at its end.
    private static void Flick(Player player, float dx, float dy)
    {
        // The balloon's position is read once. The four moves sit at fifths of the drag: for dx 94
        // they are 18.8, 37.6, 56.4 and 75.2, and the release is at 94.
        Vector3 balloon = Find<Contraption>("Contraption").Balloon_loaded.transform.position;
        player.Command("down " + At(balloon));
        for (int i = 1; i <= 4; i++)
        {
            player.Command("move " + At(balloon, dx * i / 5f, dy * i / 5f));
        }
        player.Command("up " + At(balloon, dx, dy));
    }

    [Fact]
    public void APumpedAndFlickedBalloonWinsTheTutorialWithAStarAndLogsItsEvents()
    {
        Player player = StartLevel("Tutorial_Flick_Flowers");
        player.Command("wait 2");
        Contraption contraption = Find<Contraption>("Contraption");
        Balloon first = contraption.Balloon_loaded;
        // A fresh balloon starts at volume 3, and one tap on the pump raises it.
        Assert.Equal(3f, first.Volume);

        player.Command("tap " + At(GameObject.Find("StagedPump").transform.position));
        Assert.True(first.Volume > 3f);

        Flick(player, 94, 40);
        Assert.True(first.GetComponent<Projectile>().IsInFlight());
        LevelController lc = Find<LevelController>("LevelController");
        Assert.Equal(1, lc.BalloonsFlicked);
        player.Command("wait 1.5");
        // Unity's == makes a destroyed balloon read as null, so either outcome counts as its end.
        Assert.True(first == null || first.IsInState("explode"));
        Assert.True(contraption.IsInState("loaded"));
        // The launcher has loaded a different balloon.
        Assert.NotSame(first, contraption.Balloon_loaded);

        player.Command("wait 0.5");
        Character_FlowerPlantoid flower = Find<Character_FlowerPlantoid>("100_GameplayLayer/Flower");
        // The watered flower grows and runs, which wins the level. The saved data then matches the
        // controller's score and stars.
        Assert.True(flower.IsGrown());
        Assert.True(flower.IsInState("run"));
        Assert.True(lc.IsInState("victory"));
        LevelData data = Find<GameDataManager>("StaticGlobals").Data.getLevelData("Tutorial_Flick_Flowers");
        Assert.True(data.complete);
        Assert.Equal(lc.Score, data.score);
        Assert.True(lc.Stars > 0, "a win earns a star");
        Assert.Equal(lc.Stars, data.stars);

        Logger logger = Find<Logger>("StaticGlobals");
        // Sends the queued log messages now; the wait gives the batches time to arrive.
        logger.forceBatch();
        player.Command("wait 0.2");
        string types = "";
        // Batches come back as lists of hashtables. Their message types are joined with spaces,
        // and each expected type is found as a substring.
        foreach (ArrayList batch in (ArrayList)TestSupport.Get("/log.service.example/sessions/" + logger.ActiveSession.SessionId + "/batches"))
        {
            foreach (Hashtable message in batch)
            {
                types += message["messageType"] + " ";
            }
        }
        foreach (string type in new[] { "InfoEvent_LevelInfo", "LevelEvent_Open", "LevelEvent_LevelStart", "BalloonEvent_Created", "BalloonEvent_Pump", "BalloonEvent_Flick", "BalloonEvent_Explode", "LevelEvent_Score", "LevelEvent_LevelEnd" })
        {
            Assert.Contains(type, types);
        }
    }

    // The sound manager with clips of a second: a second PlayLoop keeps the running loop, a loop
    // stopped softly leaves its channel to one-shots, and music faded out plays again at its
    // volume when it starts again, however soon.
    [Fact]
    public void TheSoundManagerKeepsItsLoopsAndStartsFadedMusicAgain()
    {
        Player player = TestSupport.NewPlayer("bb");
        // A bare component with blank clips; the wait lets it start up before any call.
        SoundManager_BB sound = new GameObject("Sounds").AddComponent<SoundManager_BB>();
        sound.playEffects = true;
        sound.playBackgroundMusic = true;
        sound.CON_Fill = new AudioClip();
        sound.backgroundMenuMusic = new AudioClip();
        sound.backgroundBattleMusic = new AudioClip();
        sound.backgroundEndLevelMusic = new AudioClip();
        player.Command("wait 0.1");
        SoundManager_BB.SoundType fill = SoundManager_BB.SoundType.CON_Fill;
        AudioSource loop = sound.PlayLoop(fill);
        player.Command("wait 0.5");
        // A second PlayLoop leaves the first running: its time is past 0.4 s.
        sound.PlayLoop(fill);
        Assert.True(loop.time > 0.4f, "the loop plays on");
        sound.StopLoop(fill);
        // A second StopLoop on a stopped loop has no effect the test can see.
        sound.StopLoop(fill);
        Assert.False(loop.isPlaying);
        // A one-shot on the same sound has ended after 1.5 s.
        sound.PlaySound(fill);
        player.Command("wait 1.5");
        Assert.False(loop.isPlaying, "a one-shot ends");

        AudioSource[] sources = sound.GetComponents<AudioSource>();
        // The music sources are told apart by their clips.
        AudioSource menu = Array.Find(sources, s => s.clip == sound.backgroundMenuMusic);
        AudioSource battle = Array.Find(sources, s => s.clip == sound.backgroundBattleMusic);
        AudioSource end = Array.Find(sources, s => s.clip == sound.backgroundEndLevelMusic);
        sound.StartMenuMusic();
        player.Command("wait 1.5");
        sound.StartBackgroundMusic();
        player.Command("wait 1.5");
        Assert.False(menu.isPlaying);
        // Menu music started again right after its fade-out plays at once at 0.5.
        sound.StartMenuMusic();
        Assert.True(menu.isPlaying);
        Assert.Equal(0.5f, menu.volume);
        sound.StartBackgroundMusic();
        player.Command("wait 1.5");
        Assert.True(battle.isPlaying, "a fade-out begun before the start ends with it");
        Assert.Equal(0.5f, battle.volume);
        // End-level music replaces the battle music within 1.5 s.
        sound.StartBackgroundEndLevelMusic();
        player.Command("wait 1.5");
        Assert.False(battle.isPlaying);
        Assert.True(end.isPlaying);
    }

    [Fact]
    public void TwoResultsOfALevelCombineIntoOneThatKeepsItsNameAndCompletion()
    {
        LevelData first = new LevelData { name = "BB_Flowers_01", complete = true, score = 5 };
        LevelData second = new LevelData { name = "BB_Flowers_01", subObjectiveComplete = true, score = 9 };
        // Combining keeps the name and carries over both flags. The score is the higher one: 5 and
        // 9 give 9, and adding the 5 again still gives 9, not 14.
        LevelData sum = first + second;
        Assert.Equal("BB_Flowers_01", sum.name);
        Assert.True(sum.complete);
        Assert.True(sum.subObjectiveComplete);
        Assert.Equal(9, (sum + first).score);
    }

    [Fact]
    public void WavesOfEnemiesFightTheDefensesAndDie()
    {
        Player player = StartLevel("BB_Defense_01");
        int spawned = 0;
        // Counts characters created during the 10 s window: exactly 3.
        Character.CreateDelegate count = c => spawned++;
        Character.OnCharacterCreate += count;
        player.Command("wait 10");
        Character.OnCharacterCreate -= count;

        Assert.Equal(3, spawned);
        // No combustible character is left; the tower has spent water and taken damage, and the
        // gates keep full health.
        Assert.DoesNotContain(Object.FindObjectsOfType<Character>(), c => c.Attr_character.team == Attribute_Character.Team.Combustible);
        Building_Tower tower = Find<Building_Tower>("100_GameplayLayer/Tower");
        Assert.True(tower.Attr_character.Water < 10, "the tower shot its water");
        Assert.True(tower.Attr_character.Health < 20, "the charger blew up on the tower");
        Assert.Equal(20f, Find<CastleGates>("CastleGates").Attr_character.Health);
        Assert.True(Find<LevelController>("LevelController").IsInState("finish"));
    }

    [Fact]
    public void APufferPutOutInItsDiveDoesNotHurtTheGates()
    {
        Player player = StartLevel("BB_Defense_01");
        Character_Puffer puffer = null;
        // Polls for up to 15 s until a puffer is diving, then waits 0.6 s more into the dive.
        for (int i = 0; i < 150 && (puffer == null || !puffer.IsInState("dive")); i++)
        {
            player.Command("wait 0.1");
            puffer = Object.FindObjectOfType<Character_Puffer>();
        }
        player.Command("wait 0.6");
        CastleGates gates = Find<CastleGates>("CastleGates");
        float health = gates.Attr_character.Health;
        // Adding the water puts it into dying at once, without a wait.
        puffer.Attr_character.Water += 10;
        Assert.True(puffer.IsInState("dying"));
        player.Command("wait 1");
        // Destroyed within 1 s, and the gates lost nothing.
        Assert.True(puffer == null);
        Assert.Equal(health, gates.Attr_character.Health);
    }

    [Fact]
    public void PausingStopsPlayAndResumingRestartsIt()
    {
        Player player = StartLevel("BB_Defense_01");
        player.Command("wait 2");
        LevelController lc = Find<LevelController>("LevelController");
        // By 2 s a fighter has spawned.
        Character fighter = Find<Character>("100_GameplayLayer/Fighter(Clone)");
        // While paused the fighter does not move for 1 s; after unpausing it moves again.
        lc.Pause();
        Vector3 before = fighter.transform.position;
        player.Command("wait 1");
        Assert.True(lc.IsInState("paused"));
        Assert.Equal(before, fighter.transform.position);

        lc.Unpause();
        player.Command("wait 1");
        Assert.True(lc.IsInState("gameplay"));
        Assert.NotEqual(before, fighter.transform.position);
    }

    [Theory]
    [InlineData("BB_Defense_01", "defeat")]
    [InlineData("BB_LeakyBucket_01", "victory")]
    [InlineData("BB_LeakyBucket_01", "defeat")]
    [InlineData("BB_FirePrince_01", "victory")]
    [InlineData("BB_FirePrince_01", "defeat")]
    [InlineData("BB_Flowers_01", "defeat")]
    public void EachLevelKindEndsByItsOwnRule(string scene, string outcome)
    {
        Player player = StartLevel(scene);
        player.Command("wait 1");
        LevelController lc = Find<LevelController>("LevelController");
        // Four units fill the bucket; the absorber test shows 4 is all it holds.
        if (outcome == "victory" && scene == "BB_LeakyBucket_01")
        {
            Find<WaterAbsorber>("100_GameplayLayer/Bucket").Absorb(4, null);
        }
        else if (outcome == "victory")
        {
            // Only FirePrince levels reach this branch with a victory; the hit of 100 defeats the
            // prince.
            Find<TrackObject>("FirePrince").ProcessHit(null, 100f);
        }
        else if (scene == "BB_Defense_01")
        {
            // Weak gates fall to the puffer's dive.
            Find<CastleGates>("CastleGates").Attr_character.Health = 5f;
        }
        player.Command("wait 3");
        // Other levels are still in gameplay at 4 s; their defeat comes after 61 s more.
        if (outcome == "defeat" && scene != "BB_Defense_01")
        {
            Assert.True(lc.IsInState("gameplay"));
            player.Command("wait 61");
        }
        player.Command("wait 2");
        Controller_LevelComplete board = Object.FindObjectOfType<Controller_LevelComplete>();
        // The board, its text and the saved completion all follow the outcome.
        Assert.Equal(outcome == "victory", board.Victory);
        Assert.Equal(Localizer.GetText(board.Victory ? "Complete" : "Fail"), board.transform.Find("Chalkboards/LevelEndChalkboard/CompleteText").GetComponent<tk2dTextMesh>().text);
        bool won = Find<GameDataManager>("StaticGlobals").Data.getLevelData(scene).complete;
        Assert.Equal(outcome == "victory", won);
    }

    [Fact]
    public void AnOverfilledBalloonBurstsAndTheLauncherReloads()
    {
        Player player = StartLevel("Tutorial_Flick_Flowers");
        player.Command("wait 2");
        Contraption contraption = Find<Contraption>("Contraption");
        Balloon balloon = contraption.Balloon_loaded;
        foreach (Balloon.StageData stage in balloon.balloonStageData)
        {
            // Only the open-ended stage (negative volumeMaximum) always bursts and every other
            // stage never does, so the burst comes in the last stage.
            stage.burstChance = stage.volumeMaximum < 0f ? 1f : 0f;
        }
        // The next balloon names its anim states apart from its stages, as the defaults do.
        foreach (AnimController_Balloon.AnimationData data in contraption.balloon_template.GetComponent<AnimController_Balloon>().animationData)
        {
            data.name = "anim_" + data.stageName;
        }
        string pump = "tap " + At(GameObject.Find("StagedPump").transform.position);
        string stages = "";
        // Records the stage after each tap until the balloon explodes. The pattern allows any
        // number of smalls and at least one medium, then exactly one large before the burst.
        while (!balloon.IsExploded())
        {
            player.Command(pump);
            stages += balloon.CurrentStage.name + " ";
            player.Command("wait 0.3");
        }
        Assert.Matches("^(small )*(medium )+large $", stages);
        Assert.True(balloon.IsInState("burst"));
        Assert.Equal(1, Find<LevelController>("LevelController").BalloonsBurst);
        // After 2 s the launcher has reloaded a balloon at volume 3, and its animation state uses
        // the renamed form, anim_small.
        player.Command("wait 2");
        Assert.True(contraption.IsInState("loaded"));
        Assert.Equal(3f, contraption.Balloon_loaded.Volume);
        Assert.True(contraption.Balloon_loaded.GetComponent<AnimController_Balloon>().IsInState("anim_small"));
    }

    [Fact]
    public void QuickPumpsGrowTheBalloonInItsOpenEndedLastStageAndLeaveItWhereItRests()
    {
        Player player = StartLevel("Tutorial_Flick_Flowers");
        player.Command("wait 2");
        Balloon balloon = Find<Contraption>("Contraption").Balloon_loaded;
        foreach (Balloon.StageData stage in balloon.balloonStageData)
        {
            // With no bursts, pumps of 1 every 0.05 s climb to the large stage; one more pump
            // still adds volume and stays in that stage.
            stage.burstChance = 0f;
        }
        Vector3 rest = balloon.transform.localPosition;
        while (balloon.CurrentStage.name != "large")
        {
            balloon.PumpBalloon(1f);
            player.Command("wait 0.05");
        }
        float volume = balloon.Volume;
        balloon.PumpBalloon(1f);
        Assert.True(balloon.Volume > volume);
        Assert.Equal("large", balloon.CurrentStage.name);
        player.Command("wait 0.5");
        // After 0.5 s the balloon is back at its resting height, to three decimals.
        Assert.Equal(rest.y, balloon.transform.localPosition.y, 3);
    }

    [Fact]
    public void AbsorbersTakeWaterOnlyWhileTheyHaveRoom()
    {
        Player player = StartLevel("BB_LeakyBucket_01");
        player.Command("wait 0.5");
        WaterAbsorber bucket = Find<WaterAbsorber>("100_GameplayLayer/Bucket");
        // The second 3 still returns true though only part fits: 3 + 3 is capped at 4. Full or
        // disabled, the absorber refuses.
        Assert.True(bucket.Absorb(3, null));
        Assert.True(bucket.Absorb(3, null));
        Assert.Equal(4, bucket.GetComponent<Attribute_Basic>().Water);
        Assert.False(bucket.Absorb(1, null));
        bucket.enabled = false;
        Assert.False(bucket.Absorb(1, null));
    }

    [Fact]
    public void TheCatapultFlicksItsBalloonAndReloads()
    {
        Player player = StartLevel("BB_LeakyBucket_01");
        player.Command("wait 1");
        Catapult catapult = Find<Catapult>("Catapult");
        Balloon first = catapult.GetComponentInChildren<Balloon>();
        Vector3 at = first.transform.position;
        // Drags right and up in steps of (20, 10) and releases at (100, 50); within 0.5 s the
        // balloon is more than 3 units further right and the catapult has reloaded.
        player.Command("down " + At(at));
        for (int i = 1; i <= 4; i++)
        {
            player.Command("move " + At(at, 20 * i, 10 * i));
        }
        player.Command("up " + At(at, 100, 50));
        Assert.True(first.GetComponent<Projectile>().IsInFlight());
        player.Command("wait 0.5");
        Assert.True(first.transform.position.x > at.x + 3f);
        Assert.True(catapult.IsInState("loaded"));
    }

    [Fact]
    public void ATappedBlockerPlantoidSpendsItsWaterOnABlocker()
    {
        Player player = StartLevel("BB_Defense_01");
        player.Command("wait 1");
        Character_BlockerPlantoid plantoid = Find<Character_BlockerPlantoid>("100_GameplayLayer/BlockerPlantoid");
        // The tap spends all the plantoid's water on a child blocker and disables its absorber;
        // after 5.5 s the blocker is gone and absorbing resumes.
        player.Command("tap " + At(plantoid.transform.position));
        Character_Blocker blocker = plantoid.GetComponentInChildren<Character_Blocker>();
        Assert.NotNull(blocker);
        Assert.Equal(0, plantoid.Attr_character.Water);
        Assert.False(plantoid.GetComponent<WaterAbsorber>().enabled);
        player.Command("wait 5.5");
        Assert.True(blocker == null);
        Assert.True(plantoid.GetComponent<WaterAbsorber>().enabled);
    }

    [Fact]
    public void ATappedRainCloudRainsOnTheFlowerBelow()
    {
        Player player = StartLevel("BB_Flowers_01");
        player.Command("wait 1");
        RainCloud cloud = Find<RainCloud>("RainCloud");
        Character_FlowerPlantoid flower = Find<Character_FlowerPlantoid>("100_GameplayLayer/Flower1");
        // The tapped cloud rains, is idle again by 3 s, and has given the flower below some water.
        player.Command("tap RainCloud");
        Assert.True(cloud.IsInState("rain"));
        player.Command("wait 3");
        Assert.True(cloud.IsInState("idle"));
        Assert.True(flower.Attr_character.Water > 0);
    }

    // The map's last two levels: the grabber's Continue leads to the slingshot's level, the
    // slingshot's back to the front end, whose BB button then shows the game done.
    [Fact]
    public void TheGrabberAndTheSlingshotThrowAtTheFlowerAndTheLastLevelLeadsBackToTheFrontEnd()
    {
        Player player = StartLevel("BB_Grabber_01");
        string log = "";
        // The same steps for both levels, each after a 7 s wait for its intro.
        foreach (string name in new[] { "GrabberBalloon", "SlingshotBalloon" })
        {
            log += player.Command("wait 7");
            // The grabber's balloon is dragged forward and the slingshot's pulled back, each in
            // steps of 25 and 12 pixels.
            int pull = name == "GrabberBalloon" ? 1 : -1;
            Balloon balloon = Find<Balloon>("100_GameplayLayer/" + name);
            Vector3 at = balloon.transform.position;
            player.Command("down " + At(at));
            // A press on the grabber's attached balloon fills it; the drag then tethers it.
            player.Command("wait 0.5");
            Assert.True(pull < 0 || balloon.IsInState("fill"));
            for (int i = 1; i <= 4; i++)
            {
                player.Command("move " + At(at, pull * 25 * i, pull * 12 * i));
            }
            player.Command("up " + At(at, pull * 100, pull * 50));
            Assert.True(balloon.GetComponent<Projectile>().IsInFlight());
            // 4 s after release the flower is grown and the level finished; Continue's output
            // joins the log.
            player.Command("wait 4");
            Assert.True(Find<Character_FlowerPlantoid>("100_GameplayLayer/Flower").IsGrown());
            Assert.True(Find<LevelController>("LevelController").IsInState("finish"));
            log += player.Command("click GUICamera/LevelCompleteRollout/Canvas/Panel_LevelComplete/Button_Continue") + player.Command("wait 0.1");
        }
        // Neither level has a track camera, so neither has an intro that needs one.
        Assert.DoesNotContain("LogException", log);
        Assert.Contains("scene: BB_Slingshot_01", log);
        Assert.Contains("scene: RotateToVertical", log);
        // The front end reaches its endGame state 1.2 s later; cancelling that panel shows BB's
        // button with its checkmark.
        Assert.Contains("Controller: endGame", player.Command("wait 1.2"));
        player.Command("click Canvas/Panel_EndGame/Button_Cancel");
        Assert.NotNull(GameObject.Find("Canvas/Panel_LoggedIn/Panel/ScrollSnap/Container/Button_PlayBB/Checkmark"));
    }
    [Fact]
    public void ATappedBarracksSpendsItsWaterOnFightersAndOneDeathSendsTheSecondWaveOnce()
    {
        Player player = StartLevel("BB_Defense_02");
        int waveStarts = 0, enemiesDied = 0;
        // Counts Wave2 entering Active and combustible deaths.
        Find<Spawner>("Spawners/Wave2").Register_OnStateBegan((begin, end) => waveStarts += begin.Name == "Active" ? 1 : 0);
        Character.KilledDelegate died = (c, killer) => enemiesDied += c.Attr_character.team == Attribute_Character.Team.Combustible ? 1 : 0;
        Character.OnCharacterDeath += died;
        Building_Barracks barracks = Find<Building_Barracks>("100_GameplayLayer/Barracks");
        // Each gain heals by itself: 10 + 4 + 5.
        barracks.Attr_character.Health = 10f;
        barracks.GetComponent<WaterAbsorber>().Absorb(4, null);
        barracks.GetComponent<WaterAbsorber>().Absorb(5, null);
        Assert.Equal(19f, barracks.Attr_character.Health);
        string tap = "tap " + At(barracks.transform.position);
        // The launcher's loaded balloon in front of the barracks: the tap is the barracks' alone.
        player.Command("wait 2");
        // The balloon moved onto the barracks; the tap must not flick it.
        Find<Contraption>("Contraption").Balloon_loaded.transform.position = barracks.transform.position;
        Assert.DoesNotContain("Contraption: flick", player.Command(tap));
        // One tap leaves 5 water and sends a friend up. Two more taps take it to 1 and add only
        // one friend, so a fighter costs 4 and the last tap finds too little.
        Assert.Equal(5, barracks.Attr_character.Water);
        Assert.True(Find<Character>("100_GameplayLayer/Friend(Clone)").GetAscending());
        player.Command(tap);
        player.Command(tap);
        Assert.Equal(1, barracks.Attr_character.Water);
        Assert.Equal(2, Array.FindAll(Object.FindObjectsOfType<Character>(), c => c.name == "Friend(Clone)").Length);

        // Within 12 s the friends beat at least two enemies, and Wave2 starts exactly once.
        player.Command("wait 12");
        Character.OnCharacterDeath -= died;
        Assert.True(enemiesDied >= 2, "the friends beat the first wave");
        Assert.Equal(1, waveStarts);
    }

    [Fact]
    public void LeafyAndPalmPlantoidsGrowThroughTheirStagesAsTheyAreWatered()
    {
        Player player = StartLevel("BB_Defense_02");
        player.Command("wait 0.5");
        Character_LeafyPlantoid leafy = Find<Character_LeafyPlantoid>("100_GameplayLayer/LeafyPlantoid");
        // Growth counts each gain: 2 and then 2 more pass the 3 a stage needs.
        leafy.GetComponent<WaterAbsorber>().Absorb(2, null);
        Assert.Equal(1, leafy.GrowthStage);
        leafy.GetComponent<WaterAbsorber>().Absorb(2, null);
        player.Command("wait 0.1");
        Assert.Equal(2, leafy.GrowthStage);
        Assert.NotNull(leafy.GetComponent<Weapon>());

        Character_PalmPlantoid palm = Find<Character_PalmPlantoid>("100_GameplayLayer/PalmPlantoid");
        // Absorbing 4 and then 5 grows the palm to stages 2 and 3. It blocks no team until then,
        // and afterwards has 30 maximum health and blocks Combustible.
        for (int stage = 1; stage < 3; stage++)
        {
            Assert.Equal(0, palm.GetComponent<TrackObstacleData>().TeamsToBlock.Count);
            palm.GetComponent<WaterAbsorber>().Absorb(3 + stage, null);
            player.Command("wait 0.1");
            Assert.Equal(stage + 1, palm.GrowthStage);
        }
        Assert.Equal(30f, palm.Attr_character.health_max);
        Assert.Contains(Attribute_Character.Team.Combustible, palm.GetComponent<TrackObstacleData>().TeamsToBlock);
    }

    [Fact]
    public void AFlickedBalloonPutsOutTheCampfire()
    {
        Player player = StartLevel("BB_Defense_02");
        player.Command("wait 2");
        // A pumped balloon flicked at the campfire leaves it destroyed with no water.
        player.Command("tap StagedPump");
        Flick(player, 94, 40);
        player.Command("wait 2");
        Building_Campfire campfire = Find<Building_Campfire>("100_GameplayLayer/Campfire");
        Assert.True(campfire.IsInState("destroyed"));
        Assert.Equal(0, campfire.Attr_character.Water);
    }

    [Fact]
    public void TheFirePrinceWalksDownTheTrack()
    {
        Player player = StartLevel("BB_FirePrince_01");
        Character_FirePrince prince = Find<Character_FirePrince>("FirePrince");
        player.Command("wait 5");
        // After 5 s the prince is 0.65 to 0.75 of the way along the track.
        Assert.InRange(prince.GetTrackAlpha(), 0.65f, 0.75f);
    }

    // A hit that sets off a hit reaction still lets the prince end his spawn and grow.
    [Fact]
    public void AHitWhileTheFirePrinceSpawnsLetsHimGrow()
    {
        Player player = StartLevel("BB_FirePrince_01");
        Character_FirePrince prince = Find<Character_FirePrince>("FirePrince");
        Assert.True(prince.IsInState("spawn"));
        // Stage 0 lets any balloon set off a hit reaction.
        prince.minBalloonStageForHitReact = 0;
        Contraption contraption = Find<Contraption>("Contraption");
        // Waits a frame at a time until the launcher has a balloon, while the prince is still
        // spawning.
        while (contraption.Balloon_loaded == null)
        {
            player.Command("wait 0");
        }
        Balloon balloon = contraption.Balloon_loaded;
        Assert.True(prince.IsInState("spawn"));
        prince.GetComponentInChildren<BalloonCollisionData>().handleCollisionWithBalloon(balloon);
        player.Command("wait 2");
        // 2 s after the hit the prince has ended his spawn and reached growth stage 1.
        Assert.Equal(1, prince.GrowthStage);
    }

    // The survival scene's track pieces: a curve's crossings of a line are those on its own
    // segment, and a track's segments set before it wakes are kept.
    [Fact]
    public void TrackPiecesKeepTheirSegmentsAndFindCrossingsOnTheirOwnSegment()
    {
        TestSupport.NewPlayer("bb", "BB_Survival_01");
        TrackPoints points = Find<TrackPoints>("100_GameplayLayer/TrackPoints");
        // The first segment's y dips from -6 to about -6.28 and back: -6.1 is crossed twice.
        var times = points.getAxisIntersections(0, 0, 6.1f);
        Assert.Equal(2, times.Count);
        // Both crossings fall in the first third of the parameter range.
        Assert.All(times, t => Assert.InRange(t, 0.0, 1 / 3.0));

        GameObject go = new GameObject("Track");
        // Segments assigned while the object is inactive are still the only segment after it
        // wakes.
        go.SetActive(false);
        SegmentedTrack track = go.AddComponent<SegmentedTrack>();
        track.segments = new System.Collections.Generic.List<TrackSegment> { go.AddComponent<TrackSegment>() };
        go.SetActive(true);
        Assert.Single(track.segments);
    }

    [Fact]
    public void TheAutoFillPumpFillsUntilTappedAndABalloonPutsOutTheBurningFlower()
    {
        Player player = StartLevel("BB_Flowers_01");
        player.Command("wait 0.4");
        Balloon balloon = Find<Contraption>("Contraption").Balloon_loaded;
        // The pump fills on its own: volume passes 3 by 0.4 s. A tap stops it, and the volume then
        // holds for 1 s.
        Assert.True(balloon.Volume > 3f);
        player.Command("tap StagedPump");
        player.Command("wait 0.2");
        float volume = balloon.Volume;
        player.Command("wait 1");
        Assert.Equal(volume, balloon.Volume);

        Character_FlowerPlantoid flower = Find<Character_FlowerPlantoid>("100_GameplayLayer/Flower2");
        Assert.True(flower.IsInState("burning"));
        // The flicked balloon puts out Flower2 and removes its burning condition.
        Flick(player, 110, 50);
        player.Command("wait 1.5");
        Assert.False(flower.IsInState("burning"));
        Assert.Null(flower.GetComponent<Condition_Burning>());
    }
}
