using System;
using System.Collections;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class BBTests
{
    private readonly ITestOutputHelper output;

    public BBTests(ITestOutputHelper output)
    {
        this.output = output;
    }

    // The front end's BB button: the game, its sound manager, a log session, then the level.
    private Player StartLevel(string scene)
    {
        Player player = TestSupport.NewPlayer("bb");
        GameObject globals = GameObject.Find("StaticGlobals");
        globals.GetComponent<GameInfo>().DeviceID = SystemInfo.deviceUniqueIdentifier;
        globals.GetComponent<GameInfo>().switchGame(GameInfo.GAME_BB);
        globals.GetComponent<SoundSingletonInitializer>().CreateSoundManager("bb");
        globals.GetComponent<Logger>().NewSession();
        Log(player, "wait 0.1");
        Application.LoadLevel(scene);
        Log(player, "wait 0.1");
        return player;
    }

    private string Log(Player player, string command)
    {
        string text = player.Command(command);
        output.WriteLine("> " + command + "\n" + text);
        return text;
    }

    [Fact]
    public void Scratch()
    {
        Player player = StartLevel("Tutorial_Flick_Flowers");
        Log(player, "wait 2");
        // pump: the pump at (-11.5,-7) -> screen
        Log(player, "tap 70 115");
        Log(player, "wait 0.3");
        // flick from the balloon at (-9,-4) toward the right
        Log(player, "down 166 230");
        Log(player, "move 180 240");
        Log(player, "move 200 250");
        Log(player, "move 230 260");
        Log(player, "up 260 270");
        for (int i = 0; i < 10; i++) { Log(player, "wait 0.2"); foreach (Balloon b in UnityEngine.Object.FindObjectsOfType<Balloon>()) output.WriteLine(b.name + " " + b.transform.position + " vol " + b.Volume); }
        Log(player, "wait 3");
        Character_FlowerPlantoid f = UnityEngine.Object.FindObjectOfType<Character_FlowerPlantoid>(); if (f != null) output.WriteLine("flower water " + f.Attr_character.Water + " at " + f.transform.position);
        Log(player, "show");
    }
}
