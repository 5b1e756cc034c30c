/*
 * Starts the bb build at tool and demo scenes and checks what their objects do over time. It
 * covers the auto thrower, the ball generator and test balloon, the debug pump keys, self-ending
 * effects, parallax layers, nested BBLayer layout and the terrain constructor's pieces.
 */
using UnityEngine;
using Xunit;

public class ToolTests
{
    // The tool scenes are where the player may start, as the editor plays an opened scene.
    private static Player Start(string scene)
    {
        return TestSupport.NewPlayer("bb", scene);
    }

    private static T Find<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    [Fact]
    public void TheAutoThrowerFillsAndThrows()
    {
        Player player = Start("DradetixTest");
        player.Command("wait 1");
        // The balloon is read at 1 s while still loaded, and then followed through the throw.
        Balloon balloon = Find<Contraption>("Contraption").Balloon_loaded;
        player.Command("wait 6");

        // Within 7 s the balloon has filled past volume 3, is flying left and counts as one flick.
        Assert.True(balloon.Volume > 3f);
        Assert.True(balloon.GetComponent<Projectile>().IsInFlight());
        Assert.True(balloon.GetComponent<Rigidbody>().velocity.x < 0f);
        Assert.Equal(1, Find<LevelController>("LevelController").BalloonsFlicked);
    }

    [Fact]
    public void TheBallGeneratorAndTheTestBalloonMakeBalls()
    {
        Player player = Start("DradetixTest");
        player.Command("wait 3");

        int generated = 0, popped = 0;
        foreach (Dradetix_Droplet ball in Object.FindObjectsOfType<Dradetix_Droplet>())
        {
            // Balls right of x = -7 count as generated, and the rest come from the popped test
            // balloon. There are exactly 10 of those, the balloon is gone, and FPSLogger counts 10
            // particles.
            if (ball.transform.position.x > -7f)
            {
                generated++;
            }
            else
            {
                popped++;
            }
        }
        Assert.True(generated >= 5);
        Assert.Equal(10, popped);
        Assert.Null(GameObject.Find("PhysicsTestBalloon"));
        Assert.Equal(10, Find<FPSLogger>("FPSLogger").numParticles);
    }

    [Fact]
    public void TheDebugPumpsKeyAddsWater()
    {
        Player player = Start("DradetixTest");
        player.Command("wait 1");
        Attribute_Basic flower = Find<Attribute_Basic>("100_GameplayLayer/Flower");
        player.Command("key W");
        // W adds one unit of water to the flower, and Q leaves it at 1.
        Assert.Equal(1, flower.Water);
        player.Command("key Q");
        Assert.Equal(1, flower.Water);
    }

    [Fact]
    public void TheEffectsEndThemselvesWhenDone()
    {
        Player player = Start("CFX_Demo");
        GameObject spray = GameObject.Find("CFX_Spray");
        Assert.NotNull(GameObject.Find("CFX_WaterSplash"));
        Assert.NotNull(GameObject.Find("CFX_Group/Burst2"));
        player.Command("wait 3.5");

        Assert.Null(GameObject.Find("CFX_WaterSplash"));
        Assert.Null(GameObject.Find("CFX_Group"));
        // Unity's == treats a destroyed object as null, so this shows the spray still exists, only
        // deactivated. Meanwhile the splash and the group have destroyed themselves by 3.5 s.
        Assert.False(spray == null);
        Assert.False(spray.activeSelf);
    }

    [Fact]
    public void TheParallaxLayersFollowTheCamera()
    {
        Player player = Start("BB_Survival_01");
        Transform sky = GameObject.Find("000_Sky").transform;
        Transform hills = GameObject.Find("050_Hills").transform;
        Transform gameplay = GameObject.Find("100_GameplayLayer").transform;
        Assert.Equal(new Vector3(0f, 0f, 20f), sky.position);

        Camera.main.transform.position += new Vector3(2f, 1f, 0f);
        player.Command("wait 0.1");
        // Moving the camera by (2, 1) moves the sky at z 20 by 0.9 of that and the hills at z 10
        // by half, while the gameplay layer stays at the origin.
        Assert.Equal(new Vector3(1.8f, 0.9f, 20f), sky.position);
        Assert.Equal(new Vector3(1f, 0.5f, 10f), hills.position);
        Assert.Equal(Vector3.zero, gameplay.position);
    }

    // Layers within layers are laid out one way along z, each after the one before with all it holds;
    // a layer's local point goes to the screen point that it came from.
    [Fact]
    public void NestedLayersStackOneWayAndMapTheirPointsToTheScreen()
    {
        Player player = Start("BB_Survival_01");
        Transform root = Kit.Obj("Root").transform;
        Transform a = Kit.Obj("A", root).transform;
        foreach (Transform layer in new[] { root, a, Kit.Obj("A1", a).transform, Kit.Obj("A2", a).transform, Kit.Obj("B", root).transform, Kit.Obj("C", root).transform })
        {
            layer.gameObject.AddComponent<BBLayer>();
        }
        player.Command("wait 0.1");
        // Calling UpdateLayerRoot on C also sets A2, deeper in A, so the whole tree from the root
        // is laid out. B, coming after all of A, sits at -3, and C at -4.
        root.Find("C").GetComponent<BBLayer>().UpdateLayerRoot();
        Assert.Equal(-1f, a.Find("A2").localPosition.z);
        Assert.Equal(-3f, root.Find("B").localPosition.z);
        Assert.Equal(-4f, root.Find("C").localPosition.z);

        BBLayer hills = Find<BBLayer>("050_Hills");
        hills.transform.position = new Vector3(3f, 2f, 10f);
        // Screen to layer-local and back returns (300, 200) to two decimal places for a layer
        // moved to (3, 2, 10).
        Vector3 screen = hills.WorldToScreenLocal(hills.ScreenToWorldLocal(new Vector2(300f, 200f)));
        Assert.Equal(300f, screen.x, 2);
        Assert.Equal(200f, screen.y, 2);
    }

    [Fact]
    public void TheTerrainConstructorChainsItsPieces()
    {
        Start("BB_Survival_01");
        Transform terrain = GameObject.Find("100_GameplayLayer/Terrain").transform;

        // Four pieces, each 7.49 further left than the one before, at heights 0, 0, 3.8 and 1.8.
        Assert.Equal(4, terrain.childCount);
        Assert.Equal(new Vector3(0f, 0f, 0f), terrain.GetChild(0).localPosition);
        Assert.Equal(new Vector3(-7.49f, 0f, 0f), terrain.GetChild(1).localPosition);
        Assert.Equal(new Vector3(-14.98f, 3.8f, 0f), terrain.GetChild(2).localPosition);
        Assert.Equal(new Vector3(-22.47f, 1.8f, 0f), terrain.GetChild(3).localPosition);
    }
}
