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
}
