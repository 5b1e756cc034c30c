// The scene builders by scene name (what the player can load).
using System;
using System.Collections.Generic;

/// <summary>
/// Maps each scene name the player can load to an action that builds that scene in code, and Build
/// runs the action for a given name. Several names share one builder: every Level_ name goes to
/// MMLevels.Build, which tells the levels apart by reading the loaded scene's name itself. BB
/// levels are wrapped by BBLevel, so each one builds its own play and then adds the common level
/// objects. The two Rotate scenes share FrontEnd.Rotate and differ only in the suffix argument they
/// pass.
/// </summary>
public static class SceneBuilders
{
    /// <summary>
    /// The dictionary is filled when the class is first used; its keys compare case-sensitively,
    /// and a repeated key in this initializer would throw while the type initializes.
    /// </summary>
    public static readonly Dictionary<string, Action> All = new Dictionary<string, Action>
    {
        { "Intro_Vertical", IntroVertical.Build },
        { "Login_Vertical", FrontEnd.Build },
        { "Common_FrontEnd", FrontEnd.Build },
        { "GameTips", FrontEnd.GameTips },
        { "Credits", FrontEnd.Credits },
        { "CombinedCredits", FrontEnd.Credits },
        { "Title", FrontEnd.Title },
        { "RotateToHorizontal", () => FrontEnd.Rotate(string.Empty) },
        { "RotateToVertical", () => FrontEnd.Rotate("_endGame") },
        { "Level_Intro_HowTo", MMLevels.Build },
        { "Level_Intro_AllElbows", MMLevels.Build },
        { "Level_Intro_Twist", MMLevels.Build },
        { "Level_SetShift_Normal_Square_A", MMLevels.Build },
        { "Level_Intro_BasicMemory", MMLevels.Build },
        { "Level_Memory_Intuition", MMLevels.Build },
        { "Level_Memory_Overkill_A", MMLevels.Build },
        { "Level_Memory_InnerWorld_B", MMLevels.Build },
        { "Level_Timed_Intro", MMLevels.Build },
        { "Level_Timed_Nine_A", MMLevels.Build },
        { "Level_SetShift_Trick_Square_A", MMLevels.Build },
        { "Level_Timed_Blanket_Nine", MMLevels.Build },
        { "Level_Memory_FiveByFive", MMLevels.Build },
        { "Level_Timed_Twelve_A", MMLevels.Build },
        { "Level_Linked_HowTo", MMLevels.Build },
        { "Level_Linked_Brick_A", MMLevels.Build },
        { "Level_Linked_Two_Step_A", MMLevels.Build },
        { "Level_SetShift_Trick_Block_A", MMLevels.Build },
        { "Level_Linked_Bullet_A", MMLevels.Build },
        { "Level_Linked_Ramifications_A", MMLevels.Build },
        { "Level_Linked_Difficult_A", MMLevels.Build },
        { "Level_Simple_UFO_A", MMLevels.Build },
        { "Level_SimpleSquare_A", MMLevels.Build },
        { "Level_SoClose_A", MMLevels.Build },
        { "Level_SoClose_B", MMLevels.Build },
        { "Level_Memory_PureMemory", MMLevels.Build },
        { "Level_SimpleSquare_B", MMLevels.Build },
        { "Level_SetShift_Normal_Blocked_A", MMLevels.Build },
        { "Level_Memory_Overkill_B", MMLevels.Build },
        { "Level_Memory_FourByFour", MMLevels.Build },
        { "Level_Memory_InnerWorld_A", MMLevels.Build },
        { "Level_Memory_Winding_A", MMLevels.Build },
        { "Level_Simple_UFO_B", MMLevels.Build },
        { "Level_Memory_FourByFive", MMLevels.Build },
        { "Level_Timed_Three_A", MMLevels.Build },
        { "Level_Timed_Eight_A", MMLevels.Build },
        { "Level_Timed_Intuition_A", MMLevels.Build },
        { "Level_Timed_TwoPairs_A", MMLevels.Build },
        { "Level_Linked_FourSquare_A", MMLevels.Build },
        { "Level_Memory_FiveBySix", MMLevels.Build },
        { "Level_Memory_Grid", MMLevels.Build },
        { "Game", WW.Game },
        { "Tutorial", WW.Tutorial },
        { "Tutorial_Flick_Flowers", BBLevel(BBLevels.TutorialFlickFlowers) },
        { "BB_Defense_01", BBLevel(BBLevels.Defense) },
        { "BB_FirePrince_01", BBLevel(BBLevels.FirePrince) },
        { "BB_Flowers_01", BBLevel(BBLevels.Flowers) },
        { "BB_LeakyBucket_01", BBLevel(BBLevels.LeakyBucket) },
        { "000_00_Intro", BBMenus.Splash },
        { "000_01_MainMenu", BBMenus.MainMenu },
        { "Menu", BBMenus.MenuBackdrop },
        { "000_02_LevelSelect", BBMenus.LevelSelect },
        { "SandyBeaches", BBMenus.LevelSelect },
        { "000_05_Credits", FrontEnd.Credits },
        { "BB_Cameras", BBMenus.Cameras },
        { "BB_Survival_01", ToolScenes.Survival },
        { "DradetixTest", ToolScenes.DradetixTest },
        { "TouchTest", ToolScenes.TouchTest },
        { "CFX_Demo", ToolScenes.CFXDemo },
        { "BB_Defense_02", BBLevel(BBLevels.Defense02) },
        { "BB_Grabber_01", BBLevel(BBLevels.Grabber, false) },
        { "BB_Slingshot_01", BBLevel(BBLevels.Slingshot, false) },
    };

    // A BB level: its play, then what every level holds besides; the grabber's and the
    // slingshot's levels steer their camera themselves, without the track camera and its intro.
    private static Action BBLevel(Action build, bool trackCamera = true)
    {
        // The returned closure keeps build and trackCamera, so each call of BBLevel gives its own
        // action; false is passed only for BB_Grabber_01 and BB_Slingshot_01.
        return () =>
        {
            build();
            // This runs after the level's own build, so the common objects are added to a scene
            // that already holds the level's play.
            BBMenus.AddToLevel(trackCamera);
        };
    }

    public static bool Build(string name)
    {
        Action build;
        // A null name makes TryGetValue throw ArgumentNullException instead of returning false.
        if (!All.TryGetValue(name, out build))
        {
            // For an unknown name nothing is built and the caller learns that only from this
            // false.
            return false;
        }
        // An exception from the builder passes out of Build, so a true result means the builder
        // ran to its end.
        build();
        return true;
    }
}
