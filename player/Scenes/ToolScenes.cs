// The test and demo scenes of BB's tools: "DradetixTest" (a level frame with the auto thrower, the
// FPS logger, the ball generator, a physics-test balloon, a flower with the debug pump and its
// health label, a fill bar), "TouchTest" (the touch prototypes: twirl, camera zoom, fill, image
// toggle), "CFX_Demo" (the particle effects, which end themselves, and the demo camera) and the
// survival level "BB_Survival_01" (parallax layers, terrain, water compositor, track pieces).
// Scene data only: objects by name, components and inspector values; art is blank.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each public method builds one scene's objects in code, and the scene's components then run from
/// those objects. Objects that are spawned repeatedly come from EngineHost.BuildAsset and are
/// handed to each component that spawns them, as the ball is to both the generator and the test
/// balloon. DradetixTest looks up "100_GameplayLayer" and "GUICamera/HUD" by name, so both must
/// already exist when those lines run. Survival makes its own "100_GameplayLayer" through Layer and
/// parents the terrain and track objects to it.
/// </summary>
public static class ToolScenes
{
    public static void DradetixTest()
    {
        LevelController_Flowers lc = BBKit.Level<LevelController_Flowers>(0);
        lc.visibleName = "DradetixTest";
        lc.countdownTime = 3600f;
        Contraption contraption = BBKit.Launcher<AutoThrower>();
        contraption.GetComponent<AutoThrower>().fillAmount = 30f;
        contraption.transform.position = new Vector3(9f, -6f, 0f);
        // The pump is placed on its own, 2.5 units right of and 1 unit below the thrower.
        contraption.pump.transform.position = new Vector3(11.5f, -7f, 0f);

        BBKit.Obj("FPSLogger").AddComponent<FPSLogger>();
        // The ball is built once, and the same Transform goes to the generator and to the balloon
        // test.
        Transform ball = EngineHost.BuildAsset(() =>
        {
            GameObject go = Kit.Obj("Ball");
            go.AddComponent<Rigidbody>();
            go.AddComponent<SphereCollider>().radius = 0.25f;
            go.AddComponent<Dradetix_Droplet>();
            return go.transform;
        });
        BallGenerator generator = BBKit.Obj("BallGenerator", null, 0f, 9f, 0f).AddComponent<BallGenerator>();
        generator.spawnDelay = 0.5f;
        generator.startX = -6f;
        generator.endX = 6f;
        generator.numSteps = 6;
        generator.ballPrefab = ball;
        GameObject balloon = BBKit.Obj("PhysicsTestBalloon", null, -10f, 4f, 0f);
        balloon.AddComponent<Rigidbody>();
        balloon.AddComponent<SphereCollider>().radius = 0.5f;
        Dradetix_PhysicsTest_Balloon test = balloon.AddComponent<Dradetix_PhysicsTest_Balloon>();
        test.ballPrefab = ball;
        test.numBallsSpawn = 10;

        // Find returns null when no active object has that path, and .transform then throws
        // NullReferenceException.
        Transform layer = GameObject.Find("100_GameplayLayer").transform;
        Character_FlowerPlantoid flower = BBKit.Flower("Flower", layer, 0.3f);
        // The debug pump on the flower is keyed to W.
        flower.gameObject.AddComponent<DebugPump>().key = KeyCode.W;
        Transform hud = GameObject.Find("GUICamera/HUD").transform;
        GameObject label = BBKit.Obj("FlowerHealth", hud, -10f, 8f, 10f);
        label.AddComponent<tk2dTextMesh>();
        UI_Health health = label.AddComponent<UI_Health>();
        health.target = flower.gameObject;
        health.label_text = "Flower: ";
        GameObject bar = BBKit.Obj("FillBar", hud, -10f, 7f, 10f);
        // The bar's two children are named background and foreground, and each gets its own
        // AnimController.
        BBKit.Obj("background", bar.transform).AddComponent<AnimController>();
        BBKit.Obj("foreground", bar.transform).AddComponent<AnimController>();
        bar.AddComponent<UI_FillBar>();
        bar.AddComponent<UI_Element>();
    }

    public static void TouchTest()
    {
        Camera cam = Kit.MainCamera();
        // orthographicSize is half the view's height, so the camera shows 20 units from top to
        // bottom.
        cam.orthographicSize = 10f;
        Controller_Camera zoom = cam.gameObject.AddComponent<Controller_Camera>();
        // The zoom label rides on the camera, 9 units above its centre and 10 in front.
        zoom.debugTextMesh = BBKit.Obj("ZoomLabel", cam.transform, 0f, 9f, 10f).AddComponent<tk2dTextMesh>();

        GameObject guy = BBKit.Obj("YoyoGuy");
        guy.transform.eulerAngles = new Vector3(0f, 0f, 25f);
        guy.AddComponent<Controller_TouchTwirl>();
        GameObject input = BBKit.Obj("Input");
        input.AddComponent<Controller_Input>();
        input.AddComponent<Controller_Fill>();

        Transform canvas = Kit.Canvas();
        GameObject screenshots = Kit.UI("Screenshots", canvas);
        screenshots.AddComponent<Image>();
        Controller_ImageToggle toggle = screenshots.AddComponent<Controller_ImageToggle>();
        // The two sprites are blank objects that carry only their names.
        toggle.sprite1 = new Sprite { name = "Screenshot1" };
        toggle.sprite2 = new Sprite { name = "Screenshot2" };
    }

    public static void CFXDemo()
    {
        Camera cam = Kit.MainCamera();
        cam.transform.position = new Vector3(0f, 2f, -10f);
        GameObject center = BBKit.Obj("Center");
        cam.gameObject.AddComponent<CFX_Demo_RotateCamera>().rotationCenter = center.transform;

        GameObject splash = Effect("CFX_WaterSplash", null, 1f);
        // Drops is a child of the splash with a longer duration, 1.5 against the splash's 1.
        Effect("Drops", splash.transform, 1.5f);
        splash.AddComponent<CFX_ShurikenThreadFix>();
        splash.AddComponent<CFX_Demo_RandomDir>();

        GameObject spray = Effect("CFX_Spray", null, 2f);
        // Effect already added this component, so GetComponent finds it here to set
        // OnlyDeactivate.
        spray.GetComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = true;
        CFX_Demo_RandomDirectionTranslate move = spray.AddComponent<CFX_Demo_RandomDirectionTranslate>();
        move.speed = 3f;
        move.baseDir = Vector3.up;
        move.gravity = true;

        GameObject group = BBKit.Obj("CFX_Group", null, 3f, 0f, 0f);
        // The group's own end rule is tied to its children, which are the two bursts added below.
        group.AddComponent<CFX_AutodestructWhenNoChildren>();
        Effect("Burst1", group.transform, 0.5f);
        Effect("Burst2", group.transform, 1f);
    }

    // A particle effect that ends itself when its particles are gone.
    private static GameObject Effect(string name, Transform parent, float duration)
    {
        GameObject go = BBKit.Obj(name, parent);
        ParticleSystem ps = go.AddComponent<ParticleSystem>();
        // The duration differs per effect, but startLifetime is 0.5 for all of them.
        ps.duration = duration;
        ps.startLifetime = 0.5f;
        go.AddComponent<CFX_AutoDestructShuriken>();
        return go;
    }

    // Survival: scenery and track pieces; its level controller holds no rules.
    public static void Survival()
    {
        Kit.StaticGlobals();
        Camera cam = Kit.MainCamera();
        cam.orthographicSize = 10f;
        // The camera starts 11 units left of the origin and 20 back.
        cam.transform.position = new Vector3(-11f, 0f, -20f);
        cam.gameObject.AddComponent<Shaker>();
        // The water compositor rides the camera, 10 units in front of it.
        GameObject water = BBKit.Obj("WaterCompositor", cam.transform, 0f, 0f, 10f);
        water.AddComponent<MeshFilter>();
        water.AddComponent<MeshRenderer>();
        water.AddComponent<WaterCompositor>();

        // The sky follows the camera by 0.9 of its moves and the hills by 0.5, so the sky drifts
        // least on screen; the gameplay layer, at 0, gets no added parallax.
        Layer("000_Sky", cam, 0.9f, 20f);
        Layer("050_Hills", cam, 0.5f, 10f);
        Transform gameplay = Layer("100_GameplayLayer", cam, 0f, 0f);

        TerrainConstructor terrain = BBKit.Obj("Terrain", gameplay, 0f, -6f, 0f).AddComponent<TerrainConstructor>();
        terrain.terrainPieces = new List<Transform>();
        // Terrain_Flat is listed twice and gets two separate assets, one for each build call.
        foreach (string piece in new[] { "Terrain_Flat", "Terrain_B", "Terrain_C", "Terrain_Flat" })
        {
            terrain.terrainPieces.Add(EngineHost.BuildAsset(() => Kit.Obj(piece).transform));
        }

        TrackPoints points = BBKit.Obj("TrackPoints", gameplay).AddComponent<TrackPoints>();
        // The four control points run from x 3 leftward to x -19.5, in the order they are added.
        float[][] xy = { new[] { 3f, -6f }, new[] { -4.5f, -6f }, new[] { -12f, -2.2f }, new[] { -19.5f, -4.2f } };
        for (int i = 0; i < xy.Length; i++)
        {
            points.controlPoints.Add(BBKit.Obj("Point" + i, points.transform, xy[i][0], xy[i][1], 0f).AddComponent<TrackPoint>());
        }
        BBKit.Obj("SegmentedTrack", gameplay).AddComponent<SegmentedTrack>();
        BBKit.Obj("SegmentTrackSpawner", gameplay).AddComponent<SegmentTrackSpawner>();
        BBKit.Obj("LevelController_Survival").AddComponent<LevelController_Survival>();
    }

    // A parallax layer at depth z that moves with the camera by the given share of its moves.
    private static Transform Layer(string name, Camera cam, float depth, float z)
    {
        // The layer starts at x 0 and y 0 with the given z, and depth goes into
        // addedParallaxDepth.
        BBLayer layer = BBKit.Obj(name, null, 0f, 0f, z).AddComponent<BBLayer>();
        layer.viewCamera = cam;
        layer.addedParallaxDepth = depth;
        return layer.transform;
    }
}
