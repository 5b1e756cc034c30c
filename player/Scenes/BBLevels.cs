// BB's level scenes: the first level "Tutorial_Flick_Flowers" and one plain level of each level
// controller kind. Each holds the level frame (BBKit.Level), a launcher and its level's objects.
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
}
