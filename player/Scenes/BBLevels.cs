// BB's level scenes: the first level "Tutorial_Flick_Flowers" and one plain level of each level
// controller kind. Each holds the level frame (BBKit.Level), a launcher and its level's objects.
using System.Collections.Generic;
using UnityEngine;

public static class BBLevels
{
    // Flowers: water the flowers on the track before the clock runs out.
    public static void TutorialFlickFlowers()
    {
        LevelController_Flowers lc = BBKit.Level<LevelController_Flowers>(1, "000_01_MainMenu");
        lc.visibleName = "Tutorial_Flick_Flowers";
        lc.countdownTime = 90f;
        BBKit.Launcher();
        Transform layer = GameObject.Find("100_GameplayLayer").transform;
        lc.flowers.Add(BBKit.Flower("Flower", layer, 0.6f));
    }

    // Defense: waves of fighters, puffers and a charger come down the track at the castle gates;
    // the level is won when every wave is spawned and beaten, lost when the gates fall.
    public static void Defense()
    {
        LevelController_Defense lc = BBKit.Level<LevelController_Defense>(2, "000_01_MainMenu");
        lc.castleGatesObjectName = "CastleGates";
        lc.spawnerObjectName = "Spawners";
        BBKit.Launcher();
        Transform layer = GameObject.Find("100_GameplayLayer").transform;
        BBKit.Building<CastleGates>("CastleGates", null, 0.05f, Attribute_Character.Team.Liquonian, 10, 30f);
        BBKit.Building<Building_Campfire>("Campfire", layer, 0.3f, Attribute_Character.Team.Neutral, 5, 5f);
        BBKit.Tower("Tower", layer, 0.45f);
        BlockerPlantoid(layer, 0.2f);

        List<Character> types = new List<Character>
        {
            BBKit.Unit<Character_Infantry, AIController_Infantry, AnimController_Infantry>("Fighter", 3f, 5, 2f),
            BBKit.Unit<Character_Puffer, AIController_Puffer, AnimController_Puffer>("Puffer", 3f, 5, 2f),
            BBKit.Unit<Character_Imp_ala, AIController_Impala, AnimController_Imp_ala>("Charger", 3f, 5, 3f),
        };
        GameObject spawners = BBKit.Obj("Spawners");
        spawners.AddComponent<SpawnerController_NumAlive>();
        BBKit.Waves(spawners, types, new[] { 1f }, BBKit.Segment(0, 0f), BBKit.Segment(1, 1f), BBKit.Segment(2, 2f));
    }

    // Fire prince: the prince grows up on the track; put him out before his last stage, when he
    // explodes and the level is lost.
    public static void FirePrince()
    {
        GameObject go = BBKit.Obj("FirePrince");
        BBKit.TrackParts(go, 0.8f, Attribute_Character.Team.Combustible, 10, 10f, true, 2f);
        BBKit.Obj("DamageProgressBar", go.transform).AddComponent<ProgressBar>();
        go.AddComponent<MovementController>();
        Character_FirePrince prince = go.AddComponent<Character_FirePrince>();
        prince.trackAttributes = BBKit.OnTrack(0.8f, false, 0f);
        prince.attackBurning = BBKit.BurningTemplate();
        prince.growthStages = new Character_FirePrince.StageData[4];
        for (int i = 0; i < prince.growthStages.Length; i++)
        {
            prince.growthStages[i] = new Character_FirePrince.StageData { time = i == 0 ? 0f : 10f, maxHPBonus = 5f, scale = Vector3.one * (1f + i * 0.5f) };
        }
        go.AddComponent<AIController_FirePrince>();
        BBKit.Sprite(go);
        go.AddComponent<AnimController_FirePrince>();

        BBKit.Level<LevelController_FirePrince>(3, "000_01_MainMenu");
        BBKit.Launcher();
    }

    // Leaky bucket: fill the leaking buckets before the clock runs out.
    public static void LeakyBucket()
    {
        LevelController_LeakyBucket lc = BBKit.Level<LevelController_LeakyBucket>(4, "000_01_MainMenu");
        lc.countdownTime = 60f;
        BBKit.Launcher();
        Transform layer = GameObject.Find("100_GameplayLayer").transform;
        Building_LeakyBucket bucket = BBKit.Building<Building_LeakyBucket>("Bucket", layer, 0.55f, Attribute_Character.Team.Neutral, 4, 10f);
        bucket.progressMeterName = "100_GameplayLayer/Bucket/ProgressBar";
        bucket.waterLeakFrequency = 3f;
        bucket.waterLeakAmount = 1;
        BBKit.Sprite(BBKit.Obj("AnimatedSprite", bucket.transform), BBKit.Loop("idle"), BBKit.Loop("cheer"));
        lc.buckets.Add(bucket);

        // A second launcher: the catapult, flicked like the contraption.
        GameObject catapult = BBKit.Obj("Catapult", null, -3f, 2f, 0f);
        BBKit.Box(catapult, 3f, 3f);
        catapult.AddComponent<InputListener>();
        Catapult launcher = catapult.AddComponent<Catapult>();
        launcher.balloon_template = BBKit.BalloonPrefab();
        launcher.socket_launch = new Vector2(0f, 1f);
        Controller_Catapult controller = catapult.AddComponent<Controller_Catapult>();
        controller.flickAttributes = new Controller_Catapult.FlickAttributes();
        controller.dragAttributes = new Controller_Catapult.DragAttributes();
        catapult.AddComponent<Pauser>();
    }

    // Flowers: two flowers to water, and a campfire whose fire spreads to the flower beside it.
    public static void Flowers()
    {
        LevelController_Flowers lc = BBKit.Level<LevelController_Flowers>(5, "000_01_MainMenu");
        lc.countdownTime = 60f;
        BBKit.Launcher(true);
        Transform layer = GameObject.Find("100_GameplayLayer").transform;
        lc.flowers.Add(BBKit.Flower("Flower1", layer, 0.6f));
        lc.flowers.Add(BBKit.Flower("Flower2", layer, 0.85f));
        Building_Campfire campfire = BBKit.Building<Building_Campfire>("Campfire", null, 0.85f, Attribute_Character.Team.Combustible, 5, 5f);
        RainCloud(2f, 6f);
        Subobjective sub = BBKit.Obj("Subobjective").AddComponent<Subobjective>();
        sub.title = "Put out the campfire";
        sub.scoreAwarded = 20;
    }


    // A rain cloud: tapped, it rains its water down in drops.
    public static RainCloud RainCloud(float x, float y)
    {
        GameObject cloud = BBKit.Obj("RainCloud", null, x, y, 0f);
        BBKit.Box(cloud, 4f, 2f);
        cloud.AddComponent<InputListener>();
        Attribute_Basic water = cloud.AddComponent<Attribute_Basic>();
        water.waterMax = 10;
        water.waterInitial = 10;
        cloud.AddComponent<DropletGenerator>().dropletTemplate = BBKit.DropletPrefab(false);
        BBKit.Obj("ProgressBar", cloud.transform).AddComponent<ProgressBar>();
        cloud.AddComponent<Pauser>();
        return cloud.AddComponent<RainCloud>();
    }

    // A blocker plantoid: tapped with enough water, it spends it on a blocker that holds the
    // enemies up in front of it for a while.
    public static Character_BlockerPlantoid BlockerPlantoid(Transform parent, float alpha)
    {
        GameObject go = BBKit.Obj("BlockerPlantoid", parent);
        BBKit.TrackParts(go, alpha, Attribute_Character.Team.Plantoid, 10, 10f, true, 1.5f).waterInitial = 10;
        go.AddComponent<InputListener>();
        Character_BlockerPlantoid plantoid = go.AddComponent<Character_BlockerPlantoid>();
        plantoid.trackAttributes = BBKit.OnTrack(alpha);
        plantoid.blocker = EngineHost.BuildAsset(() =>
        {
            GameObject b = BBKit.Obj("Blocker");
            BBKit.TrackParts(b, alpha, Attribute_Character.Team.Plantoid, 10, 10f, false, 1f);
            BBKit.Blocks(b, Attribute_Character.Team.Combustible);
            Character_Blocker blocker = b.AddComponent<Character_Blocker>();
            blocker.trackAttributes = BBKit.OnTrack(alpha);
            blocker.lifetime = 5f;
            return blocker;
        });
        return plantoid;
    }
}
