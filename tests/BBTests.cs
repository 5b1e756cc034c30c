using System;
using System.Collections;
using System.Globalization;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class BBTests
{
    // The front end's BB button: the game, its sound manager, a log session, then the level.
    private static Player StartLevel(string scene)
    {
        Player player = TestSupport.NewPlayer("bb");
        GameObject globals = GameObject.Find("StaticGlobals");
        globals.GetComponent<GameInfo>().DeviceID = SystemInfo.deviceUniqueIdentifier;
        globals.GetComponent<GameInfo>().switchGame(GameInfo.GAME_BB);
        globals.GetComponent<SoundSingletonInitializer>().CreateSoundManager("bb");
        globals.GetComponent<Logger>().NewSession();
        player.Command("wait 0.1");
        Application.LoadLevel(scene);
        player.Command("wait 0.1");
        return player;
    }

    private static T Find<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    // A screen point of a world position, as the player's commands take it.
    private static string At(Vector3 world, float dx = 0f, float dy = 0f)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(world);
        return string.Format(CultureInfo.InvariantCulture, "{0:0} {1:0}", p.x + dx, p.y + dy);
    }

    // A drag from the loaded balloon along (dx, dy) pixels, released at its end.
    private static void Flick(Player player, float dx, float dy)
    {
        Vector3 balloon = Find<Contraption>("Contraption").Balloon_loaded.transform.position;
        player.Command("down " + At(balloon));
        for (int i = 1; i <= 4; i++)
        {
            player.Command("move " + At(balloon, dx * i / 5f, dy * i / 5f));
        }
        player.Command("up " + At(balloon, dx, dy));
    }

    [Fact]
    public void PumpFlickExplodeAndReload()
    {
        Player player = StartLevel("Tutorial_Flick_Flowers");
        player.Command("wait 2");
        Contraption contraption = Find<Contraption>("Contraption");
        Balloon first = contraption.Balloon_loaded;
        Assert.Equal(3f, first.Volume);

        player.Command("tap " + At(GameObject.Find("StagedPump").transform.position));
        Assert.True(first.Volume > 3f);

        Flick(player, 94, 40);
        Assert.True(first.GetComponent<Projectile>().IsInFlight());
        Assert.Equal(1, Find<LevelController>("LevelController").BalloonsFlicked);
        player.Command("wait 1.5");
        Assert.True(first == null || first.IsInState("explode"));
        Assert.True(contraption.IsInState("loaded"));
        Assert.NotSame(first, contraption.Balloon_loaded);
    }

    [Fact]
    public void WateredFlowerGrowsAndWinsTheTutorial()
    {
        Player player = StartLevel("Tutorial_Flick_Flowers");
        player.Command("wait 2");
        Character_FlowerPlantoid flower = Find<Character_FlowerPlantoid>("100_GameplayLayer/Flower");
        player.Command("tap " + At(GameObject.Find("StagedPump").transform.position));
        Flick(player, 94, 40);
        player.Command("wait 2");

        Assert.True(flower.IsGrown());
        Assert.True(flower.IsInState("run"));
        LevelController lc = Find<LevelController>("LevelController");
        Assert.True(lc.IsInState("victory"));
        LevelData data = Find<GameDataManager>("StaticGlobals").Data.getLevelData("Tutorial_Flick_Flowers");
        Assert.True(data.complete);
        Assert.Equal(lc.Score, data.score);
        Assert.True(lc.Score > 0);
    }

    [Theory]
    [InlineData("BB_FirePrince_01")]
    [InlineData("BB_LeakyBucket_01")]
    [InlineData("BB_Flowers_01")]
    public void Scratch(string scene)
    {
        Player player = StartLevel(scene);
        Console.WriteLine("=====" + scene);
        for (int i = 0; i < 8; i++)
        {
            string o = player.Command(i == 1 && GameObject.Find("RainCloud") != null ? "tap RainCloud" : "wait 1");
            Console.WriteLine("---" + i + "\n" + string.Join("\n", System.Array.FindAll(o.Split('\n'), l => !l.Contains("Pump") && !l.Contains("Balloon"))));
            foreach (TrackObject c in Object.FindObjectsOfType<TrackObject>()) Console.WriteLine(c.name + " " + c.transform.position + " hp " + c.Attr_character.Health + " water " + c.Attr_character.Water + " " + c.GetCurrentStateName());
        }
    }
}
