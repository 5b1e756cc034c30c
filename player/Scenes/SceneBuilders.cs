// The scene builders by scene name (what the player can load).
using System;
using System.Collections.Generic;

public static class SceneBuilders
{
    public static readonly Dictionary<string, Action> All = new Dictionary<string, Action>
    {
        { "Intro_Vertical", IntroVertical.Build },
        { "Login_Vertical", FrontEnd.Build },
        { "Common_FrontEnd", FrontEnd.Build },
        { "GameTips", FrontEnd.GameTips },
        { "Credits", FrontEnd.Credits },
        { "CombinedCredits", FrontEnd.Credits },
        { "RotateToHorizontal", () => FrontEnd.Rotate(string.Empty) },
        { "RotateToVertical", () => FrontEnd.Rotate("_endGame") },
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
