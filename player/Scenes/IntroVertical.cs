// Scene "Intro_Vertical": the intro panels (Controller_IntroVertical), the demo tile puzzle on
// panel 1, and the buttons wired to the controller's handlers.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds four intro pages on one Canvas, plus a foreground strip of navigation buttons that is
/// shared by all pages.
/// </summary>
public static class IntroVertical
{
    public static void Build()
    {
        Kit.FrontEndBasics();
        Controller_IntroVertical controller = Kit.Obj("Controller").AddComponent<Controller_IntroVertical>();

        Transform canvas = Kit.Canvas();
        // Panels are numbered from zero and labels from one, so Panel_2 shows "Intro 3/4".
        Transform panel0 = Kit.Panel("Panel_0", canvas, "Intro 1/4");
        Transform panel1 = Kit.Panel("Panel_1", canvas, "Intro 2/4");
        Transform panel2 = Kit.Panel("Panel_2", canvas, "Intro 3/4");
        Transform panel3 = Kit.Panel("Panel_3", canvas, "Intro 4/4");

        Transform content = Kit.UI("ScrollContent", Kit.UI("ScrollWindow", panel1).transform).transform;
        Transform grid = Kit.UI("Grid", content).transform;
        for (int i = 1; i <= 16; i++)
        {
            // Copying i into tile gives each lambda its own value, because a for-loop variable is
            // shared across iterations; Button_1 passes 1 and Button_16 passes 16. These tiles
            // have no label.
            int tile = i;
            Kit.Button("Button_" + i, grid, () => controller.clickButton(tile));
        }
        // Reset is created inactive, so it stays hidden until the controller turns it on.
        Kit.Button("Button_Reset", content, controller.resetGame, "Reset").gameObject.SetActive(false);

        // Each app button passes its own identifier string to pressedLaunchApp.
        Kit.Button("Button_App_BB", panel2, () => controller.pressedLaunchApp("selbelor-bb"), "BB");
        Kit.Button("Button_App_BBB", panel2, () => controller.pressedLaunchApp("selbelor-bbb"), "BBB");
        Kit.Button("Button_App_MM", panel2, () => controller.pressedLaunchApp("selbelor-mm"), "MM");
        Kit.Button("Button_App_WW", panel2, () => controller.pressedLaunchApp("selbelor-ww"), "WW");
        Kit.Button("Button_App_Hub", panel2, () => controller.pressedLaunchApp("knackapp"), "Hub");

        Kit.Button("Button_Login", panel3, controller.pressedLogin, "Log in");
        Kit.Button("Button_Signup", panel3, controller.pressedSignup, "Sign up");
        Kit.Button("Button_URL", panel3, controller.pressedURL, "Open link");

        // The foreground has no Image, and all four navigation buttons on it are active at build
        // time.
        Transform foreground = Kit.Panel("Panel_Foreground", canvas, null, false);
        Kit.Button("Button_Skip", foreground, controller.pressedSkip, "Skip");
        Kit.Button("Button_Back", foreground, controller.pressedBack, "Back");
        Kit.Button("Button_Next", foreground, controller.pressedNext, "Next");
        Kit.Button("Button_End", foreground, controller.pressedEnd, "Done");
    }
}
