// WW, the restaurant: scene "Game" (GameController with the stations, seats, sink, waiter, UI and
// help popup it finds by name, and its inspector prefabs: customer, dish, chef, station reveal,
// bonus feedback, level complete), scene "Tutorial" (Controller_Tutorial's panels under the Canvas,
// buttons wired to its handlers) and the levels that LevelManager keeps on StaticGlobals.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The restaurant is laid out on fixed coordinates: stations in a row at y 3.5, seats in a row at y
/// -2.5, the sink to the right and the waiter between them at y 1.8. Target gives every station,
/// seat and sink a Waypoint child, placed by the row the object is in, and stores it as the
/// object's actionWaypoint. Prefabs are made once through EngineHost.BuildAsset and stored on the
/// controller or on each station. The tutorial builds numbered panels and wires each button to the
/// Controller_Tutorial method for its step.
/// </summary>
public static class WW
{
    // Station objects in the order GameController reveals them (any-mood first), with their emotions.
    static readonly string[] StationNames = { "All", "Happy", "Sad", "Angry", "Surprised", "Fearful", "Disgusted", "Contemptuous" };
    /// <summary>
    /// Read in step with StationNames: index 0, "All", pairs with Emotion.MAX, which stands for any
    /// mood here and in EmotionScores.
    /// </summary>
    static readonly Customer.Emotion[] StationEmotions =
    {
        Customer.Emotion.MAX, Customer.Emotion.Happy, Customer.Emotion.Sad, Customer.Emotion.Angry,
        Customer.Emotion.Surprised, Customer.Emotion.Fearful, Customer.Emotion.Disgusted, Customer.Emotion.Contemptuous
    };
    /// <summary>
    /// Seat objects are named 1 to SeatCount, the same numbers Levels puts in availableSeats.
    /// </summary>
    const int SeatCount = 6;

    // The levels on StaticGlobals: each adds an emotion (and so reveals its station), a seat and a
    // customer at a time.
    public static void Levels(GameObject staticGlobals)
    {
        Transform parent = Kit.Obj("Levels", staticGlobals.transform).transform;
        // For example, level 1 (i = 0) has 5 emotions, seats 1 to 4, 2 concurrent customers,
        // averageTimeForNewCustomer 10 and intensity weights 50, 30, 20, 0; level 3 (i = 2) has 7
        // emotions, seats 1 to 6, 4 customers, 6 and weights 30, 30, 20, 20.
        Level[] levels = new Level[3];
        for (int i = 0; i < levels.Length; i++)
        {
            Level level = Kit.Obj((i + 1).ToString(), parent).AddComponent<Level>();
            level.duration = 120f;
            level.numAvailableEmotions = 5 + i;
            level.availableSeats = new int[4 + i];
            for (int s = 0; s < level.availableSeats.Length; s++)
            {
                // Seat numbers start at 1 to match the seat object names made in Game.
                level.availableSeats[s] = s + 1;
            }
            level.concurrentCustomers = 2 + i;
            level.averageTimeForNewCustomer = 10f - 2f * i;
            level.pointValues = new Level.PointValues();
            // Each row sums to 100: the first weight drops by 10 per level and the fourth rises by
            // 10, while the last two stay 0.
            level.emotionIntensityProbabilities = new float[] { 50f - 10f * i, 30f, 20f, 10f * i, 0f, 0f };
            levels[i] = level;
        }
        // LevelManager gets the levels in build order, with the object named "1" first.
        staticGlobals.AddComponent<LevelManager>().levels = levels;
    }

    public static void Game()
    {
        Kit.StaticGlobals();
        Kit.MainCamera();

        GameController controller = Kit.Obj("GameController").AddComponent<GameController>();
        controller.gameObject.AddComponent<CustomerSpawner>();
        Mesh("TimeUpText", controller.transform, Vector3.zero);
        controller.emotionScores = EmotionScores();
        controller.customerPrefab = CustomerPrefab();
        controller.stationRevealPrefab = Popup<StationReveal>("StationReveal", "Text");
        controller.levelCompletePrefab = Popup<LevelComplete>("LevelComplete", "Title", "ServedText");
        controller.bonusFeedbackPrefab = BonusFeedbackPrefab();

        // One dish prefab and one chef prefab are made here and shared by all eight stations.
        Dish dish = DishPrefab();
        Chef chef = ChefPrefab();
        Transform stations = Kit.Obj("Stations").transform;
        for (int i = 0; i < StationNames.Length; i++)
        {
            // x = -5.25 + 1.5i spreads the eight stations evenly from -5.25 to 5.25, centred on 0.
            float x = -5.25f + 1.5f * i;
            Station station = Target<Station>(StationNames[i], stations, new Vector3(x, 3.5f, 0f), new Vector2(1.2f, 1f));
            station.emotion = StationEmotions[i];
            station.chefPrefab = chef;
            station.dishPrefab = dish;
            Mesh("Text", station.transform, Vector3.zero);
        }

        Transform seats = Kit.Obj("Seats").transform;
        for (int i = 1; i <= SeatCount; i++)
        {
            // Seats sit at x = -7 + 2i, from -5 for seat 1 to 5 for seat 6; the zero size tells
            // Target to add no collider.
            Target<Seat>(i.ToString(), seats, new Vector3(-7f + 2f * i, -2.5f, 0f), Vector2.zero);
        }

        // At y 0.5 the sink falls in Target's middle case, so its waypoint lands at (4.7, 0.5).
        Target<Sink>("Sink", null, new Vector3(6f, 0.5f, 0f), new Vector2(1f, 1f));
        // The waiter starts at 1.8, the same height as the station waypoints.
        Kit.Obj("Waiter").AddComponent<Waiter>().transform.position = new Vector3(0f, 1.8f, 0f);

        Transform ui = Kit.Obj("UI").transform;
        Mesh("Timer", ui, new Vector3(5.5f, 4.5f, 0f)).gameObject.AddComponent<Timer>();
        LevelDisplay levelDisplay = Kit.Obj("LevelDisplay", ui).AddComponent<LevelDisplay>();
        levelDisplay.transform.position = new Vector3(-5.5f, 4.5f, 0f);
        Mesh("Title", levelDisplay.transform, Vector3.zero);
        ServiceMeter serviceMeter = Kit.Obj("ServiceMeter", ui).AddComponent<ServiceMeter>();
        serviceMeter.transform.position = new Vector3(0f, 4.5f, 0f);
        Mesh("Text", serviceMeter.transform, Vector3.zero);
        Transform pickEmotion = Kit.Obj("PickEmotionDisplay", ui).transform;
        pickEmotion.position = new Vector3(0f, 7f, 0f);
        Mesh("Text", pickEmotion, Vector3.zero);

        HelpPopup help = Kit.Obj("HelpPopup").AddComponent<HelpPopup>();
        help.transform.position = new Vector3(-1f, -4.2f, 0f);
        Mesh("HelpText", help.transform, Vector3.zero);
    }

    public static void Tutorial()
    {
        Kit.StaticGlobals();
        Kit.Obj("EventSystem").AddComponent<EventSystem>();
        Kit.MainCamera();
        Controller_Tutorial c = Kit.Obj("Controller_Tutorial").AddComponent<Controller_Tutorial>();
        Transform canvas = Kit.Canvas();

        // Step 1 shows no Any Mood station and, by TutorialPanel's rule, no served count.
        Transform p1 = TutorialPanel(canvas, "1", false);
        Kit.Button("Button_Next", p1, c.Tut1ButtonClicked, "Next");

        Transform p1_5 = TutorialPanel(canvas, "1_5", true);
        Kit.Button("Button", p1_5, c.Tut1_5ButtonClicked, "Begin tutorial");
        // Each info button toggles its own Text child; Find relies on Kit.Button giving the button
        // a child named Text, since a null result would throw on .gameObject.
        foreach (string info in new[] { "Waiter", "Sink", "LevelTimer", "Stations", "AnyMood", "Customer", "CustomerSatisfaction" })
        {
            Button button = Kit.Button("Info_" + info, p1_5, null, "");
            GameObject text = button.transform.Find("Text").gameObject;
            // text is declared inside the loop, so each listener keeps the text of its own button.
            button.onClick.AddListener(() => c.toggleVisibility(text));
            // Info texts start hidden, and each first shows on its button's click.
            text.SetActive(false);
        }
        Kit.Button("Button", TutorialPanel(canvas, "2", true), c.Tut2ButtonClicked, "OK");
        Kit.Button("Customer", TutorialPanel(canvas, "3", true), c.Tut3ButtonClicked);

        // Step 4 leaves out the panel's plain Happy station because it adds a Happy station button
        // of its own next.
        Transform p4 = TutorialPanel(canvas, "4", false, false);
        Kit.Text("Text_Happy", Kit.Button("HappyStation", p4, c.Tut4ButtonClicked).transform, "Happy");
        Kit.Text("Text_PickTheDish", p4, "");

        // Steps 4_5 and 6_5 get no button here, only what TutorialPanel gives them.
        TutorialPanel(canvas, "4_5", true);
        Kit.Button("Dish", TutorialPanel(canvas, "5", false), c.Tut5ButtonClicked);
        Kit.Button("Customer", TutorialPanel(canvas, "6", false), c.Tut6ButtonClicked);
        TutorialPanel(canvas, "6_5", false);
        Kit.Button("Dish", TutorialPanel(canvas, "7", false), c.Tut7ButtonClicked);
        Kit.Button("Sink", TutorialPanel(canvas, "8", false), c.Tut8ButtonClicked);

        Transform p9 = TutorialPanel(canvas, "9", false);
        Kit.Button("Button_Play", p9, c.Tut9ButtonClicked, "Play now");
        Kit.Button("Button_Restart", p9, c.RestartButtonClicked, "Restart tutorial");
    }

    // A tutorial panel: its popup text, the Happy station (and the Any Mood one), the served count.
    static Transform TutorialPanel(Transform canvas, string step, bool anyMood, bool happyStation = true)
    {
        Transform panel = Kit.Panel("Tutorial_Panel_" + step, canvas);
        Kit.Text("Popup_Text", panel, "");
        if (happyStation)
        {
            Kit.Text("Text_Happy", Kit.Panel("HappyStation", panel), "Happy");
        }
        if (anyMood)
        {
            Kit.Text("Text_AnyMood", Kit.Panel("AnyMoodStation", panel), "Any Mood");
        }
        // Every step except "1" gets the served count.
        if (step != "1")
        {
            Kit.Text("Text_Served", panel, "");
        }
        return panel;
    }

    // Rows: the customer's emotion; columns: the station's (the last is any mood). 3 great for the
    // same emotion, 2 good for any mood, 1 ok for an emotion often taken for it, 0 wrong.
    static GameController.EmotionScore[] EmotionScores()
    {
        // close[c] lists the station columns that earn 1 point for a customer in row c; there are
        // seven rows, so row 7 gets only 3 or 2 points.
        int[][] close =
        {
            new int[0], new int[0], new[] { 5 }, new[] { 4 }, new[] { 3 }, new[] { 2, 6 }, new[] { 5 }
        };
        GameController.EmotionScore[] table = new GameController.EmotionScore[8];
        for (int c = 0; c < table.Length; c++)
        {
            table[c] = new GameController.EmotionScore();
            for (int s = 0; s < 8; s++)
            {
                bool ok = c < close.Length && System.Array.IndexOf(close[c], s) >= 0;
                // The checks run in order: the same index gives 3, otherwise the any-mood column
                // gives 2, otherwise a close column gives 1, otherwise 0; for example, row 5
                // scores 1 at columns 2 and 6, and row 2 scores 1 at column 5.
                table[c].scores[s] = c == s ? 3 : s == (int)Customer.Emotion.MAX ? 2 : ok ? 1 : 0;
            }
        }
        return table;
    }

    static Customer CustomerPrefab()
    {
        return EngineHost.BuildAsset(() =>
        {
            GameObject go = Kit.Obj("Customer");
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<BoxCollider2D>().size = new Vector2(1f, 1.5f);
            go.AddComponent<CustomerAnimator>();
            GameObject meter = Kit.Obj("Meter", go.transform);
            // The meter sits up and to the right of the customer, at local (0.8, 0.6).
            meter.transform.localPosition = new Vector3(0.8f, 0.6f, 0f);
            meter.AddComponent<CustomerMeter>();
            Mesh("StarMeter", meter.transform, Vector3.zero).gameObject.AddComponent<StarMeter>();
            Kit.Obj("Shadow", go.transform).AddComponent<SpriteRenderer>();
            // The Customer component is added last, after its meter, star meter and shadow
            // children already exist.
            return go.AddComponent<Customer>();
        });
    }

    // The dish's eating clip sets how long a customer eats.
    static Dish DishPrefab()
    {
        return EngineHost.BuildAsset(() =>
        {
            GameObject go = Kit.Obj("Dish");
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.6f);
            go.AddComponent<DishAnimator>().clips = new[] { new SpriteAnimator.Clip { name = "eat", length = 4f } };
            return go.AddComponent<Dish>();
        });
    }

    // The chef's clip sets how long a dish cooks.
    static Chef ChefPrefab()
    {
        return EngineHost.BuildAsset(() =>
        {
            GameObject go = Kit.Obj("Chef");
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<ChefAnimator>().clips = new[]
            {
                new SpriteAnimator.Clip { name = "horizontal", length = 2f },
                new SpriteAnimator.Clip { name = "vertical", length = 2f }
            };
            return go.AddComponent<Chef>();
        });
    }

    static BonusFeedback BonusFeedbackPrefab()
    {
        return EngineHost.BuildAsset(() =>
        {
            GameObject go = Kit.Obj("BonusFeedback");
            Transform satisfaction = Kit.Obj("Satisfaction", go.transform).transform;
            Mesh("StarMeter", satisfaction, Vector3.zero).gameObject.AddComponent<StarMeter>();
            // The sign text starts as "+".
            Mesh("PlusOrMinusText", satisfaction, Vector3.zero).text = "+";
            Mesh("FeedbackText", go.transform, Vector3.zero);
            return go.AddComponent<BonusFeedback>();
        });
    }

    // A popup tapped to go on: a collider over the middle of the screen and its texts.
    static T Popup<T>(string name, params string[] texts) where T : Component
    {
        return EngineHost.BuildAsset(() =>
        {
            GameObject go = Kit.Obj(name);
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<BoxCollider2D>().size = new Vector2(4f, 3f);
            foreach (string text in texts)
            {
                Mesh(text, go.transform, Vector3.zero);
            }
            // T is added after the text meshes named in texts, for example "Title" and
            // "ServedText" for LevelComplete.
            return go.AddComponent<T>();
        });
    }

    // A place the waiter acts on, with its waypoint 1.3 units toward the aisle (y = 0.5 to 1.8).
    static T Target<T>(string name, Transform parent, Vector3 position, Vector2 collider) where T : ActionTargetObject
    {
        GameObject go = Kit.Obj(name, parent);
        go.transform.position = position;
        go.AddComponent<SpriteRenderer>();
        // A zero size means no collider at all, as used for the seats.
        if (collider != Vector2.zero)
        {
            go.AddComponent<BoxCollider2D>().size = collider;
        }
        T target = go.AddComponent<T>();
        Waypoint waypoint = Kit.Obj("Waypoint", go.transform).AddComponent<Waypoint>();
        // The object's height picks the waypoint: above y 1 it moves to y 1.8, below y 0 to y 0,
        // and in between 1.3 to the left; for example, a station at (-5.25, 3.5) gets (-5.25,
        // 1.8).
        waypoint.transform.position = position.y > 1f ? new Vector3(position.x, 1.8f, 0f)
            : position.y < 0f ? new Vector3(position.x, 0f, 0f) : new Vector3(position.x - 1.3f, position.y, 0f);
        target.actionWaypoint = waypoint;
        return target;
    }

    static TextMesh Mesh(string name, Transform parent, Vector3 localPosition)
    {
        GameObject go = Kit.Obj(name, parent);
        // The position is local to the parent, so Vector3.zero puts the text right on its parent.
        go.transform.localPosition = localPosition;
        return go.AddComponent<TextMesh>();
    }
}
