// The pieces every BB level scene holds: the level frame (LevelController, cameras, HUD with its
// progress bar, text overlay, gameplay layer, track, ground), the launcher with its loadout and
// pump, and the prefabs the level's objects spawn (balloon, droplet, burst, units). Scene data
// only: objects by name, components and inspector values; art is blank.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class BBKit
{
    // Screen: 1024x768; camera: orthographic size 10 at z -20, so the view spans x -13.3..13.3,
    // y -10..10. Track objects sit at z -14 and lower, in front of the scenery.
    public const float GroundY = -8f;

    public static GameObject Obj(string name, Transform parent = null, float x = 0f, float y = 0f, float z = 0f)
    {
        GameObject go = Kit.Obj(name, parent);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    public static tk2dAnimatedSprite Sprite(GameObject go, params tk2dSpriteAnimationClip[] clips)
    {
        go.AddComponent<MeshRenderer>();
        tk2dAnimatedSprite sprite = go.AddComponent<tk2dAnimatedSprite>();
        sprite.clips.AddRange(clips);
        return sprite;
    }

    public static tk2dSpriteAnimationClip Loop(string name)
    {
        return new tk2dSpriteAnimationClip(name, 1f, true);
    }

    public static BoxCollider Box(GameObject go, float w, float h, bool trigger = false)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        // Deep boxes, so that objects at different depths meet.
        box.size = new Vector3(w, h, 60f);
        box.isTrigger = trigger;
        return box;
    }

    // The level frame with its controller of type T; returns the controller.
    public static T Level<T>(int levelID, string nextLevel = "") where T : LevelController
    {
        Kit.StaticGlobals();
        Camera cam = Kit.MainCamera();
        cam.orthographicSize = 10f;
        cam.transform.position = new Vector3(0f, 0f, -20f);

        GameObject gui = Obj("GUICamera");
        gui.AddComponent<Camera>().orthographicSize = 10f;
        GameObject hud = Obj("HUD", gui.transform);
        Obj("ProgressBar", hud.transform).AddComponent<ProgressBar>();
        GameObject pauseButton = Obj("PauseButton", hud.transform, 12f, 9f, 10f);
        Box(pauseButton, 1f, 1f);
        pauseButton.AddComponent<tk2dButton>();
        Obj("LevelCompleteRollout", gui.transform).SetActive(false);

        Obj("GlobalTextOverlay", gui.transform).AddComponent<tk2dTextMesh>();
        Transform canvas = Kit.Canvas();
        Kit.Text("GlobalTextOverlay_UI", canvas, "");

        Obj("100_GameplayLayer");
        Track("Terrain_L_R", -6f, 12f);

        GameObject ground = Obj("Ground", null, 0f, GroundY - 1f, 0f);
        Box(ground, 40f, 1f);
        ground.AddComponent<BalloonCollisionData>();

        GameObject lcObj = Obj("LevelController");
        T lc = lcObj.AddComponent<T>();
        lcObj.AddComponent<LocationLogTracker>();
        lc.levelID = levelID;
        lc.progressBarObjectName = "GUICamera/HUD/ProgressBar";
        lc.globalTextOverlayObjectName = "GlobalTextOverlay";
        lc.nextLevel = nextLevel;
        lc.outroDelay = 2f;
        lc.levelCompletePrefab = LevelCompletePrefab();
        return lc;
    }

    // The scores that earn a level's first, second and third star.
    public static void Stars(LevelController lc, int one, int two, int three)
    {
        lc.star1Score = one;
        lc.star2Score = two;
        lc.star3Score = three;
    }

    // A straight track along the ground from x0 to x1.
    public static SegmentedTrackData Track(string name, float x0, float x1)
    {
        GameObject go = Obj(name);
        SegmentedTrackData data = go.AddComponent<SegmentedTrackData>();
        LinearTrackSegment segment = Obj("Segment", go.transform).AddComponent<LinearTrackSegment>();
        segment.startPointVector = new Vector3(x0, GroundY, 0f);
        segment.endPointVector = new Vector3(x1, GroundY, 0f);
        data.segments = new List<TrackSegment> { segment };
        data.perspectiveSlope = Vector3.zero;
        return data;
    }

    // The end-of-level boards; their screens are another scene's work, so they hold no boards.
    public static Controller_LevelComplete LevelCompletePrefab()
    {
        return EngineHost.BuildAsset(() => Kit.Obj("LevelComplete").AddComponent<Controller_LevelComplete>());
    }

    // The launcher: the Contraption with its touch controller, the loadout it reads its balloons
    // from, and the staged pump (touch-held, or filling by itself).
    public static Contraption Launcher(bool autoFill = false)
    {
        return Launcher<Controller_Contraption>(autoFill);
    }

    // The launcher with its touch controller of type T.
    public static Contraption Launcher<T>(bool autoFill = false) where T : Controller_Contraption
    {
        GameObject loadout = Obj("ContraptionLoadout");
        loadout.AddComponent<ContraptionLoadout>().balloon_template = BalloonPrefab();

        GameObject pumpObj = Obj("StagedPump", null, -11.5f, -7f, 0f);
        Box(pumpObj, 2f, 2f);
        pumpObj.AddComponent<InputListener>();
        StagedPump pump = pumpObj.AddComponent<StagedPump>();
        if (autoFill)
        {
            pumpObj.AddComponent<Controller_AutoFillPump>().AutoStart = true;
        }
        pumpObj.AddComponent<Controller_StagedPump>();
        Sprite(pumpObj, Loop("attachedIdle"), Loop("detachedIdle"), new tk2dSpriteAnimationClip("attach", 0.2f, false), new tk2dSpriteAnimationClip("detach", 0.2f, false),
            new tk2dSpriteAnimationClip("prepare", 0.2f, false), new tk2dSpriteAnimationClip("primedIdle", 0.3f, false), new tk2dSpriteAnimationClip("pumpIdle", 0.3f, false),
            new tk2dSpriteAnimationClip("burstRecovery", 0.3f, false));
        pumpObj.AddComponent<AnimController_StagedPump>();
        pumpObj.AddComponent<Pauser>();
        Sprite(Obj("ButtonIndicator", pumpObj.transform), Loop("fillButtonLight"), Loop("fillButtonLightGreen"));

        GameObject contraptionObj = Obj("Contraption", null, -9f, -6f, 0f);
        Box(contraptionObj, 4f, 5f);
        contraptionObj.AddComponent<InputListener>();
        Contraption contraption = contraptionObj.AddComponent<Contraption>();
        contraption.socket_launch = new Vector2(0f, 2f);
        contraption.pump = pump;
        contraption.reloadCooldownFlick = 1f;
        contraption.ammoRechargeDuration = 2f;
        contraptionObj.AddComponent<T>().flickAttributes = new Controller_Contraption.FlickAttributes();
        contraptionObj.AddComponent<Pauser>();
        Obj("TetherAnchor", contraptionObj.transform, 0f, 4f, 0f);
        GameObject claw = Obj("Claw", contraptionObj.transform, 0.82f, -2.24f, -2f);
        Sprite(Obj("ClawSprite", claw.transform), new tk2dSpriteAnimationClip("opening", 0.2f, false), new tk2dSpriteAnimationClip("closing", 0.2f, false));
        Obj("Spout", contraptionObj.transform, 0f, 4.5f, 0f);
        Obj("TetherLine", contraptionObj.transform).AddComponent<LineRenderer>();
        GameObject arrow = Obj("TrajectoryArrow", contraptionObj.transform);
        arrow.AddComponent<TrajectoryArrow>();
        return contraption;
    }

    // A water balloon in three stages; the largest may burst while pumped.
    public static Balloon BalloonPrefab()
    {
        return EngineHost.BuildAsset(() => BalloonParts(Kit.Obj("Balloon"), "small", "medium", "large"));
    }

    // A balloon's parts on go, its three stages named as given.
    public static Balloon BalloonParts(GameObject go, params string[] stages)
    {
        Rigidbody body = go.AddComponent<Rigidbody>();
        body.isKinematic = true;
        go.AddComponent<Projectile>();
        DropletGenerator generator = go.AddComponent<DropletGenerator>();
        generator.dropletTemplate = DropletPrefab(true);
        AnimController_Balloon anim = go.AddComponent<AnimController_Balloon>();
        anim.fxSpriteTemplate = EngineHost.BuildAsset(() => Sprite(Kit.Obj("BalloonFX")));
        anim.animationData = new List<AnimController_Balloon.AnimationData>();
        Balloon balloon = go.AddComponent<Balloon>();
        balloon.balloonStageData = new List<Balloon.StageData>
        {
            Stage(stages[0], 6f, 0f, 2, 3, 1),
            Stage(stages[1], 12f, 0f, 2, 3, 2),
            Stage(stages[2], -1f, 0.25f, 2, 3, 3),
        };
        foreach (Balloon.StageData stage in balloon.balloonStageData)
        {
            anim.animationData.Add(new AnimController_Balloon.AnimationData { name = stage.name, stageName = stage.name });
            stage.burstPrefab = ExplosionPrefab("Burst");
            stage.explosionPrefab = ExplosionPrefab("Explosion");
        }
        go.AddComponent<Pauser>();

        GameObject root = Kit.Obj("SpriteRoot", go.transform);
        GameObject sprite = Kit.Obj("Sprite", root.transform);
        Sprite(sprite, Loop("idle"), new tk2dSpriteAnimationClip("fill", 0.2f, false), new tk2dSpriteAnimationClip("transitionSuccess", 0.2f, false),
            Loop("flight"), new tk2dSpriteAnimationClip("explode", 0.3f, false), new tk2dSpriteAnimationClip("burst", 0.3f, false));
        sprite.AddComponent<SphereCollider>().radius = 0.5f;
        SphereCollider trigger = Kit.Obj("Balloon_Trigger", go.transform).AddComponent<SphereCollider>();
        trigger.radius = 0.6f;
        trigger.isTrigger = true;
        return balloon;
    }

    private static Balloon.StageData Stage(string name, float volumeMaximum, float burstChance, int pumpMin, int pumpMax, int points)
    {
        return new Balloon.StageData
        {
            name = name, volumeMaximum = volumeMaximum, burstChance = burstChance, pumpNumMin = pumpMin, pumpNumMax = pumpMax,
            pointValue = points, explosionDamage = points, impactDamage = 5f * points, resilience = 1f
        };
    }

    // A drop of water; balloons' drops also carry their stage's area damage.
    public static Droplet DropletPrefab(bool aoe)
    {
        return EngineHost.BuildAsset(() =>
        {
            GameObject go = Kit.Obj("Droplet");
            go.AddComponent<Rigidbody>();
            SphereCollider c = go.AddComponent<SphereCollider>();
            c.radius = 0.2f;
            c.isTrigger = true;
            go.AddComponent<Pauser>();
            return aoe ? (Droplet)go.AddComponent<Droplet_AOEStage>() : go.AddComponent<Droplet>();
        });
    }

    public static GameObject ExplosionPrefab(string name)
    {
        return EngineHost.BuildAsset(() =>
        {
            GameObject go = Kit.Obj(name);
            SphereCollider c = go.AddComponent<SphereCollider>();
            c.radius = 2f;
            c.isTrigger = true;
            go.AddComponent<Explosion>();
            return go;
        });
    }

    // The fire a burning flower or unit carries.
    public static Condition_Burning BurningTemplate()
    {
        return EngineHost.BuildAsset(() =>
        {
            Condition_Burning burning = Kit.Obj("Burning").AddComponent<Condition_Burning>();
            burning.duration = 6f;
            burning.damagePerSecond = 1f;
            return burning;
        });
    }

    // The parts every track object holds: attributes, track position, water absorber (optional),
    // a collider that balloons burst on, and a water meter.
    public static Attribute_Character TrackParts(GameObject go, float alpha, Attribute_Character.Team team, int waterMax, float health, bool absorber, float width)
    {
        Attribute_Character attributes = go.AddComponent<Attribute_Character>();
        attributes.team = team;
        attributes.waterMax = waterMax;
        attributes.health_max = health;
        attributes.health_initial = health;
        go.AddComponent<Segmented_Track_Position>();
        if (absorber)
        {
            go.AddComponent<WaterAbsorber>();
        }
        Box(go, width, 4f);
        GameObject hit = Kit.Obj("BalloonCollision", go.transform);
        Box(hit, width, 4f);
        hit.AddComponent<BalloonCollisionData>();
        Kit.Obj("ProgressBar", go.transform).AddComponent<ProgressBar>();
        go.AddComponent<Pauser>();
        return attributes;
    }

    public static TrackObject.TrackAttributes OnTrack(float alpha, bool ascending = true, float speed = 1f)
    {
        return new TrackObject.TrackAttributes
        {
            speed = speed,
            spawnAttributes = new TrackObject.SpawnAttributes { initialAlphaValue = alpha, bAscending = ascending }
        };
    }

    // A flower plantoid on the track that grows once it has waterMax water.
    public static Character_FlowerPlantoid Flower(string name, Transform parent, float alpha, int waterMax = 3)
    {
        GameObject go = Kit.Obj(name, parent);
        TrackParts(go, alpha, Attribute_Character.Team.Plantoid, waterMax, 10f, true, 1.5f);
        go.AddComponent<MovementController>();
        Character_FlowerPlantoid flower = go.AddComponent<Character_FlowerPlantoid>();
        flower.trackAttributes = OnTrack(alpha, true, 3f);
        flower.burningConditionToApply = BurningTemplate();
        flower.pointValue = 10;
        go.AddComponent<AIController_FlowerPlantoid>();
        Sprite(go, Loop("idle"), new tk2dSpriteAnimationClip("cheer", 0.5f, false), Loop("grow"), Loop("run"), Loop("burning"), Loop("dance"), Loop("death"));
        go.AddComponent<AnimController_FlowerPlantoid>();
        Sprite(Kit.Obj("FireLayer", go.transform), Loop("fire"));
        return flower;
    }

    // A unit prefab: a track character of type T (by default an enemy, Combustible) with its AI
    // and animation controllers, walking down the track (toward the gates at its start).
    public static T Unit<T, TAI, TAnim>(string name, float health, int points, float speed, Attribute_Character.Team team = Attribute_Character.Team.Combustible)
        where T : Character where TAI : AIController where TAnim : AnimController
    {
        return EngineHost.BuildAsset(() =>
        {
            GameObject go = Kit.Obj(name);
            TrackParts(go, 1f, team, 10, health, true, 1f);
            go.AddComponent<MovementController>();
            T unit = go.AddComponent<T>();
            unit.trackAttributes = OnTrack(1f, false, speed);
            unit.pointValue = points;
            unit.AttackDamage = 2f;
            go.AddComponent<TAI>();
            Sprite(go);
            go.AddComponent<TAnim>();
            return unit;
        });
    }

    // A building on the track: its attributes, track position, water absorber and water meter.
    public static T Building<T>(string name, Transform parent, float alpha, Attribute_Character.Team team, int waterMax, float health) where T : Building
    {
        GameObject go = Kit.Obj(name, parent);
        TrackParts(go, alpha, team, waterMax, health, true, 2f);
        T building = go.AddComponent<T>();
        building.trackAttributes = OnTrack(alpha);
        Blocks(go, Attribute_Character.Team.Combustible);
        return building;
    }

    // What an obstacle stops: units of that team, of every size.
    public static TrackObstacleData Blocks(GameObject go, Attribute_Character.Team team)
    {
        TrackObstacleData obstacle = go.AddComponent<TrackObstacleData>();
        obstacle.TeamsToBlock.Add(team);
        obstacle.SizesToBlock.AddRange((Attribute_Character.Size[])System.Enum.GetValues(typeof(Attribute_Character.Size)));
        return obstacle;
    }

    // A tower that shoots water at the absorbers in its range, spending its own water.
    public static Building_Tower Tower(string name, Transform parent, float alpha)
    {
        Building_Tower tower = Building<Building_Tower>(name, parent, alpha, Attribute_Character.Team.Liquonian, 10, 20f);
        GameObject go = tower.gameObject;
        go.GetComponent<Attribute_Character>().waterInitial = 10;
        Weapon weapon = go.AddComponent<Weapon>();
        weapon.range = 12f;
        weapon.attackCooldown = 0.5f;
        weapon.fireProjectileOffset = new Vector3(0f, 3f, 0f);
        weapon.projectile = WaterShot();
        go.AddComponent<WeaponTrigger_AutoShoot>();
        go.AddComponent<WeaponTargeter_WaterAbsorbers>();
        return tower;
    }

    // A weapon's shot: a drop of water.
    public static WeaponProjectile WaterShot()
    {
        return EngineHost.BuildAsset(() =>
        {
            GameObject shot = Kit.Obj("WaterShot");
            shot.AddComponent<Rigidbody>();
            SphereCollider c = shot.AddComponent<SphereCollider>();
            c.radius = 0.3f;
            c.isTrigger = true;
            shot.AddComponent<Droplet>();
            shot.AddComponent<Pauser>();
            return shot.AddComponent<WeaponProjectile>();
        });
    }

    // A spawner at the far end of the track sending waves of the given units.
    public static Spawner_Waves Waves(GameObject go, List<Character> types, float[] startTimes, params Spawner_Waves.WaveSegment[] wave)
    {
        go.AddComponent<Pauser>();
        Spawner_Waves spawner = go.AddComponent<Spawner_Waves>();
        spawner.spawnAttributes = new TrackObject.SpawnAttributes { initialAlphaValue = 1f, bAscending = false };
        spawner.typesInWave = types;
        spawner.waveStartTimes = new List<float>(startTimes);
        spawner.waveDefinition = new List<Spawner_Waves.WaveSegment>(wave);
        spawner.minLanes = new List<int>();
        spawner.maxLanes = new List<int>();
        return spawner;
    }

    public static Spawner_Waves.WaveSegment Segment(int type, float time)
    {
        return new Spawner_Waves.WaveSegment { typeIndex = type, timeOffset = time };
    }
}
