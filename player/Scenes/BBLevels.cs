// BB's level scenes: the first level "Tutorial_Flick_Flowers", one plain level of each level
// controller kind, a second defense level with the player's own units and plantoids, and one level
// each for the grabber and the slingshot. Each holds the level frame (BBKit.Level), a launcher and
// its level's objects, the next level of the level select's maps (none after the last, so that
// Continue returns to the front end) and the scores of its stars: a level scores 10 a flower, 5 a
// beaten unit, 1 to 4 a thrown balloon and up to 10 for its time.
using System.Collections.Generic;
using UnityEngine;

public static class BBLevels
{
    // Flowers: water the flowers on the track before the clock runs out.
    public static void TutorialFlickFlowers()
    {
        LevelController_Flowers lc = BBKit.Level<LevelController_Flowers>(1, "000_01_MainMenu");
        BBKit.Stars(lc, 20, 25, 30);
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
        LevelController_Defense lc = BBKit.Level<LevelController_Defense>(2, "BB_FirePrince_01");
        BBKit.Stars(lc, 20, 25, 30);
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
        prince.trackAttributes = BBKit.OnTrack(0.8f, false, 0.3f);
        prince.attackBurning = BBKit.BurningTemplate();
        prince.growthStages = new Character_FirePrince.StageData[4];
        for (int i = 0; i < prince.growthStages.Length; i++)
        {
            prince.growthStages[i] = new Character_FirePrince.StageData { time = i == 0 ? 0f : 10f, maxHPBonus = 5f, scale = Vector3.one * (1f + i * 0.5f) };
        }
        go.AddComponent<AIController_FirePrince>();
        BBKit.Sprite(go);
        go.AddComponent<AnimController_FirePrince>();

        BBKit.Stars(BBKit.Level<LevelController_FirePrince>(3, "BB_Defense_02"), 12, 16, 20);
        BBKit.Launcher();
    }

    // Leaky bucket: fill the leaking buckets before the clock runs out.
    public static void LeakyBucket()
    {
        LevelController_LeakyBucket lc = BBKit.Level<LevelController_LeakyBucket>(4, "BB_Defense_01");
        BBKit.Stars(lc, 12, 16, 20);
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
        LevelController_Flowers lc = BBKit.Level<LevelController_Flowers>(5, "BB_LeakyBucket_01");
        BBKit.Stars(lc, 30, 35, 40);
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


    // Defense with friends: a barracks that spends its water on fighters, a leafy and a palm
    // plantoid that grow through their stages as they are watered, a campfire to put out, and two
    // waves, the second sent once a fighter of the first has died.
    public static void Defense02()
    {
        LevelController_Defense lc = BBKit.Level<LevelController_Defense>(8, "BB_Grabber_01");
        BBKit.Stars(lc, 20, 25, 30);
        lc.castleGatesObjectName = "CastleGates";
        lc.spawnerObjectName = "Spawners";
        BBKit.Launcher();
        Transform layer = GameObject.Find("100_GameplayLayer").transform;
        BBKit.Building<CastleGates>("CastleGates", null, 0.05f, Attribute_Character.Team.Liquonian, 10, 30f);

        Character friend = BBKit.Unit<Character_Infantry, AIController_Infantry, AnimController_Infantry>("Friend", 3f, 5, 2f, Attribute_Character.Team.Liquonian);
        BBKit.Blocks(friend.gameObject, Attribute_Character.Team.Combustible);
        Building_Barracks barracks = BBKit.Building<Building_Barracks>("Barracks", layer, 0.15f, Attribute_Character.Team.Liquonian, 10, 20f);
        barracks.gameObject.AddComponent<InputListener>();
        Spawner_Points points = barracks.GetComponent<Spawner_Points>();
        points.spawnAttributes = new TrackObject.SpawnAttributes { initialAlphaValue = 0.15f, bAscending = true };
        points.spawnList.Add(new Spawner_Points.PointsSpawnData { cost = 4, character = friend });

        LeafyPlantoid(layer, 0.3f);
        PalmPlantoid(layer, 0.45f);
        Campfire(layer, 0.6f);

        Character fighter = BBKit.Unit<Character_Infantry, AIController_Infantry, AnimController_Infantry>("Fighter", 3f, 5, 2f);
        BBKit.Blocks(fighter.gameObject, Attribute_Character.Team.Liquonian);
        List<Character> types = new List<Character> { fighter };
        GameObject spawners = BBKit.Obj("Spawners");
        spawners.AddComponent<SpawnerController_NumDead>().numDead = 1;
        BBKit.Waves(spawners, types, new[] { 1f }, BBKit.Segment(0, 0f), BBKit.Segment(0, 3f));
        GameObject wave2 = BBKit.Obj("Wave2", spawners.transform);
        wave2.AddComponent<SpawnerController_NumAlive>();
        BBKit.Waves(wave2, types, new[] { 0f }, BBKit.Segment(0, 1f));
    }

    // A leafy plantoid: watered, it grows through three stages, taking up a water weapon from the
    // second on.
    public static Character_LeafyPlantoid LeafyPlantoid(Transform parent, float alpha)
    {
        GameObject go = BBKit.Obj("LeafyPlantoid", parent);
        BBKit.TrackParts(go, alpha, Attribute_Character.Team.Plantoid, 10, 10f, true, 1.5f);
        Character_LeafyPlantoid plantoid = go.AddComponent<Character_LeafyPlantoid>();
        plantoid.trackAttributes = BBKit.OnTrack(alpha);
        Weapon weapon = EngineHost.BuildAsset(() =>
        {
            GameObject w = Kit.Obj("LeafWeapon");
            Weapon leafWeapon = w.AddComponent<Weapon>();
            leafWeapon.range = 8f;
            leafWeapon.attackCooldown = 1f;
            leafWeapon.fireProjectileOffset = new Vector3(0f, 3f, 0f);
            leafWeapon.projectile = BBKit.WaterShot();
            w.AddComponent<WeaponTrigger_AutoShoot>();
            w.AddComponent<WeaponTargeter_LeafyPlantoid>();
            return leafWeapon;
        });
        plantoid.growthStages = new Character_LeafyPlantoid.StageData[4];
        for (int i = 1; i < plantoid.growthStages.Length; i++)
        {
            plantoid.growthStages[i] = new Character_LeafyPlantoid.StageData { waterToGrow = 3, waterMax = 5, weaponPrefab = i > 1 ? weapon : null };
        }
        BBKit.Sprite(go);
        go.AddComponent<AnimController_LeafyPlantoid>();
        return plantoid;
    }

    // A palm plantoid's roots: filled with water they grow a stage; from the third stage on they
    // block the enemies.
    public static Character_PalmPlantoid PalmPlantoid(Transform parent, float alpha)
    {
        GameObject go = BBKit.Obj("PalmPlantoid", parent);
        BBKit.TrackParts(go, alpha, Attribute_Character.Team.Plantoid, 10, 10f, true, 1.5f);
        Character_PalmPlantoid roots = go.AddComponent<Character_PalmPlantoid>();
        roots.trackAttributes = BBKit.OnTrack(alpha);
        roots.growthStages = new Character_PalmPlantoid.StageData[5];
        for (int i = 1; i < roots.growthStages.Length; i++)
        {
            bool blocking = i >= 3;
            roots.growthStages[i] = new Character_PalmPlantoid.StageData
            {
                waterMax = 3 + i,
                healthMax = 10f * i,
                obstacleDataPrefab = EngineHost.BuildAsset(() =>
                {
                    GameObject data = Kit.Obj(blocking ? "RootsWall" : "Roots");
                    data.AddComponent<BalloonCollisionData>();
                    if (blocking)
                    {
                        BBKit.Blocks(data, Attribute_Character.Team.Combustible);
                    }
                    else
                    {
                        data.AddComponent<TrackObstacleData>();
                    }
                    return data;
                })
            };
        }
        BBKit.Sprite(go);
        BBKit.Sprite(BBKit.Obj("RootsMidPlane", go.transform));
        BBKit.Sprite(BBKit.Obj("RootsBackPlane", go.transform));
        go.AddComponent<AnimController_PalmPlantoid>();
        return roots;
    }

    // A campfire on the track: water puts it out, its fire turning to smoke as it goes.
    public static Building_Campfire Campfire(Transform parent, float alpha)
    {
        GameObject go = BBKit.Obj("Campfire", parent);
        BBKit.TrackParts(go, alpha, Attribute_Character.Team.Neutral, 5, 4f, true, 1.5f);
        Building_Campfire campfire = go.AddComponent<Building_Campfire>();
        campfire.trackAttributes = BBKit.OnTrack(alpha);
        BBKit.Sprite(go);
        go.AddComponent<AnimController_Fire>();
        return campfire;
    }

    // Flowers, thrown by hand: the balloon is held on the gameplay layer; pressed, dragged and let
    // go, the grabber throws it along the drag, and the camera follows it.
    public static void Grabber()
    {
        LevelController_Flowers lc = BBKit.Level<LevelController_Flowers>(6, "BB_Slingshot_01");
        BBKit.Stars(lc, 10, 15, 19);
        lc.countdownTime = 60f;
        GameObject layer = GameObject.Find("100_GameplayLayer");
        BBLayer bbLayer = layer.AddComponent<BBLayer>();
        lc.flowers.Add(BBKit.Flower("Flower", layer.transform, 0.72f));
        Controller_CameraTarget cameraTarget = Camera.main.gameObject.AddComponent<Controller_CameraTarget>();
        cameraTarget.cameraBound_LowerLeft = new Vector2(-20f, -10f);
        cameraTarget.cameraBound_UpperRight = new Vector2(20f, 14f);
        cameraTarget.maxCameraSize = 12f;

        GameObject go = BBKit.Obj("GrabberBalloon", layer.transform, -9f, -4f, 0f);
        // A press fills the balloon: the fill stage's bonus takes it past the attached stage's
        // volume. Thrown, it does not burst.
        Balloon balloon = BBKit.BalloonParts(go, "attached", "fill", "free");
        balloon.balloonStageData[1].volumeBonus = 6f;
        balloon.balloonStageData[2].burstChance = 0f;
        SphereCollider grip = go.AddComponent<SphereCollider>();
        grip.radius = 0.8f;
        grip.isTrigger = true;
        Controller_Grabber grabber = go.AddComponent<Controller_Grabber>();
        grabber.layer = bbLayer;
        grabber.targetCamera = cameraTarget;
        grabber.launchStrength = 200f;
    }

    // Flowers, with a slingshot: the balloon is pulled back from its rest point and let go.
    public static void Slingshot()
    {
        LevelController_Flowers lc = BBKit.Level<LevelController_Flowers>(7);
        BBKit.Stars(lc, 10, 15, 19);
        lc.countdownTime = 60f;
        GameObject layer = GameObject.Find("100_GameplayLayer");
        BBLayer bbLayer = layer.AddComponent<BBLayer>();
        lc.flowers.Add(BBKit.Flower("Flower", layer.transform, 0.4f));

        GameObject go = BBKit.Obj("SlingshotBalloon", layer.transform, -9f, -4f, 0f);
        Balloon balloon = BBKit.BalloonParts(go, "small", "medium", "large");
        Controller_Slingshot slingshot = go.AddComponent<Controller_Slingshot>();
        slingshot.projectile = balloon.GetComponent<Projectile>();
        slingshot.layer = bbLayer;
        slingshot.maxPull = 3f;
        slingshot.initialSpeed = 600f;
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
