/*
 * Drives the game through a Player that takes text commands such as click, tap and wait, then
 * checks scene objects, component states and the command output. startGame clicks through the
 * tutorial panels with the shared Steps list and presses play, and takeOrder polls until a
 * customer is ready to order. Most tests depend on the order and timing of these commands, since
 * each wait lets game time pass before the next check. The last tests build a SoundManager_WW,
 * LevelEvent_LevelEnd_WW or ConfusionDetector directly, with no full level.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class WWTests
{
    /// <summary>
    /// Joined with a Steps entry this forms a click command, e.g. "click Canvas/Tutorial_Panel_" +
    /// "1/Button_Next".
    /// </summary>
    private const string Panel = "click Canvas/Tutorial_Panel_";

    // The tutorial's panels as a user steps through them, from the first to the last.
    private static readonly string[] Steps = { "1/Button_Next", "1_5/Button", "2/Button", "3/Customer", "4/HappyStation", "wait 2", "5/Dish", "6/Customer", "wait 4", "7/Dish", "8/Sink" };

    // WW from the front end: its first scene, the tutorial, stepped through to its play button.
    private static Player startGame()
    {
        Player player = TestSupport.PlayGame("ww");
        foreach (string step in Steps)
        {
            // Entries starting with "wait" go through unchanged, e.g. "wait 2"; all others get the
            // Panel prefix.
            player.Command(step.StartsWith("wait") ? step : Panel + step);
        }
        player.Command(Panel + "9/Button_Play");
        player.Command("wait 0.1");
        return player;
    }

    private static GameController controller()
    {
        return GameObject.Find("GameController").GetComponent<GameController>();
    }

    private static Waiter waiter()
    {
        return GameObject.Find("Waiter").GetComponent<Waiter>();
    }

    // Waits for a customer who has not ordered yet, and takes the order.
    private static Customer takeOrder(Player player)
    {
        Customer customer = null;
        // Polls at most 40 times with a 1 second wait each, so up to 40 seconds of game time; if
        // no customer reaches "menu" by then, customer stays null and the tap line throws on
        // customer.name.
        for (int i = 0; i < 40 && customer == null; i++)
        {
            player.Command("wait 1");
            customer = controller().Customers.Find(c => c.IsInState("menu"));
        }
        player.Command("tap " + customer.name);
        // Waits up to 30 × 0.1 = 3 seconds for the tapped customer to reach "order", and the
        // assert below fails if it never does.
        for (int i = 0; i < 30 && !customer.IsInState("order"); i++)
        {
            player.Command("wait 0.1");
        }
        Assert.True(customer.IsInState("order"));
        return customer;
    }

    [Fact]
    public void ALevelRevealsItsStationAndCustomersAreServedWashedUpOrWalkOut()
    {
        Player player = startGame();
        // Right after startGame the level starts in "reveal", with the Fearful station ready and
        // the Disgusted one closed.
        Assert.True(controller().IsInState("reveal"));
        Assert.True(GameObject.Find("Stations/Fearful").GetComponent<Station>().IsInState("ready"));
        Assert.True(GameObject.Find("Stations/Disgusted").GetComponent<Station>().IsInState("closed"));
        // Tapping the reveal moves the controller to "play", as seen in the command output, and
        // removes the reveal object.
        Assert.Contains("GameController: play", player.Command("tap StationReveal(Clone)"));
        Assert.Null(GameObject.Find("StationReveal(Clone)"));

        Customer customer = takeOrder(player);
        Seat seat = customer.getSeat();
        // The seat's name, read as an integer, must be one of the level's availableSeats;
        // Convert.ToInt32 throws if the name is not numeric.
        Assert.Contains(System.Convert.ToInt32(seat.name), controller().CurrentLevel.availableSeats);
        Assert.True(waiter().IsInState("choosing"));
        // Tapping the station named for the customer's current emotion is the matching choice, and
        // the first bonus shows "Great".
        player.Command("tap Stations/" + customer.getCurrentEmotion());
        Assert.True(customer.IsInState("wait"));
        Assert.Equal("Great", controller().bonuses[0].transform.Find("FeedbackText").GetComponent<TextMesh>().text);
        // After 2.5 seconds the dish is tapped and, a second later, the waiter holds it as a ready
        // dish.
        player.Command("wait 2.5");
        player.Command("tap Dish(Clone)");
        player.Command("wait 1");
        Assert.True(waiter().isHoldingReadyDish());

        // Three taps on a station with a full dish in hand bring the help; serving takes it away.
        for (int i = 0; i < 3; i++)
        {
            player.Command("tap Stations/All");
        }
        HelpPopup help = GameObject.Find("HelpPopup").GetComponent<HelpPopup>();
        Assert.True(help.IsInState("Show"));
        player.Command("tap " + customer.name);
        player.Command("wait 1");
        Assert.True(customer.IsInState("eat"));
        Assert.True(help.IsInState("Hide"));

        // After eating, the customer is gone from the list and counted as served, yet the seat
        // still reports not empty and a Dish(Clone) remains to carry to the sink.
        player.Command("wait 4.5");
        Assert.DoesNotContain(customer, controller().Customers);
        Assert.Equal(1, controller().getServiceMeter().CustomersServed);
        Assert.False(seat.isEmpty());
        player.Command("tap Dish(Clone)");
        player.Command("wait 1.5");
        Assert.True(waiter().isHoldingDish());
        player.Command("tap Sink");
        player.Command("wait 1.5");
        Assert.False(waiter().isHoldingDish());
        Assert.Null(GameObject.Find("Dish(Clone)"));

        // A second customer in "menu" is left alone for 30 seconds; Unity's overloaded == makes a
        // destroyed object equal null, which Assert.Null on the reference would not see.
        Customer ignored = controller().Customers.Find(c => c.IsInState("menu"));
        Assert.NotNull(ignored);
        player.Command("wait 30");
        Assert.True(ignored == null);
        Assert.True(GameDataTracker.Get().customersLeftThisLevel >= 1);
    }

    [Fact]
    public void TheTimerEndsEachLevelAndTheLastSavesTheCompletionAndGoesBackToTheFrontEnd()
    {
        Player player = startGame();
        // Levels run "1", "2", "3" in order; wait 121 runs past each level's timer, which moves
        // the controller to "finish" with time scale 0.
        foreach (string level in new[] { "1", "2", "3" })
        {
            Assert.Equal(level, controller().CurrentLevel.name);
            player.Command("tap StationReveal(Clone)");
            Assert.Contains("GameController: finish", player.Command("wait 121"));
            Assert.Equal(0f, Time.timeScale);
            Assert.NotNull(GameObject.Find("GameController/TimeUpText"));
            // 3.5 seconds later the synopsis state is reached, and tapping LevelComplete moves on
            // to the next level.
            Assert.Contains("GameController: synopsis", player.Command("wait 3.5"));
            player.Command("tap LevelComplete(Clone)");
            player.Command("wait 0.1");
        }

        GameObject globals = GameObject.Find("StaticGlobals");
        GameInfo gameInfo = globals.GetComponent<GameInfo>();
        // After the third level the scene is RotateToVertical, set to move on to Common_FrontEnd,
        // with the level manager back at level "1".
        Assert.Equal("RotateToVertical", Application.loadedLevelName);
        Assert.Equal("Common_FrontEnd", gameInfo.TransitionToScene);
        Assert.True(gameInfo.CompletedGameWW);
        // The completion flag must also be in the save file, read as text from the data path under
        // the manager's filename.
        Assert.Contains("<completedGameWW>true</completedGameWW>", File.ReadAllText(Path.Combine(TestSupport.DataPath, globals.GetComponent<GameDataManager>().filename)));
        Assert.Equal("1", globals.GetComponent<LevelManager>().getCurrentLevel().name);
        // Another 1.1 seconds loads the front end.
        player.Command("wait 1.1");
        Assert.Equal("Common_FrontEnd", Application.loadedLevelName);
        // The game's language change, where no stations are, changes nothing.
        GameController.ChangeLanguage();
    }

    [Fact]
    public void TheMusicStartsAgainAfterAStopAndAStoppedLoopLeavesItsSoundPlayingOnce()
    {
        // A player with no scene played; the sound manager sits on a new object and gets fresh
        // clips, and after 0.1 seconds each clip has an AudioSource on that object, which First
        // finds by clip or throws if none matches.
        Player player = TestSupport.NewPlayer("ww");
        SoundManager_WW sound = new GameObject("Sounds").AddComponent<SoundManager_WW>();
        sound.playEffects = true;
        sound.playBackgroundMusic = true;
        sound.backgroundLevelMusic = new AudioClip();
        sound.backgroundMenuMusic = new AudioClip();
        sound.TimerTick = new AudioClip();
        player.Command("wait 0.1");
        AudioSource music = sound.GetComponents<AudioSource>().First(s => s.clip == sound.backgroundLevelMusic);
        AudioSource menu = sound.GetComponents<AudioSource>().First(s => s.clip == sound.backgroundMenuMusic);
        AudioSource tick = sound.GetComponents<AudioSource>().First(s => s.clip == sound.TimerTick);

        // The level music stopped and at once started again plays on at its volume.
        sound.StartBackgroundMusic();
        player.Command("wait 1.5");
        sound.StopBackgroundMusic();
        player.Command("wait 0.2");
        sound.StartBackgroundMusic();
        player.Command("wait 2");
        Assert.True(music.isPlaying);
        // After stop and restart the level music must be back at volume 0.5, not left at a faded
        // level.
        Assert.Equal(0.5f, music.volume);

        // The menu music faded out by the level music plays at its volume when the menu starts again.
        sound.StartMenuMusic();
        Assert.True(menu.isPlaying);
        Assert.Equal(0.5f, menu.volume);

        // After a loop of the tick is stopped, the tick played once ends with its clip.
        sound.PlayLoop(SoundManager_WW.SoundType.TimerTick);
        sound.StopLoop(SoundManager_WW.SoundType.TimerTick);
        sound.PlaySound(SoundManager_WW.SoundType.TimerTick);
        // PlaySound starts the tick after its loop was stopped, and 1.5 seconds later it has
        // ended, so it is not still looping.
        Assert.True(tick.isPlaying);
        player.Command("wait 1.5");
        Assert.False(tick.isPlaying);
    }

    [Fact]
    public void TheTutorialShowsEveryPanelInOrderRestartsAndPlaysTheGame()
    {
        Player player = TestSupport.PlayGame("ww");
        // After Steps[i] the panel shown is panels[i], one ahead: "1/Button_Next" leads to 1_5,
        // and the "wait 2" after "4/HappyStation" leads to 4_5; both arrays hold 11 entries.
        string[] panels = { "1_5", "2", "3", "4", "4_5", "5", "6", "6_5", "7", "8", "9" };
        for (int run = 0; run < 2; run++)
        {
            for (int i = 0; i < Steps.Length; i++)
            {
                string shown = player.Command(Steps[i].StartsWith("wait") ? Steps[i] : Panel + Steps[i]);
                Assert.Contains("Controller_Tutorial: tutorial" + panels[i], shown);
                // Exactly one child of Canvas may be active at each step.
                Assert.Single(GameObject.Find("Canvas").transform.Cast<Transform>(), t => t.gameObject.activeSelf);
                Assert.NotNull(GameObject.Find("Canvas/Tutorial_Panel_" + panels[i]));
            }
            // On the first run the restart button brings back panel 1, so the same steps are
            // checked again; the second run ends with play, which starts in "reveal".
            if (run == 0)
            {
                player.Command(Panel + "9/Button_Restart");
                Assert.Contains("Controller_Tutorial: tutorial1", player.Command("wait 0.1"));
                Assert.NotNull(GameObject.Find("Canvas/Tutorial_Panel_1"));
            }
        }
        player.Command(Panel + "9/Button_Play");
        Assert.Contains("GameController: reveal", player.Command("wait 0.1"));
    }

    [Fact]
    public void TheLevelsEventsReachTheLogCollectionHost()
    {
        Player player = startGame();
        player.Command("tap StationReveal(Clone)");
        Customer customer = takeOrder(player);
        // One order is taken and the All station tapped; wait 125 then outlasts the level timer,
        // and forceBatch sends the logged events.
        player.Command("tap Stations/All");
        player.Command("wait 2.5");
        player.Command("tap Dish(Clone)");
        player.Command("wait 125");
        Logger logger = GameObject.Find("StaticGlobals").GetComponent<Logger>();
        logger.forceBatch();
        player.Command("wait 0.1");

        List<Hashtable> messages = new List<Hashtable>();
        // Fetched from the log host as a list of batches, each a list of message tables.
        foreach (ArrayList batch in (ArrayList)TestSupport.Get("/log.service.example/sessions/" + logger.ActiveSession.SessionId + "/batches"))
        {
            messages.AddRange(batch.Cast<Hashtable>());
        }
        List<string> types = messages.ConvertAll(m => (string)m["messageType"]);
        // The last StartLevel message must name level "1".
        Assert.Equal("1", messages.FindLast(m => (string)m["messageType"] == "LevelEvent_StartLevel")["levelName"]);
        string[] expected = { "LevelEvent_StartLevel", "CustomerEvent_CustomerArrives", "CustomerEvent_CustomerTouched",
            "CustomerEvent_CustomerEmotionDisplayed", "LevelEvent_EmotionChosen", "LevelEvent_MakeDishBegin",
            "CustomerEvent_CustomerDishSelected", "LevelEvent_MakeDishEnd", "LevelEvent_DishTouched", "LevelEvent_PickedUpFullDish", "CustomerEvent_CustomerFailed", "LevelEvent_LevelEnd" };
        // Each expected type is searched from the index of the one before, starting at the last
        // StartLevel, so order is enforced: if StartLevel is at 5, CustomerArrives must be at 5 or
        // later, and so on.
        int at = types.LastIndexOf("LevelEvent_StartLevel");
        foreach (string type in expected)
        {
            at = types.IndexOf(type, at);
            Assert.True(at >= 0, type + " missing or out of order in " + string.Join(", ", types));
        }
        // Touch events only need to appear somewhere, in any order.
        Assert.Contains("GameEvent_Touch", types);

        // An end event made empty holds a table of emotion stats, filled in once or again.
        LevelEvent_LevelEnd_WW end = new LevelEvent_LevelEnd_WW();
        Assert.Empty(end.EmotionStats);
        foreach (int served in new[] { 1, 2 })
        {
            // Called twice with Happy at 1 and then 2; the result is 2, not 3, so the second
            // call's value replaces the first.
            end.addLevelEndParams(10f, 2f, 1, served, "won", 3, 1, new Hashtable { { "Happy", served } });
        }
        Assert.Equal(2, end.EmotionStats["Happy"]);
    }

    [Fact]
    public void AStationScoresTheOrderByTheEmotionScoresTier()
    {
        Player player = startGame();
        player.Command("tap StationReveal(Clone)");
        Level.PointValues points = controller().CurrentLevel.pointValues;
        // Tier t makes the station use expected[t]: 0 wrong, 1 ok, 2 good, 3 great, and 4 gives no
        // change.
        float[] expected = { points.wrongDishBonus, points.okDishBonus, points.goodDishBonus, points.greatDishBonus, 0f };
        for (int tier = 0; tier < expected.Length; tier++)
        {
            Customer customer = takeOrder(player);
            // Sets the Sad entry in the row for the customer's current emotion, so tapping Sad
            // scores at this tier; e.g. tier 2 must raise the meter by goodDishBonus, checked to 3
            // decimal places.
            controller().emotionScores[(int)customer.getCurrentEmotion()].scores[(int)Customer.Emotion.Sad] = tier;
            float before = customer.Meter.getValue();
            player.Command("tap Stations/Sad");
            Assert.Equal(before + expected[tier], customer.Meter.getValue(), 3);
        }
    }

    [Fact]
    public void TheWaiterCarriesAReadyDishAloneOrAStackOfEmptyOnes()
    {
        Player player = startGame();
        Dish prefab = GameObject.Find("Stations/Happy").GetComponent<Station>().dishPrefab;
        // Three copies of the Happy station's dish prefab; two are set to "empty", and the third,
        // left as made, is taken as ready when picked up.
        Dish empty = Object.Instantiate(prefab), otherEmpty = Object.Instantiate(prefab), ready = Object.Instantiate(prefab);
        player.Command("wait 0.1");
        empty.GotoState("empty");
        otherEmpty.GotoState("empty");

        waiter().pickupDish(empty);
        player.Command("wait 2");
        // Holding one empty dish, the waiter may add another empty one but not the same one again
        // or a ready dish.
        Assert.False(waiter().canHoldDish(empty));
        Assert.False(waiter().canHoldDish(ready));
        Assert.True(waiter().canHoldDish(otherEmpty));

        waiter().washDish(GameObject.Find("Sink").GetComponent<Sink>());
        player.Command("wait 2");
        // After washing, a ready dish is carried alone: no empty dish can join it.
        waiter().pickupDish(ready);
        player.Command("wait 2");
        Assert.True(waiter().isHoldingReadyDish());
        Assert.False(waiter().canHoldDish(otherEmpty));
    }

    [Fact]
    public void ConfusionHintsComeOnTheThirdMistakeAndStopOnceTheRightThingIsDone()
    {
        ConfusionDetector detector = new ConfusionDetector();
        // Each mistake counter gives its hint on the third call; the matching right action returns
        // that hint once and resets the count, so the next mistake returns "" again.
        Assert.Equal("", detector.ignoredCustomer());
        Assert.Equal("", detector.ignoredCustomer());
        Assert.Equal(detector.IGNORING_CUSTOMERS, detector.ignoredCustomer());
        Assert.Equal(detector.IGNORING_CUSTOMERS, detector.servedCustomer());
        Assert.Equal("", detector.ignoredCustomer());

        Assert.Equal("", detector.fullDishMisclick());
        Assert.Equal("", detector.fullDishMisclick());
        Assert.Equal(detector.HOLDING_FULL_DISH, detector.fullDishMisclick());
        Assert.Equal(detector.HOLDING_FULL_DISH, detector.fullDishServed());
        Assert.Equal("", detector.fullDishMisclick());
        // Washing after the reset gives no hint.
        Assert.Equal("", detector.fullDishWashed());

        // pickedUpFullDish resets the dishMade count, so two more dishMade calls reach only 2 and
        // return ""; a new detector gives its hint on the third dishMade.
        Assert.Equal("", detector.dishMade());
        Assert.Equal("", detector.pickedUpFullDish());
        detector.dishMade();
        Assert.Equal("", detector.dishMade());
        ConfusionDetector other = new ConfusionDetector();
        other.dishMade();
        other.dishMade();
        Assert.Equal(other.NOT_PICKING_UP_FULL_DISHES, other.dishMade());

        Assert.Equal("", detector.emptyDishMisclick());
        Assert.Equal("", detector.emptyDishMisclick());
        Assert.Equal(detector.HOLDING_EMPTY_DISH, detector.emptyDishMisclick());
        Assert.Equal(detector.HOLDING_EMPTY_DISH, detector.emptyDishWashed());
        Assert.Equal("", detector.emptyDishMisclick());
    }
}
