// The builds' scene lists. GameInfo picks the game from the list's length
// (SceneManager.sceneCountInBuildSettings): ww up to 10 scenes, bb 11 to 30, mm 31 to 60, all more.
using System.Collections.Generic;

public static class Builds
{
    static readonly string[] FrontEnd =
    {
        "Intro_Vertical", "Login_Vertical", "Common_FrontEnd", "GameTips", "RotateToHorizontal", "RotateToVertical"
    };

    static readonly string[] WW = { "Tutorial", "Game", "Credits" };

    // BB's level scenes are named in the scenes' inspector data, which the repo lacks; the
    // BB_* names stand in for them. The splash scene's name is not in the code either:
    // "000_00_Intro" stands in for it.
    static readonly string[] BB =
    {
        "Tutorial_Flick_Flowers", "000_01_MainMenu", "000_02_LevelSelect", "000_05_Credits", "Menu", "SandyBeaches",
        "BB_Defense_01", "BB_FirePrince_01", "BB_Flowers_01", "BB_LeakyBucket_01", "BB_Survival_01",
        "000_00_Intro", "BB_Cameras",
        "DradetixTest", "TouchTest", "CFX_Demo",
        "BB_Defense_02", "BB_Grabber_01", "BB_Slingshot_01"
    };

    // LevelController_MM's default list, then the rest of its levelLookup table.
    static readonly string[] MM =
    {
        "Credits",
        "Level_Intro_HowTo", "Level_Intro_AllElbows", "Level_Intro_Twist", "Level_SetShift_Normal_Square_A",
        "Level_Intro_BasicMemory", "Level_Memory_Intuition", "Level_Memory_Overkill_A", "Level_Memory_InnerWorld_B",
        "Level_Timed_Intro", "Level_Timed_Nine_A", "Level_SetShift_Trick_Square_A", "Level_Timed_Blanket_Nine",
        "Level_Memory_FiveByFive", "Level_Timed_Twelve_A", "Level_Linked_HowTo", "Level_Linked_Brick_A",
        "Level_Linked_Two_Step_A", "Level_SetShift_Trick_Block_A", "Level_Linked_Bullet_A",
        "Level_Linked_Ramifications_A", "Level_Linked_Difficult_A",
        "Level_Simple_UFO_A", "Level_SimpleSquare_A", "Level_SoClose_A", "Level_SoClose_B", "Level_Memory_PureMemory",
        "Level_SimpleSquare_B", "Level_SetShift_Normal_Blocked_A", "Level_Memory_Overkill_B", "Level_Memory_FourByFour",
        "Level_Memory_InnerWorld_A", "Level_Memory_Winding_A", "Level_Simple_UFO_B", "Level_Memory_FourByFive",
        "Level_Timed_Three_A", "Level_Timed_Eight_A", "Level_Timed_Intuition_A", "Level_Timed_TwoPairs_A",
        "Level_Linked_FourSquare_A", "Level_Memory_FiveBySix", "Level_Memory_Grid"
    };

    static readonly string[] Combined = { "CombinedCredits", "Title" };

    public static readonly string[] Names = { "all", "ww", "bb", "mm" };

    // Where --scene may start: the scenes that no scene of a build loads by name and that hold no
    // game (the title, the credits and the test scenes). Every game is reached through the front end.
    public static readonly string[] Starts =
    {
        "Title", "Credits", "CombinedCredits", "000_05_Credits",
        "DradetixTest", "TouchTest", "CFX_Demo", "BB_Survival_01", "BB_Cameras"
    };

    // The build's scene list, first scene first; null for an unknown build.
    public static List<string> Scenes(string build)
    {
        List<string> list = new List<string>(FrontEnd);
        switch (build)
        {
            case "ww":
                list.AddRange(WW);
                break;
            case "bb":
                list.AddRange(BB);
                break;
            case "mm":
                list.AddRange(MM);
                break;
            case "all":
                foreach (string[] part in new[] { WW, BB, MM, Combined })
                {
                    foreach (string name in part)
                    {
                        if (!list.Contains(name))
                        {
                            list.Add(name);
                        }
                    }
                }
                break;
            default:
                return null;
        }
        return list;
    }
}
