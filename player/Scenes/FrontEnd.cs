// Scenes "Common_FrontEnd" and "Login_Vertical" (the same front-end scene): the panels that
// Controller_CommonFrontEnd finds under the Canvas, with their buttons wired to its handlers;
// "GameTips" (Controller_GameTips); "Credits" and "CombinedCredits" (Controller_CreditsScreen);
// "RotateToHorizontal" and "RotateToVertical" (Controller_Rotate); "Title" (a tap starts the front end).
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each public method builds one scene's objects through Kit. It calls Kit.FrontEndBasics first, so
/// the globals, deep-link receiver, event system and camera exist before the scene's controller and
/// UI are added.
/// </summary>
public static class FrontEnd
{
    /// <summary>
    /// The controller is created before any UI so every button below can be wired straight to its
    /// handler methods. Every panel hangs off the one Canvas, so the names and parent chains here
    /// are what the controller looks up.
    /// </summary>
    public static void Build()
    {
        // Kit.StaticGlobals inside this call returns early when an object named StaticGlobals
        // already exists, so reloading this scene keeps the first set of globals.
        Kit.FrontEndBasics();
        Kit.Obj("LocalizationInitializer").AddComponent<LocalizationInitializer>();
        Controller_CommonFrontEnd c = Kit.Obj("Controller").AddComponent<Controller_CommonFrontEnd>();
        Transform canvas = Kit.Canvas();

        Kit.Panel("Panel_Landing", canvas);

        // The splash buttons sit under a ScrollWindow child rather than directly on the panel.
        Transform splash = Kit.UI("ScrollWindow", Kit.Panel("Panel_Splash", canvas)).transform;
        // Play now and Sign up start inactive with their handlers already wired, so only Log in
        // shows until something turns them on.
        Kit.Button("Button_PlayNow", splash, c.PlayWithoutSignupButtonClicked, "Play now").gameObject.SetActive(false);
        Kit.Button("Button_LoginSignup", splash, c.LoginSignupButtonClicked, "Sign up").gameObject.SetActive(false);
        Kit.Button("Button_Login", splash, c.LoginButtonClicked, "Log in");

        // Text_Status starts empty; the same child name appears again under Panel_JobCodeStatus,
        // so the two are told apart only by their parent panel.
        Kit.Text("Text_Status", Kit.Panel("Panel_Status", canvas), "");

        Transform picker = Kit.Panel("Panel_LanguagePicker", canvas);
        Kit.Text("Text_Language", Kit.UI("Title", picker).transform, "Language");
        // A lambda is needed here because UnityAction takes no arguments, so each language button
        // bakes its fixed string into the call.
        Kit.Button("Button_English", picker, () => c.PickLanguage("en"), "English");
        Kit.Button("Button_French", picker, () => c.PickLanguage("French"), "Français");

        Transform loggedIn = Kit.Panel("Panel_LoggedIn", canvas);
        Kit.Text("Text_HelloUser", loggedIn, "");
        Transform games = Kit.UI("Panel", loggedIn).transform;
        Transform container = Kit.UI("Container", Kit.UI("ScrollSnap", games).transform).transform;
        // The play buttons are built twice, once directly on the inner Panel and once under
        // ScrollSnap/Container, giving two sets with the same names and handlers.
        foreach (Transform parent in new Transform[] { games, container })
        {
            // The controller shows the buttons that fit the build.
            PlayButton("Button_PlayMM", parent, c.PlayMMButtonClicked, "MM");
            PlayButton("Button_PlayWW", parent, c.PlayDDButtonClicked, "WW");
            PlayButton("Button_PlayBB", parent, c.PlayBBButtonClicked, "BB");
        }
        Kit.Button("Button_JobCode", loggedIn, c.JobCodeButtonClicked, "Job code");
        Kit.Button("Button_Credits", loggedIn, c.CreditsButtonClicked, "Credits");
        Kit.Button("Button_OtherGames", loggedIn, c.OtherGamesButtonClicked, "Other games");
        Kit.Button("Button_MyKnacks", loggedIn, c.MyKnacksButtonClicked, "My knacks");
        Kit.Button("Button_Logout", loggedIn, c.LogoutButtonClicked, "Log out");

        // Passing false for image leaves Panel_Foreground without an Image, so it draws no
        // full-panel graphic of its own over the panels built before it.
        Transform foreground = Kit.Panel("Panel_Foreground", canvas, null, false);
        // The webview underlay is nested in the foreground and starts inactive, so its Close
        // button is only reachable once something activates it.
        Transform underlay = Kit.Panel("Panel_WebviewBG", foreground);
        underlay.gameObject.SetActive(false);
        Kit.Button("Button_Close", underlay, c.CloseWebview, "Close");
        Kit.Button("Button_Menu", foreground, c.MenuButtonClicked, "Menu");
        Kit.Button("Button_Language", foreground, c.ChangeLanguageButtonClicked, "Language");

        Transform jobCode = Kit.Panel("Panel_JobCode", canvas);
        // Back on this panel, on Credits and on Other games calls CancelToLoggedInButtonClicked,
        // while EndGame and RegisterUpsell use BackButtonPressed.
        Kit.Button("Button_Skip", jobCode, c.CancelToLoggedInButtonClicked, "Back");
        Transform jobCodeContent = Content(jobCode);
        // The lambda discards the new text, so UpdateJobCodeLabel runs on every change without
        // being told the field's value.
        Kit.Input("InputField_JobCode", jobCodeContent).onValueChanged.AddListener(text => c.UpdateJobCodeLabel());
        Kit.Button("Button_Submit", jobCodeContent, c.SubmitJobCodeButtonClicked, "Submit");
        // Despite its name, this child is a plain RectTransform object; no CanvasGroup component
        // is added here.
        Transform group = Kit.UI("CanvasGroup", jobCodeContent).transform;
        Kit.Text("Label_JobCode", group, "Opportunity code");
        Kit.Text("Text_Instructions", group, "");

        Kit.Text("Text_Status", Kit.Panel("Panel_JobCodeStatus", canvas), "");

        Transform credits = Kit.Panel("Panel_Credits", canvas);
        Kit.Button("Button_Cancel", credits, c.CancelToLoggedInButtonClicked, "Back");
        Texts(Content(credits), "Text_Title1", "Text_Title2", "Text_Title3");

        Transform endGame = Kit.Panel("Panel_EndGame", canvas);
        Kit.Button("Button_Cancel", endGame, c.BackButtonPressed, "Back");
        Texts(Content(endGame), "Text_Title1", "Text_Title2");

        // Panel_RegisterUpsell starts inactive, unlike most panels built here, which are left
        // active.
        Transform upsell = Kit.Panel("Panel_RegisterUpsell", canvas);
        upsell.gameObject.SetActive(false);
        Kit.Button("Button_Cancel", upsell, c.BackButtonPressed, "Back");
        Transform upsellContent = Content(upsell);
        Texts(upsellContent, "Text_Title1", "Text_Title2");
        Kit.Button("Button_Signup", upsellContent, c.RegisterUpsellSignupButtonClicked, "Sign up");
        Kit.Button("Button_Login", upsellContent, c.RegisterUpsellLoginButtonClicked, "Log in");

        Transform otherGames = Kit.Panel("Panel_OtherGames", canvas);
        Kit.Button("Button_Cancel", otherGames, c.CancelToLoggedInButtonClicked, "Back");
        // Titles and descriptions exist for Selbelor, BB, WW and MM in the same order in each
        // group, and all start empty.
        Texts(Content(otherGames), "Text_Instructions", "Text_AppTitle_Selbelor", "Text_AppTitle_BB", "Text_AppTitle_WW", "Text_AppTitle_MM",
            "Text_AppDescription_Selbelor", "Text_AppDescription_BB", "Text_AppDescription_WW", "Text_AppDescription_MM");

        Transform dataReview = Kit.Panel("Panel_DataReview", canvas);
        Kit.Button("Button_Cancel", dataReview, c.CloseDataReview, "Back");
        Kit.Button("Button_Upload", dataReview, c.UploadButtonPressed, "Upload");
        Kit.Button("Button_Detail", dataReview, c.DataReviewDetailButtonClicked, "Details");
        Texts(Content(dataReview), "Text_DataReview", "Text_DataReviewDetail");

        Transform menu = Kit.Panel("Panel_OptionsMenu", canvas);
        // The menu reuses the child name Text_Language under its Title, labelled Menu here.
        Kit.Text("Text_Language", Kit.UI("Title", menu).transform, "Menu");
        Kit.Button("Button_Close", menu, c.CloseMenu, "Close");
        Transform menuContent = Content(menu);
        // MenuButton adds CloseMenu before the given handler, and UnityEvent listeners run in the
        // order they were added, so each entry closes the menu and then runs its action.
        MenuButton("Button_SelbelorCode", menuContent, c, c.JobCodeButtonClicked);
        MenuButton("Button_SelbelorShare", menuContent, c, c.MyKnacksButtonClicked);
        MenuButton("Button_SelbelorApp", menuContent, c, c.OtherGamesButtonClicked);
        MenuButton("Button_DataUpload", menuContent, c, c.DataReviewButtonClicked);
        MenuButton("Button_Credits", menuContent, c, c.CreditsButtonClicked);
        MenuButton("Button_LogOut", menuContent, c, c.LogoutButtonClicked);

        // Like the register upsell, this panel starts inactive.
        Transform codeUpsell = Kit.Panel("Panel_SelbelorCodeUpsell", canvas);
        codeUpsell.gameObject.SetActive(false);
        Transform codeUpsellContent = Content(codeUpsell);
        Kit.Text("Text_Description", codeUpsellContent, "");
        Kit.Button("Button_Cancel", codeUpsellContent, c.CloseSelbelorCodeUpsell, "No, thank you");
        // Yes gets CloseSelbelorCodeUpsell from Kit.Button, and JobCodeButtonClicked is added
        // after it, so one click closes the upsell and then calls the job-code handler; No only
        // closes.
        Button yes = Kit.Button("Button_YesGoToCode", codeUpsellContent, c.CloseSelbelorCodeUpsell, "Yes");
        yes.onClick.AddListener(c.JobCodeButtonClicked);
    }

    public static void GameTips()
    {
        Kit.FrontEndBasics();
        Controller_GameTips c = Kit.Obj("Controller").AddComponent<Controller_GameTips>();
        Transform canvas = Kit.Canvas();
        // The handlers sit in an array so the loop can pick one by index. Panel i uses next[i -
        // 1], so Panel_Tips_3 gets Tip3ButtonClicked. The loop bound of 4 matches the four
        // entries.
        UnityEngine.Events.UnityAction[] next = { c.Tip1ButtonClicked, c.Tip2ButtonClicked, c.Tip3ButtonClicked, c.Tip4ButtonClicked };
        for (int i = 1; i <= 4; i++)
        {
            Transform panel = Kit.Panel("Panel_Tips_" + i, canvas);
            Kit.Text("Text_TipText", Content(panel), "");
            Kit.Button("Button_Next", panel, next[i - 1], "Next");
        }
    }

    /// <summary>
    /// This builds the same Panel_Credits layout as in Build, but Back is wired to
    /// Controller_CreditsScreen instead.
    /// </summary>
    public static void Credits()
    {
        Kit.FrontEndBasics();
        Controller_CreditsScreen c = Kit.Obj("Controller").AddComponent<Controller_CreditsScreen>();
        Transform credits = Kit.Panel("Panel_Credits", Kit.Canvas());
        Kit.Button("Button_Cancel", credits, c.CancelButtonClicked, "Back");
        Texts(Content(credits), "Text_Title1", "Text_Title2", "Text_Title3");
    }

    /// <summary>
    /// The title scene holds only the basics and a StartSceneInputHandler pointed at
    /// Common_FrontEnd; no Canvas is built.
    /// </summary>
    public static void Title()
    {
        Kit.FrontEndBasics();
        Kit.Obj("StartSceneInputHandler").AddComponent<StartSceneInputHandler>().sceneToLoad = "Common_FrontEnd";
    }

    /// <summary>
    /// One builder serves both rotate scenes; they differ only in the nextTransition string handed
    /// to Controller_Rotate.
    /// </summary>
    public static void Rotate(string nextTransition)
    {
        Kit.FrontEndBasics();
        Kit.Obj("Rotate").AddComponent<Controller_Rotate>().nextTransition = nextTransition;
    }

    /// <summary>
    /// Each call adds a new ScrollWindow to the panel, so callers call it once per panel and keep
    /// the returned ScrollContent when adding several children.
    /// </summary>
    private static Transform Content(Transform panel)
    {
        return Kit.UI("ScrollContent", Kit.UI("ScrollWindow", panel).transform).transform;
    }

    /// <summary>
    /// Texts are created in argument order, so their sibling order follows the list; with no names
    /// nothing is added.
    /// </summary>
    private static void Texts(Transform parent, params string[] names)
    {
        foreach (string name in names)
        {
            Kit.Text(name, parent, "");
        }
    }

    /// <summary>
    /// The button starts inactive, with Checkmark and Unplayed Image children added after its label
    /// Text and no sprite assigned here.
    /// </summary>
    private static void PlayButton(string name, Transform parent, UnityEngine.Events.UnityAction onClick, string label)
    {
        Transform button = Kit.Button(name, parent, onClick, label).transform;
        button.gameObject.SetActive(false);
        Kit.UI("Checkmark", button).AddComponent<Image>();
        Kit.UI("Unplayed", button).AddComponent<Image>();
    }

    private static void MenuButton(string name, Transform parent, Controller_CommonFrontEnd c, UnityEngine.Events.UnityAction onClick)
    {
        // The label is an empty string rather than null, so Kit.Button still adds a child Text,
        // and an empty Text_Detail follows it.
        Button button = Kit.Button(name, parent, c.CloseMenu, "");
        button.onClick.AddListener(onClick);
        Kit.Text("Text_Detail", button.transform, "");
    }
}
