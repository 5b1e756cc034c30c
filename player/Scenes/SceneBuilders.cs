// The scene builders by scene name (what the player can load).
using System;
using System.Collections.Generic;

public static class SceneBuilders
{
    public static readonly Dictionary<string, Action> All = new Dictionary<string, Action>
    {
        { "Intro_Vertical", IntroVertical.Build },
        { "Tutorial_Flick_Flowers", BBLevels.TutorialFlickFlowers },
        { "BB_Defense_01", BBLevels.Defense },
        { "BB_FirePrince_01", BBLevels.FirePrince },
        { "BB_Flowers_01", BBLevels.Flowers },
        { "BB_LeakyBucket_01", BBLevels.LeakyBucket },
    };

    public static bool Build(string name)
    {
        Action build;
        if (!All.TryGetValue(name, out build))
        {
            return false;
        }
        build();
        return true;
    }
}
