/*
 * Runs the shared front-end scene as a named-state machine. Start enters "landing", InitScreen
 * looks up the canvas panels, and checkTransitionToScene reads a one-shot marker in
 * GameInfo.TransitionToScene to pick splash, login, loggedIn, endGame or registerUpsell. Each
 * state's Begin/End callbacks mostly switch panels on and off, while button callbacks and
 * coroutines do the work. Login and logout go through a UniWebView page whose message starts
 * getUser, and the Play buttons start a Logger session whose OnCreateSession event loads the next
 * scene. Shared data sits on components of the StaticGlobals object, and the static ChangeLanguage
 * rewrites every label from the Localizer.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;
using State = StateMachine.State;

/// <summary>
/// Each panel field below is filled by findGameObjects. Several Begin/End callbacks and
/// UpdateJobCodeLabel test for null and call it again, because a state change or UI event can come
/// before InitScreen has run.
/// </summary>
public class Controller_CommonFrontEnd : StateMachineObject
{
    // Transforms
    Transform UICanvas, foregroundOverlay, webviewUnderlay, landingOverlay, loggedInOverlay, overviewOverlay, creditsOverlay, jobCodeOverlay, endGameOverlay, registerUpsellOverlay, dataReviewOverlay, menuOverlay, selbelorCodeUpsellOverlay,
        otherGamesOverlay, splashOverlay, changeLanguageOverlay, statusOverlay, jobCodeStatusOverlay;
    /// <summary>
    /// Read from the StaticGlobals object in InitScreen. It holds the login token, user name, error
    /// text, per-game eligibility flags and whether the session is unregistered, and most branches
    /// in this class test it.
    /// </summary>
    UserAuthenticator authenticator;
    GameInfo gameInfo;

    Text statusText, skipLoginButtonText, welcomeText, jobCodeStatusText, jobCodeConfirmationText, labelJobCodeText, dataReviewText, dataReviewTextDetail;
    InputField jobCodeField;
    Button wyk, dataUpload, showKnacksButton, skipLoginButton, splashLoginButton;

    Transform mmButton, wwButton, bbButton;
    /// <summary>
    /// Set to the name of the state being left when splash or login ends.
    /// </summary>
    string popupDismissalReturnState;

    /// <summary>
    /// These two flags start true. showTips decides whether sessionCreated loads the tips scene or
    /// the rotate scene.
    /// </summary>
    private bool shouldLogin = true;
    private bool showTips = true;
    /// <summary>
    /// When shouldLogout is set by a failed login or session error, both login buttons open the
    /// logout page instead of the signup or login page.
    /// </summary>
    bool useSocialLogin, shouldLogout, shouldRegister, shouldSkipToLogin, sessionCreationComplete;

    UniWebView webView;

    private string webViewStatus = "none";
    /// <summary>
    /// Holds the last raw web view message that was handled, so OnReceivedWebViewMessage can drop
    /// the same message if it arrives again in a row. logout() clears it so the message after a new
    /// login page is never dropped.
    /// </summary>
    private string webviewMessageToIgnore = string.Empty;
    /// <summary>
    /// Set only after the three eligibility checks finish, so checkEligibility does its network
    /// work at most once per controller.
    /// </summary>
    private bool eligibilityChecked = false;

    /// <summary>
    /// Registers every front-end state by name with its Update, Begin and End callbacks. GotoState,
    /// BackButtonPressed and GetCurrentStateName compare against these exact strings, so renaming
    /// one means changing every literal that refers to it.
    /// </summary>
    protected override void InitStates()
    {
        base.InitStates();

        AddState(new State("landing", null, LandingUpdate, LandingBegin, LandingEnd));
        AddState(new State("splash", null, SplashUpdate, SplashBegin, SplashEnd));
        AddState(new State("login", null, LoginUpdate, LoginBegin, LoginEnd));
        AddState(new State("loggedIn", null, LoggedInUpdate, LoggedInBegin, LoggedInEnd));
        AddState(new State("myKnacks", null, MyKnacksUpdate, MyKnacksBegin, MyKnacksEnd));
        AddState(new State("credits", null, CreditsUpdate, CreditsBegin, CreditsEnd));
        AddState(new State("jobCode", null, JobCodeUpdate, JobCodeBegin, JobCodeEnd));
        AddState(new State("jobCodeStatus", null, JobCodeStatusUpdate, JobCodeStatusBegin, JobCodeStatusEnd));
        AddState(new State("otherGames", null, OtherGamesUpdate, OtherGamesBegin, OtherGamesEnd));
        AddState(new State("logout", null, LogoutUpdate, LogoutBegin, LogoutEnd));
        AddState(new State("endGame", null, EndGameUpdate, EndGameBegin, EndGameEnd));
        AddState(new State("registerUpsell", null, RegisterUpsellUpdate, RegisterUpsellBegin, RegisterUpsellEnd));

    }

    // Use this for initialization
    protected override void Start()
    {
        // timeScale is forced back to 1 because this scene can be reached from a game scene, and
        // the Wait coroutine and UI timing should not inherit a paused or scaled clock.
        base.Start();
        Time.timeScale = 1.0f;
        // Landing is entered before any panel references exist. This works because LandingBegin is
        // empty, and LandingEnd only runs later, after InitScreen has found the panels.
        GotoState("landing");

        // StartCoroutine runs InitScreen synchronously up to its first yield, so findGameObjects,
        // the panel setup and checkTransitionToScene all complete inside Start.
        StartCoroutine("InitScreen");

        // Runs ChangeLanguage a second time one second after start, so labels are refreshed if the
        // Localizer's language changes during the first second.
        StartCoroutine("LocalizeSanityCheck");
    }


    protected override void Update()
    {
        base.Update();
        // Unity reports the Android hardware back button as the Escape key, so this one check
        // handles both the keyboard and the device back button.
        if (Input.GetKeyDown(KeyCode.Escape))
            BackButtonPressed();
    }

    protected override void OnDestroy()
    {
        // The Logger events are static, so a handler left subscribed would keep this destroyed
        // controller reachable and be called after the scene unloads. The OnSendDataResponse
        // removal matches the subscription made when the data review opens.
        base.OnDestroy();
        Logger.OnCreateSession -= sessionCreated;
        Logger.OnCreateSessionError -= sessionCreationError;
        Logger.OnSendDataResponse -= updateDataReview;
    }

    /// <summary>
    /// Looks up every panel and text component by fixed hierarchy paths under the object named
    /// "Canvas". Any renamed object in the scene makes Find return null, and the following
    /// GetComponent or SetActive call then throws.
    /// </summary>
    void findGameObjects()
    {
        //---- Canvas ----//
        UICanvas = GameObject.Find("Canvas").transform;

        // Getting Specific Canvases:

        splashOverlay = UICanvas.Find("Panel_Splash");
        statusOverlay = UICanvas.Find("Panel_Status");
        changeLanguageOverlay = UICanvas.Find("Panel_LanguagePicker");
        landingOverlay = UICanvas.Find("Panel_Landing");
        loggedInOverlay = UICanvas.Find("Panel_LoggedIn");
        foregroundOverlay = UICanvas.Find("Panel_Foreground");
        webviewUnderlay = UICanvas.Find("Panel_Foreground/Panel_WebviewBG");
        jobCodeOverlay = UICanvas.Find("Panel_JobCode");
        jobCodeStatusOverlay = UICanvas.Find("Panel_JobCodeStatus");
        creditsOverlay = UICanvas.Find("Panel_Credits");
        endGameOverlay = UICanvas.Find("Panel_EndGame");
        registerUpsellOverlay = UICanvas.Find("Panel_RegisterUpsell");
        otherGamesOverlay = UICanvas.Find("Panel_OtherGames");
        dataReviewOverlay = UICanvas.Find("Panel_DataReview");
        menuOverlay = UICanvas.Find("Panel_OptionsMenu");
        selbelorCodeUpsellOverlay = UICanvas.Find("Panel_SelbelorCodeUpsell");

        // Getting Sub GameObjects:

        jobCodeField = jobCodeOverlay.Find("ScrollWindow/ScrollContent/InputField_JobCode").GetComponent<InputField>();
        labelJobCodeText = jobCodeOverlay.Find("ScrollWindow/ScrollContent/CanvasGroup/Label_JobCode").GetComponent<Text>();
        dataReviewText = dataReviewOverlay.Find("ScrollWindow/ScrollContent/Text_DataReview").GetComponent<Text>();
        dataReviewTextDetail = dataReviewOverlay.Find("ScrollWindow/ScrollContent/Text_DataReviewDetail").GetComponent<Text>();
        jobCodeStatusText = jobCodeStatusOverlay.Find("Text_Status").GetComponent<Text>();
        welcomeText = loggedInOverlay.Find("Text_HelloUser").GetComponent<Text>();
        skipLoginButton = splashOverlay.Find("ScrollWindow/Button_PlayNow").GetComponent<Button>();
        skipLoginButtonText = splashOverlay.Find("ScrollWindow/Button_PlayNow/Text").GetComponent<Text>();
        splashLoginButton = splashOverlay.Find("ScrollWindow/Button_LoginSignup").GetComponent<Button>();
        statusText = statusOverlay.Find("Text_Status").GetComponent<Text>();

        // The number of scenes in the build settings decides which play buttons appear. For
        // example, a build with 25 scenes takes the second branch: only the BB button inside the
        // scroll container is shown, moved onto the MM button's position. A build with 61 or more
        // scenes shows all three buttons from the scroll container.
        if (SceneManager.sceneCountInBuildSettings <= 10)
        {
            mmButton = UICanvas.Find("Panel_LoggedIn/Panel/Button_PlayMM");
            wwButton = UICanvas.Find("Panel_LoggedIn/Panel/ScrollSnap/Container/Button_PlayWW");
            bbButton = UICanvas.Find("Panel_LoggedIn/Panel/Button_PlayBB");
            // The single remaining button is moved to where the MM button sits, so it takes the
            // main slot instead of its place in the scroll list.
            wwButton.position = mmButton.position;
            mmButton.gameObject.SetActive(false);
            wwButton.gameObject.SetActive(true);
            bbButton.gameObject.SetActive(false);
        }
        else if (SceneManager.sceneCountInBuildSettings <= 30)
        {
            mmButton = UICanvas.Find("Panel_LoggedIn/Panel/Button_PlayMM");
            wwButton = UICanvas.Find("Panel_LoggedIn/Panel/Button_PlayWW");
            bbButton = UICanvas.Find("Panel_LoggedIn/Panel/ScrollSnap/Container/Button_PlayBB");
            bbButton.position = mmButton.position;
            mmButton.gameObject.SetActive(false);
            wwButton.gameObject.SetActive(false);
            bbButton.gameObject.SetActive(true);
        }
        else if (SceneManager.sceneCountInBuildSettings <= 60)
        {
            mmButton = UICanvas.Find("Panel_LoggedIn/Panel/ScrollSnap/Container/Button_PlayMM");
            wwButton = UICanvas.Find("Panel_LoggedIn/Panel/Button_PlayWW");
            bbButton = UICanvas.Find("Panel_LoggedIn/Panel/Button_PlayBB");

            mmButton.gameObject.SetActive(true);
            wwButton.gameObject.SetActive(false);
            bbButton.gameObject.SetActive(false);
        }
        else
        {
            mmButton = UICanvas.Find("Panel_LoggedIn/Panel/ScrollSnap/Container/Button_PlayMM");
            wwButton = UICanvas.Find("Panel_LoggedIn/Panel/ScrollSnap/Container/Button_PlayWW");
            bbButton = UICanvas.Find("Panel_LoggedIn/Panel/ScrollSnap/Container/Button_PlayBB");

            mmButton.gameObject.SetActive(true);
            wwButton.gameObject.SetActive(true);
            bbButton.gameObject.SetActive(true);
        }


    }


    /// <summary>
    /// Performs the one-time scene setup. Panels are found and set to the landing layout, then the
    /// global components and Logger handlers are hooked up. Finally the language is applied and the
    /// entry route is chosen from the transition marker.
    /// </summary>
    protected IEnumerator InitScreen()
    {
        findGameObjects();

        // Only the landing panel starts visible. Every other panel waits for the Begin callback of
        // its state, or for its button, to show it.
        landingOverlay.gameObject.SetActive(true);
        foregroundOverlay.gameObject.SetActive(false);
        splashOverlay.gameObject.SetActive(false);
        statusOverlay.gameObject.SetActive(false);
        changeLanguageOverlay.gameObject.SetActive(false);
        loggedInOverlay.gameObject.SetActive(false);
        jobCodeOverlay.gameObject.SetActive(false);
        creditsOverlay.gameObject.SetActive(false);
        endGameOverlay.gameObject.SetActive(false);
        otherGamesOverlay.gameObject.SetActive(false);
        jobCodeStatusOverlay.gameObject.SetActive(false);
        dataReviewOverlay.gameObject.SetActive(false);
        menuOverlay.gameObject.SetActive(false);

        authenticator = GameObject.Find("StaticGlobals").GetComponent<UserAuthenticator>();
        // Retries any queued analytics batches at startup. This must come after findGameObjects
        // because it writes to dataReviewText.
        UploadButtonPressed();

        // These subscriptions are what make a Play button's logger.NewSession call end in
        // sessionCreated or sessionCreationError. OnDestroy removes them.
        Logger.OnCreateSession += sessionCreated;
        Logger.OnCreateSessionError += sessionCreationError;

        gameInfo = GameObject.Find("StaticGlobals").GetComponent<GameInfo>();
        // The Unity device identifier is stored before checkEligibility runs. checkEligibility
        // only calls the server when DeviceID is not empty.
        gameInfo.DeviceID = SystemInfo.deviceUniqueIdentifier;

        // Initial language check
        ChangeLanguage();
        // Must run last, because its branches use authenticator, gameInfo and the panel references
        // set above.
        checkTransitionToScene();

        yield return null;
    }

    /// <summary>
    /// Waits one real second and then reapplies every localized label.
    /// </summary>
    public IEnumerator LocalizeSanityCheck()
    {
        yield return new WaitForSeconds(1f);
        ChangeLanguage();
    }

    /// <summary>
    /// Adds the current language as an extra query parameter to a URL that already has one. For
    /// example, with Localizer.Language "fr", "...?next=x" becomes "...?next=x&amp;lng=fr". When
    /// the Localizer marks the language as unsupported, the URL is returned unchanged and the page
    /// uses its own default.
    /// </summary>
    private string appendLanguageHTMLParameter(string urlToAppend)
    {
        string appendedString = string.Empty;
        if (Localizer.UnsupportedLanguage)
        {
            return urlToAppend;
        }
        appendedString = urlToAppend + "&lng=" + Localizer.Language;
        return appendedString;
    }

    /// <summary>
    /// Acts on the marker in gameInfo.TransitionToScene. Other scenes set it, and so do the
    /// register-upsell buttons. Each recognised marker is cleared before the state change, so when
    /// this method runs again through SplashBegin it takes the default branch.
    /// </summary>
    private void checkTransitionToScene()
    {
        if (gameInfo.TransitionToScene == "_register")
        {
            gameInfo.TransitionToScene = string.Empty;
            GotoState("splash");
            // Opens the signup page in a web view that shows itself once loaded. The next
            // parameter asks the page to redirect to the uniwebview scheme, which UniWebView turns
            // into the message handled by OnReceivedWebViewMessage.
            createWebView(appendLanguageHTMLParameter("https://account.gameportal.example/signup?next=uniwebview%3A%2F%2F"), true);
        }
        else if (gameInfo.TransitionToScene == "_login")
        {
            gameInfo.TransitionToScene = string.Empty;
            GotoState("splash");
            createWebView(appendLanguageHTMLParameter("https://account.gameportal.example/login?next=uniwebview%3A%2F%2F"), true);
        }
        else if (gameInfo.TransitionToScene == "_useToken")
        {
            gameInfo.TransitionToScene = string.Empty;
            GotoState("login");
            // A token is expected to be present already, so the user is fetched right away with no
            // web page.
            StartCoroutine("getUser");
        }
        else if (gameInfo.TransitionToScene == "_endGame")
        {
            gameInfo.TransitionToScene = string.Empty;
            // Returning from a game: an unregistered player is offered registration first. A
            // registered player with batches still queued lands on loggedIn with the data review
            // open. Otherwise the end-game panel is shown.
            if (authenticator.UnregisteredSession)
            {
                GotoState("registerUpsell");
            }
            else
            {
                Logger logger = GameObject.Find("StaticGlobals").GetComponent<Logger>();
                if (logger.queuedBatchPostsCount > 0)
                {
                    GotoState("loggedIn");
                    DataReviewButtonClicked();
                }
                else
                {
                    GotoState("endGame");
                }
            }
        }
        else if (gameInfo.TransitionToScene == "_registerUpsell")
        {
            gameInfo.TransitionToScene = string.Empty;
            GotoState("registerUpsell");
        }
        else
        {
            // With no marker, this is a normal start: the splash screen is shown and eligibility
            // is checked, which reveals the play-now and login buttons.
            GotoState("splash");
            StartCoroutine("checkEligibility");
        }
    }

    /// <summary>
    /// Asks the authenticator whether each of the three games may be played on this device. The
    /// splash buttons stay hidden until this finishes. With an empty DeviceID the buttons are shown
    /// straight away without any check.
    /// </summary>
    protected IEnumerator checkEligibility()
    {
        if (eligibilityChecked) { yield break; } //only check eligibility once

        gameInfo = GameObject.Find("StaticGlobals").GetComponent<GameInfo>();

        string storedDeviceUniqueID = string.Empty;
        storedDeviceUniqueID = string.Empty;
        if (storedDeviceUniqueID != string.Empty && storedDeviceUniqueID != null)
        {
            gameInfo.DeviceID = storedDeviceUniqueID;
        }
        if (gameInfo.DeviceID == string.Empty || gameInfo.DeviceID == null)
        {
            skipLoginButton.gameObject.SetActive(true);
            splashLoginButton.gameObject.SetActive(true);
        }
        else
        {
            // The first two checks are started and left running. Only the MM check is awaited, so
            // the buttons can appear while the BB or WW result is still pending.
            StartCoroutine(authenticator.checkEligibility(gameInfo.VersionPrefix + ".22.16", "BalloonBrigade4Business"));
            StartCoroutine(authenticator.checkEligibility(gameInfo.VersionPrefix + ".22.16", "WasabiWaiterMobile"));
            yield return StartCoroutine(authenticator.checkEligibility(gameInfo.VersionPrefix + ".22.16", "MetaMaze"));
            eligibilityChecked = true;
            skipLoginButton.gameObject.SetActive(true);
            splashLoginButton.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Fetches the user for the stored JWT token. On success it saves the token and shows the
    /// logged-in screen with the code upsell panel. On failure it shows the error for 2.5 seconds,
    /// sets shouldLogout and returns to splash.
    /// </summary>
    protected IEnumerator getUser()
    {
        // Polls once per frame until the authenticator and the panels it writes to have been
        // found. This coroutine can be started from a web view message or from InitScreen.
        while (authenticator == null || statusText == null || statusOverlay == null || splashOverlay == null || changeLanguageOverlay == null)
            yield return StartCoroutine(WaitOneFrame());
        if (authenticator.JwtToken != string.Empty)
        {
            statusText.text = Localizer.GetText("Logging_in");
            yield return StartCoroutine(authenticator.getUser());
            if (authenticator.isLoggedIn())
            {
                // The token is saved only when a GameDataManager is available. Without one, the
                // login still works for this run.
                if (GameDataManager != null)
                {
                    GameDataManager.Data.loggedInUserJwtToken = authenticator.JwtToken;
                    GameDataManager.saveGame();
                }
                GotoState("loggedIn");
                // The code upsell panel is an overlay on top of the loggedIn state. It is closed
                // by CloseSelbelorCodeUpsell or by the back button.
                selbelorCodeUpsellOverlay.gameObject.SetActive(true);
                yield break;
            }
            else
            {
                statusText.text = authenticator.ErrorString;
                Debug.Log("error: " + authenticator.ErrorString);
                shouldLogout = true;
            }

        }
        else
        {
            statusText.text = Localizer.GetText("Please_log_in_again");
            shouldLogout = true;
        }
        yield return StartCoroutine(Wait(2.5f));
        GotoState("splash");

    }

    /// <summary>
    /// Handler for Logger.OnCreateSession. It stores the first scene of the chosen game in
    /// TransitionToScene: the first level for MM, otherwise the tutorial. It then leaves this
    /// scene, either through the tips scene or the rotate screen, which are expected to read that
    /// value.
    /// </summary>
    protected void sessionCreated()
    {

        sessionCreationComplete = true;
        if (gameInfo.GameName == "MetaMaze")
            gameInfo.TransitionToScene = LevelController_MM.GetFirstLevelSceneName();
        else
            gameInfo.TransitionToScene = gameInfo.TutorialSceneName;


        if (showTips == true)
            Application.LoadLevel("GameTips");
        else
            Application.LoadLevel("RotateToHorizontal");

    }

    /// <summary>
    /// Handler for Logger.OnCreateSessionError. It shows the logger's ErrorString, replaced by
    /// ErrorDetail when that is present, and marks the session for logout before returning to
    /// splash.
    /// </summary>
    public void sessionCreationError()
    {
        Logger logger = GameObject.Find("StaticGlobals").GetComponent<Logger>();

        statusText.text = logger.ErrorString;

        if (logger.ErrorDetail != string.Empty && logger.ErrorDetail != null)
        {
            statusText.text = logger.ErrorDetail;
            Debug.Log("error: " + logger.ErrorDetail);
        }
        shouldLogout = true;
        // The coroutine started here runs on its own. The state change below happens right away
        // and does not wait for it.
        StartCoroutine(Wait(3.5f));
        // The state check means a failure while already on splash does not re-enter splash.
        if (GetCurrentStateName() != "splash")
            GotoState("splash");
    }

    // Button Callbacks
    // Landing
    public void LoginSignupButtonClicked()
    {
        // After a failed login or session error, the logout page is opened first. Otherwise an
        // existing web view is shown again instead of being reloaded, and a new signup page is
        // loaded only when none exists.
        if (shouldLogout)
            createWebView(appendLanguageHTMLParameter("https://account.gameportal.example/logout?next=uniwebview%3A%2F%2F"), true);        
        else if (webView == null)
            createWebView(appendLanguageHTMLParameter("https://account.gameportal.example/signup?next=uniwebview%3A%2F%2F"), true);
        else
            webView.Show();

    }

    /// <summary>
    /// Same three-way choice as LoginSignupButtonClicked, but the first page loaded is the login
    /// page.
    /// </summary>
    public void LoginButtonClicked()
    {
        if (shouldLogout)        
            createWebView(appendLanguageHTMLParameter("https://account.gameportal.example/logout?next=uniwebview%3A%2F%2F"), true);
        else if (webView == null)
            createWebView(appendLanguageHTMLParameter("https://account.gameportal.example/login?next=uniwebview%3A%2F%2F"), true);
        else
            webView.Show();
    }

    /// <summary>
    /// Lets a player start without an account when at least one game is eligible on this device.
    /// Otherwise the register upsell is shown.
    /// </summary>
    public void PlayWithoutSignupButtonClicked()
    {
        if (authenticator.AppEligibleBB || authenticator.AppEligibleWW || authenticator.AppEligibleMM)
        {
            authenticator.prepUnregisteredUser();
            GotoState("loggedIn");
        }
        else
            GotoState("registerUpsell");
    }

    // Logged In
    public void LogoutButtonClicked()
    {
        StartCoroutine("logout");
    }

    /// <summary>
    /// Runs the authenticator's logout alongside the logout page. The ignored-message marker is
    /// cleared so the next message from the web view is handled.
    /// </summary>
    protected IEnumerator logout()
    {
        // The authenticator logs out and clears the user info before the logout page loads, so the
        // splash screen no longer treats the player as logged in.
        StartCoroutine(authenticator.logout());
        GotoState("splash");
        webviewMessageToIgnore = string.Empty;
        Debug.Log("creating logout webview"); 
        createWebView(appendLanguageHTMLParameter("https://account.gameportal.example/logout?next=uniwebview%3A%2F%2F"), true);
        // The single yield only makes this method a coroutine, so it can be started by name from
        // LogoutButtonClicked.
        yield return true;
    }

    /// <summary>
    /// Unregistered players get the register upsell. Registered players have their share page
    /// opened in the external browser.
    /// </summary>
    public void MyKnacksButtonClicked()
    {
        if (authenticator.UnregisteredSession)
        {
            GotoState("registerUpsell");
        }
        else
        {
            Application.OpenURL(authenticator.SelbelorShareURL);
        }
    }

    public void JobCodeButtonClicked()
    {
        GotoState("jobCode");
    }

    /// <summary>
    /// Submits the code typed in the job code field. On success the server's result title is shown
    /// for 4 seconds and then the logged-in screen. A blank field or a failed request shows a
    /// message for 4 seconds and then goes back to the job code screen.
    /// </summary>
    protected IEnumerator jobCodeSubmit()
    {
        if (jobCodeField.text != string.Empty && jobCodeField.text != null)
        {
            jobCodeStatusText.text = "Submitting Code...";
            yield return StartCoroutine(authenticator.addJobCode(jobCodeField.text));
            // A non-empty result title is the only sign of success here. An empty title means the
            // error text is shown instead.
            if (authenticator.JobCodeResultTitle != null && authenticator.JobCodeResultTitle != string.Empty)
            {
                jobCodeStatusText.text = authenticator.JobCodeResultTitle;
                yield return StartCoroutine(Wait(4f));
                GotoState("loggedIn");
                yield break;
            }
            else
            {
                jobCodeStatusText.text = authenticator.ErrorString;
            }
        }
        else
        {
            jobCodeStatusText.text = "Opportunity Code cannot be blank";
        }
        yield return StartCoroutine(Wait(4f));
        GotoState("jobCode");
    }

    /// <summary>
    /// The status panel is shown first. If a submission is already in progress no second coroutine
    /// is started, so a double tap sends the code once.
    /// </summary>
    public void SubmitJobCodeButtonClicked()
    {
        GotoState("jobCodeStatus");
        if (authenticator.isAddingJobCode())
            return;
        StartCoroutine("jobCodeSubmit");
    }

    /// <summary>
    /// Called from the UI. It can arrive before findGameObjects has run, hence the lazy lookup.
    /// </summary>
    public void UpdateJobCodeLabel()
    {
        if (labelJobCodeText == null)
            findGameObjects();
        labelJobCodeText.text = string.Empty; //if no Jobcode, blank Jobcode placeholder since we want it to hide and not the support 'label text'
    }

    public void CreditsButtonClicked()
    {
        GameInfo gameInfo = GameObject.Find("StaticGlobals").GetComponent<GameInfo>();
        GotoState("credits");
    }

    public void OtherGamesButtonClicked()
    {
        GotoState("otherGames");
    }

    public void CancelToLoggedInButtonClicked()
    {
        GotoState("loggedIn");
    }

    /// <summary>
    /// For an unregistered session, a game that is already completed or not eligible leads to the
    /// upsell instead. A registered player goes ahead in either case.
    /// </summary>
    public void PlayBBButtonClicked()
    {
        GameInfo gInfo = GameObject.Find("StaticGlobals").GetComponent<GameInfo>();
        if (gInfo.CompletedGameBB || !authenticator.AppEligibleBB)
        {
            if (authenticator.UnregisteredSession)
            {
                GotoState("registerUpsell");
                return;
            }
        }

        // Each button passes its own game to switchGame. Each also creates the matching sound
        // manager before NewSession, which leads to sessionCreated or sessionCreationError.
        gInfo.switchGame(GameInfo.GAME_BB);
        GameObject.Find("StaticGlobals").GetComponent<SoundSingletonInitializer>().CreateSoundManager("bb");

        Logger logger = GameObject.Find("StaticGlobals").GetComponent<Logger>();
        logger.NewSession();
    }

    /// <summary>
    /// Starts the WW game; apart from that it follows PlayBBButtonClicked.
    /// </summary>
    public void PlayDDButtonClicked()
    {
        GameInfo gInfo = GameObject.Find("StaticGlobals").GetComponent<GameInfo>();
        if (gInfo.CompletedGameWW || !authenticator.AppEligibleWW)
        {
            if (authenticator.UnregisteredSession)
            {
                GotoState("registerUpsell");
                return;
            }
        }

        gInfo.switchGame(GameInfo.GAME_WW);
        GameObject.Find("StaticGlobals").GetComponent<SoundSingletonInitializer>().CreateSoundManager("ww");

        Logger logger = GameObject.Find("StaticGlobals").GetComponent<Logger>();
        logger.NewSession();
    }

    /// <summary>
    /// Starts the MM game; apart from that it follows PlayBBButtonClicked.
    /// </summary>
    public void PlayMMButtonClicked()
    {
        GameInfo gInfo = GameObject.Find("StaticGlobals").GetComponent<GameInfo>();
        if (gInfo.CompletedGameMM || !authenticator.AppEligibleMM)
        {
            if (authenticator.UnregisteredSession)
            {
                GotoState("registerUpsell");
                return;
            }
        }

        gInfo.switchGame(GameInfo.GAME_MM);
        GameObject.Find("StaticGlobals").GetComponent<SoundSingletonInitializer>().CreateSoundManager("mm");

        Logger logger = GameObject.Find("StaticGlobals").GetComponent<Logger>();
        logger.NewSession();
    }


    /// <summary>
    /// Handles the redirect message from the login, signup or logout page. A message equal to the
    /// previous one is dropped, and the view is hidden. The raw text goes to
    /// ReceiveMessages.openURLComplete, and a non-empty result starts getUser. Every handled
    /// message ends in the login state, where getUser's status is shown.
    /// </summary>
    public void OnReceivedWebViewMessage(UniWebView webView, UniWebViewMessage message)
    {
        string newWebViewMessage = message.rawMessage;

        if (newWebViewMessage == webviewMessageToIgnore)
            return;
        webviewMessageToIgnore = message.rawMessage;
        if (webView != null)
            webView.Hide();

        ReceiveMessages receiveMessage = GameObject.Find("ReceiveMessages").GetComponent<ReceiveMessages>();
        {
            if (receiveMessage.openURLComplete(newWebViewMessage) != string.Empty)
            {
                StartCoroutine("getUser");
            }
        }
        GotoState("login");

    }

    /// <summary>
    /// Handler for the web view's close request. The view is hidden and destroyed here, and false
    /// is returned to the plugin. A player still shown as loggedIn who is no longer logged in is
    /// sent back to splash.
    /// </summary>
    public bool OnWebViewClosing(UniWebView webView)
    {
        webView.Hide();
        destroyWebView();
        if (!authenticator.isLoggedIn() && GetCurrentStateName() == "loggedIn")
            GotoState("splash");
        return false;
    }

    //Other
    public void ChangeLanguageButtonClicked()
    {
        Debug.Log("Controller:common front end: ChangeLanguage Button clicked.");
        changeLanguageOverlay.gameObject.SetActive(true);
    }

    /// <summary>
    /// Closes the picker. When a different language is picked, it is stored and marked as a manual
    /// choice, and all labels are rewritten. Picking the current language only closes the picker,
    /// which is how the back button closes it.
    /// </summary>
    public void PickLanguage(string languagePicked)
    {
        changeLanguageOverlay.gameObject.SetActive(false);

        if (languagePicked == Localizer.Language)
        {
            return;
        }

        Localizer.Language = languagePicked;
        Localizer.Overridden = true;
        ChangeLanguage();
    }

    /// <summary>
    /// Players who are not logged in get the data review panel in place of the options menu.
    /// </summary>
    public void MenuButtonClicked()
    {
        if (authenticator.isLoggedIn())
            menuOverlay.gameObject.SetActive(true);
        else
            DataReviewButtonClicked();
    }

    /// <summary>
    /// The subscription keeps the panel current while Logger reports send results. CloseDataReview
    /// removes it.
    /// </summary>
    public void DataReviewButtonClicked()
    {
        dataReviewOverlay.gameObject.SetActive(true);
        Logger.OnSendDataResponse += updateDataReview;
        dataReviewText.text = checkMessages();
    }

    /// <summary>
    /// Fills the detail text, which also tells updateDataReview that the detail view is in use.
    /// </summary>
    public void DataReviewDetailButtonClicked()
    {
        dataReviewTextDetail.text = checkMessages(true);
    }

    public void CloseDataReview()
    {
        dataReviewOverlay.gameObject.SetActive(false);
        Logger.OnSendDataResponse -= updateDataReview;
    }

    public void CloseMenu()
    {
        menuOverlay.gameObject.SetActive(false);
    }

    public void CloseSelbelorCodeUpsell()
    {
        selbelorCodeUpsellOverlay.gameObject.SetActive(false);
    }

    public void CloseWebview()
    {
        destroyWebView();
    }

    /// <summary>
    /// Handler for Logger.OnSendDataResponse. The summary is always rebuilt, and the detail text
    /// only once it has been opened and is no longer empty.
    /// </summary>
    public void updateDataReview()
    {
        dataReviewText.text = checkMessages();
        if (dataReviewTextDetail.text != string.Empty)
        {
            dataReviewTextDetail.text = checkMessages(true);
        }
    }

    /// <summary>
    /// Only sets the marker and goes to splash. SplashBegin then calls checkTransitionToScene,
    /// which opens the signup page.
    /// </summary>
    public void RegisterUpsellSignupButtonClicked()
    {
        gameInfo.TransitionToScene = "_register";
        GotoState("splash");
    }

    /// <summary>
    /// As above, but the marker leads to the login page.
    /// </summary>
    public void RegisterUpsellLoginButtonClicked()
    {
        gameInfo.TransitionToScene = "_login";
        GotoState("splash");
    }

    /// <summary>
    /// Loads the UniWebView prefab from Resources, parents it under the foreground panel and points
    /// it at newURL. With showNow false the page loads without appearing. The message and close
    /// handlers are attached, and the dark underlay behind the view is shown.
    /// </summary>
    public void createWebView(string newURL, bool showNow)
    {
        GameObject webObject = Instantiate(Resources.Load("UniWebViewObject")) as GameObject;
        webObject.transform.SetParent(foregroundOverlay);

        if (webView != null) destroyWebView();
        webView = webObject.GetComponent<UniWebView>();
        // The insets keep 38 points free at the bottom edge of the view.
        webView.insets = new UniWebViewEdgeInsets(0, 0, 38, 0);
        if (webView == null) return;

        webView.url = newURL;
        webView.autoShowWhenLoadComplete = showNow;
        webView.Load();

        webView.OnReceivedMessage += OnReceivedWebViewMessage;
        webView.OnWebViewShouldClose += OnWebViewClosing;

        webviewUnderlay.gameObject.SetActive(true);
    }

    /// <summary>
    /// Detaches both handlers before destroying the component, so no event reaches this controller
    /// from a view that is going away. Clearing webView makes the login buttons create a new view
    /// next time.
    /// </summary>
    public void destroyWebView()
    {
        if (webView == null) return;
        webView.OnReceivedMessage -= OnReceivedWebViewMessage;
        webView.OnWebViewShouldClose -= OnWebViewClosing;
        GameObject.Destroy(webView);
        webView = null;

        webviewUnderlay.gameObject.SetActive(false);
    }

    /// <summary>
    /// Builds the data review text from the Logger's queued batches. Without detailed, it returns
    /// the localized queue count and then either a connection prompt or an all-sent line. With
    /// detailed, it returns sent and failed totals and, only when the queue is not empty, per-game
    /// counts and a numbered list of creation times.
    /// </summary>
    public string checkMessages(bool detailed = false)
    {
        Logger logger = GameObject.Find("StaticGlobals").GetComponent<Logger>();
        string gameNameToCheck = string.Empty;
        string dataMessages = string.Empty;
        int i = 0;
        int bb_count = 0;
        int mm_count = 0;
        int dd_count = 0;
        int other_count = 0;
        foreach (Logger.PostMessage message in logger.QueuedBatchPosts)
        {
            i++;
            // A game header is written whenever the name changes from the previous message, so
            // only consecutive runs are grouped. For example, queued names A, A, B, A give the
            // header A, items 1 and 2, header B, item 3, then header A again and item 4.
            if (message.postGameName != gameNameToCheck)
            {
                gameNameToCheck = message.postGameName;
                dataMessages = dataMessages + "\n" + gameNameToCheck;
            }
            dataMessages += "\n" + i + ": " + message.postCreationTime;
            // Any game name other than the three known ones is counted under Other, so the four
            // counts always add up to the number of queued messages.
            switch (message.postGameName)
            {
                case ("BalloonBrigade4Business"):
                    bb_count++;
                    break;
                case ("WasabiWaiterMobile"):
                    dd_count++;
                    break;
                case ("MetaMaze"):
                    mm_count++;
                    break;
                default:
                    other_count++;
                    break;
            }
        }
        string reviewText = string.Empty;
        if (!detailed)
        {
            // The localized templates use {0} and {1} placeholders, which are filled by plain
            // string replacement rather than string.Format.
            reviewText = Localizer.GetText("Remaining_Messages_In_Queue").Replace("{0}", (mm_count + dd_count + bb_count + other_count).ToString()) + "\n";
            if (mm_count + dd_count + bb_count + other_count > 0)
                reviewText += Localizer.GetText("Please_Check_Your_Connection").Replace("{0}", "\n").Replace("{1}", "\"");
            else
                reviewText += Localizer.GetText("All_messages_sent");
            return reviewText;
        }



        reviewText = "Total Messages Sent: " + logger.SuccessfulBatchCount + "\nTotal Failed Attempts: " + logger.FailedBatchCount;
        if (mm_count + dd_count + bb_count + other_count > 0)
        {
            reviewText = reviewText + "\nRemaining Messages in Queue: " + (mm_count + dd_count + bb_count + other_count) + 
                "\n    BalloonBrigade4Business: " + bb_count + 
                "\n    WasabiWaiterMobile: " + dd_count + 
                "\n    MetaMaze: " + mm_count +
                "\n    Other: " + other_count + 
                "\n\nDetailed Messages: " + dataMessages;
        }

        return reviewText;
    }

    /// <summary>
    /// Does nothing when no batches are queued. Otherwise it shows the uploading text and asks the
    /// Logger to retry its failed batches.
    /// </summary>
    public void UploadButtonPressed()
    {
        Logger logger = GameObject.Find("StaticGlobals").GetComponent<Logger>();
        if (logger.queuedBatchPostsCount > 0)
        {
            dataReviewText.text = Localizer.GetText("Uploading");

            StartCoroutine(UploadButtonCoroutine());
        }

    }

    public IEnumerator UploadButtonCoroutine()
    {
        Logger logger = GameObject.Find("StaticGlobals").GetComponent<Logger>();
        if (logger != null)
        {
            logger.RetryFailedBatches();
        }

        yield return true;
    }

    /// <summary>
    /// Closes the topmost open overlay first, checking them in the order language picker, code
    /// upsell, data review, menu. Only when none is open does it act on the current state: leaving
    /// the app from landing or splash, going back to loggedIn from the sub-screens, and ignoring
    /// states that are in the middle of a request.
    /// </summary>
    public void BackButtonPressed()
    {
        string gameState = GetCurrentStateName();
        if (changeLanguageOverlay.gameObject.active) //static overlays for now
        {
            PickLanguage(Localizer.Language);
        }
        else if (selbelorCodeUpsellOverlay.gameObject.active)
        {
            CloseSelbelorCodeUpsell();
        }
        else if (dataReviewOverlay.gameObject.active)
        {
            CloseDataReview();
        }
        else if (menuOverlay.gameObject.active)
        {
            CloseMenu();
        }
        else
        {
            switch (gameState)
            {
                case "landing":
                    Application.Quit();
                    break;
                case "splash":
                    Application.Quit();
                    break;
                case "login":
                    //nothing
                    break;
                case "loggedIn":
                    // On the main screen, back only hides the preloaded web view and does not
                    // change state.
                    if (webView != null)
                        webView.Hide();
                    break;
                case "myKnacks":
                    //nothing
                    break;
                case "logout":
                    //nothing
                    break;
                case "credits":
                    GotoState("loggedIn");
                    break;
                case "jobCode":
                    GotoState("loggedIn");
                    break;
                case "otherGames":
                    GotoState("loggedIn");
                    break;
                case "jobCodeStatus":
                    //Nothing
                    break;
                case "endGame":
                    GotoState("loggedIn");
                    break;
                case "registerUpsell":
                    // Back from the upsell goes to splash when every game is completed or no one
                    // is logged in, since the main screen would offer nothing playable. Otherwise
                    // it returns to loggedIn.
                    if ((gameInfo.CompletedGameBB && gameInfo.CompletedGameWW && gameInfo.CompletedGameMM) || !authenticator.isLoggedIn())
                        GotoState("splash");
                    else
                        GotoState("loggedIn");
                    break;
                default:

                    break;

            }
        }
    }

    // Popups	
    // Splash Screen
    virtual protected void SplashBegin(State beginState, State endState)
    {
        splashOverlay.gameObject.SetActive(true);
        // Entering splash always rechecks the transition marker, which is how the register-upsell
        // buttons open their web pages.
        checkTransitionToScene();
    }

    virtual protected void SplashEnd(State beginState, State endState)
    {
        if (splashOverlay == null)
            findGameObjects();

        splashOverlay.gameObject.SetActive(false);
        popupDismissalReturnState = "splash";
    }

    virtual protected void SplashUpdate(State currentState)
    {
    }


    // Login
    virtual protected void LoginBegin(State beginState, State endState)
    {
        // Login shows only the status panel. The foreground panel, which holds the web view, is
        // hidden until LoginEnd restores it.
        if (statusOverlay == null)
            findGameObjects();

        statusOverlay.gameObject.SetActive(true);
        foregroundOverlay.gameObject.SetActive(false);

    }

    virtual protected void LoginEnd(State beginState, State endState)
    {
        if (statusOverlay != null)
            statusOverlay.gameObject.SetActive(false);
        if (foregroundOverlay != null)
            foregroundOverlay.gameObject.SetActive(true);
        popupDismissalReturnState = "login";
    }

    virtual protected void LoginUpdate(State currentState)
    {
    }

    // Landing

    virtual protected void LandingBegin(State beginState, State endState)
    {
    }

    virtual protected void LandingEnd(State beginState, State endState)
    {
        // Runs when the first real state replaces landing. It reveals the foreground panel, which
        // stays hidden while the landing screen is shown.
        foregroundOverlay.gameObject.SetActive(true);
        landingOverlay.gameObject.SetActive(false);
    }

    virtual protected void LandingUpdate(State currentState)
    {
    }

    // Logged In
    virtual protected void LoggedInBegin(State beginState, State endState)
    {
        // Builds the main screen. It preloads the share page in a hidden web view, writes the
        // welcome line and, for registered players, copies completed-game flags from saved data.
        // It then starts an upload if any game is done and sets each game's checkmark.
        if (UICanvas == null || loggedInOverlay == null || welcomeText == null)
            findGameObjects();
        loggedInOverlay.gameObject.SetActive(true);
        // With showNow false the page loads out of sight, and the underlay that createWebView
        // turned on is switched off again at once.
        createWebView(authenticator.SelbelorShareURL, false);
        webviewUnderlay.gameObject.SetActive(false);
        // This null check comes after authenticator.SelbelorShareURL has already been read above.
        if (authenticator == null)
            authenticator = GameObject.Find("StaticGlobals").GetComponent<UserAuthenticator>();
        // An empty user name, as for an unregistered player, gives a welcome line with no name,
        // like "Welcome!".
        if (authenticator.Username != string.Empty)
            welcomeText.text = string.Format("{0}, {1}!", Localizer.GetText("Welcome"), authenticator.Username);
        else
            welcomeText.text = string.Format("{0}{1}", Localizer.GetText("Welcome"), "!");
        if (!authenticator.UnregisteredSession)
        {            
            GameDataManager gameDataManager = GameObject.Find("StaticGlobals").GetComponent<GameDataManager>();
            gameInfo.CompletedGameBB = gameDataManager.Data.completedGameBB;
            gameInfo.CompletedGameMM = gameDataManager.Data.completedGameMM;
            gameInfo.CompletedGameWW = gameDataManager.Data.completedGameWW;
        }

        // Finishing any game queues analytics batches, so an upload retry is started as the player
        // returns to this screen.
        if (gameInfo.CompletedGameBB || gameInfo.CompletedGameWW || gameInfo.CompletedGameMM)
        {
            UploadButtonPressed();
        }
        //hide or show completedGame checkmarks

        if (gameInfo.CompletedGameBB || (!authenticator.AppEligibleBB && authenticator.UnregisteredSession))
        {
            bbButton.Find("Checkmark").gameObject.SetActive(true);
            bbButton.Find("Unplayed").gameObject.SetActive(false);
        }
        else
        {
            bbButton.Find("Checkmark").gameObject.SetActive(false);
            bbButton.Find("Unplayed").gameObject.SetActive(true);
        }

        if (gameInfo.CompletedGameWW || (!authenticator.AppEligibleWW && authenticator.UnregisteredSession))
        {
            wwButton.Find("Checkmark").gameObject.SetActive(true);
            wwButton.Find("Unplayed").gameObject.SetActive(false);
        }
        else
        {
            wwButton.Find("Checkmark").gameObject.SetActive(false);
            wwButton.Find("Unplayed").gameObject.SetActive(true);
        }

        if (gameInfo.CompletedGameMM || (!authenticator.AppEligibleMM && authenticator.UnregisteredSession))
        {
            mmButton.Find("Checkmark").gameObject.SetActive(true);
            mmButton.Find("Unplayed").gameObject.SetActive(false);
        }
        else
        {
            mmButton.Find("Checkmark").gameObject.SetActive(false);
            mmButton.Find("Unplayed").gameObject.SetActive(true);
        }
    }

    virtual protected void LoggedInEnd(State beginState, State endState)
    {
        loggedInOverlay.gameObject.SetActive(false);
    }

    virtual protected void LoggedInUpdate(State currentState)
    {
    }

    // Logout
    virtual protected void LogoutBegin(State beginState, State endState)
    {
        // The foreground panel is hidden while the logout state is active and brought back when it
        // ends.
        foregroundOverlay.gameObject.SetActive(false);
    }

    virtual protected void LogoutEnd(State beginState, State endState)
    {
        foregroundOverlay.gameObject.SetActive(true);
    }

    virtual protected void LogoutUpdate(State currentState)
    {
    }

    // Credits
    virtual protected void CreditsBegin(State beginState, State endState)
    {
        creditsOverlay.gameObject.SetActive(true);
    }

    virtual protected void CreditsEnd(State beginState, State endState)
    {
        creditsOverlay.gameObject.SetActive(false);
    }

    virtual protected void CreditsUpdate(State currentState)
    {
    }

    // Job Code
    virtual protected void JobCodeBegin(State beginState, State endState)
    {
        jobCodeOverlay.gameObject.SetActive(true);
    }

    virtual protected void JobCodeEnd(State beginState, State endState)
    {
        jobCodeOverlay.gameObject.SetActive(false);
    }

    virtual protected void JobCodeUpdate(State currentState)
    {
    }

    // End Game
    virtual protected void EndGameBegin(State beginState, State endState)
    {
        endGameOverlay.gameObject.SetActive(true);
    }

    virtual protected void EndGameEnd(State beginState, State endState)
    {
        endGameOverlay.gameObject.SetActive(false);
    }

    virtual protected void EndGameUpdate(State currentState)
    {
    }

    // Other games
    virtual protected void OtherGamesBegin(State beginState, State endState)
    {
        otherGamesOverlay.gameObject.SetActive(true);
    }

    virtual protected void OtherGamesEnd(State beginState, State endState)
    {
        otherGamesOverlay.gameObject.SetActive(false);
    }

    virtual protected void OtherGamesUpdate(State currentState)
    {
    }

    // Job Code Status
    virtual protected void JobCodeStatusBegin(State beginState, State endState)
    {
        // Hides the foreground panel so only the status text shows while a code is being
        // submitted.
        jobCodeStatusOverlay.gameObject.SetActive(true);
        foregroundOverlay.gameObject.SetActive(false);
    }

    virtual protected void JobCodeStatusEnd(State beginState, State endState)
    {
        jobCodeStatusOverlay.gameObject.SetActive(false);
        foregroundOverlay.gameObject.SetActive(true);
    }

    virtual protected void JobCodeStatusUpdate(State currentState)
    {
    }

    // My Knacks 
    virtual protected void MyKnacksBegin(State beginState, State endState)
    {
    }

    virtual protected void MyKnacksEnd(State beginState, State endState)
    {
    }

    virtual protected void MyKnacksUpdate(State currentState)
    {
    }

    // Register Upsell 
    virtual protected void RegisterUpsellBegin(State beginState, State endState)
    {
        // The Begin and End callbacks of this and the other plain states only switch their own
        // panel on or off.
        registerUpsellOverlay.gameObject.SetActive(true);
    }

    virtual protected void RegisterUpsellEnd(State beginState, State endState)
    {
        registerUpsellOverlay.gameObject.SetActive(false);
    }

    virtual protected void RegisterUpsellUpdate(State currentState)
    {
    }

    //#### UTILITY ####//

    public static void ChangeLanguage()
    {
        if (Application.loadedLevelName != "Common_FrontEnd" && Application.loadedLevelName != "Login_Vertical")
        {
            return;
        }

        Transform UICanvas;
        Text textToChange, versionText, disclaimerText;
        GameInfo gInfo = GameObject.Find("StaticGlobals").GetComponent<GameInfo>();

        if (GameObject.Find("Canvas") == null)
            return;

        UICanvas = GameObject.Find("Canvas").transform;

        // --- Language Picker --- //

        textToChange = UICanvas.Find("Panel_LanguagePicker/Title/Text_Language").GetComponent<Text>();
        textToChange.text = Localizer.GetText("Language_Status");

        // --- Panel_Splash/ScrollWindow/Button_PlayNow/Text ---//

        textToChange = UICanvas.Find("Panel_Splash/ScrollWindow/Button_PlayNow/Text").GetComponent<Text>();
        textToChange.text = Localizer.GetText("Skip_Login_and_Play_Now");

        textToChange = UICanvas.Find("Panel_Splash/ScrollWindow/Button_LoginSignup/Text").GetComponent<Text>();
        textToChange.text = Localizer.GetText("Log_In_To_Earn_Knacks");

        textToChange = UICanvas.Find("Panel_Splash/ScrollWindow/Button_Login/Text").GetComponent<Text>();
        textToChange.text = Localizer.GetText("Log_in");

        // --- Panel_JobCode/Button_Skip/Text ---//

        textToChange = UICanvas.Find("Panel_JobCode/Button_Skip/Text").GetComponent<Text>();
        textToChange.text = Localizer.GetText("Back");

        // --- Panel_JobCode/ScrollWindow/ScrollContent/Button_Submit/Text ---//

        textToChange = UICanvas.Find("Panel_JobCode/ScrollWindow/ScrollContent/Button_Submit/Text").GetComponent<Text>();
        textToChange.text = Localizer.GetText("Submit");

        // --- Panel_JobCode/ScrollWindow/ScrollContent/CanvasGroup/Label_JobCode ---//

        textToChange = UICanvas.Find("Panel_JobCode/ScrollWindow/ScrollContent/CanvasGroup/Label_JobCode").GetComponent<Text>();
        // A job code label already blanked by UpdateJobCodeLabel is left empty, so a language
        // change does not bring the placeholder back.
        if (textToChange.text != string.Empty)
            textToChange.text = Localizer.GetText("Opportunity_Code");

        // --- Panel_JobCode/ScrollWindow/ScrollContent/CanvasGroup/Text_Instructions ---//

        textToChange = UICanvas.Find("Panel_JobCode/ScrollWindow/ScrollContent/CanvasGroup/Text_Instructions").GetComponent<Text>();
        textToChange.text = Localizer.GetText("Have_an_opportunity_code");

        // --- 	Panel_JobCodeStatus/Text_Status ---//
        textToChange = UICanvas.Find("Panel_JobCodeStatus/Text_Status").GetComponent<Text>();
        textToChange.text = Localizer.GetText("Registering_new_user");

        // --- Panel_DataReview/Button_Cancel/Text ---//

        textToChange = UICanvas.Find("Panel_DataReview/Button_Cancel/Text").GetComponent<Text>();
        textToChange.text = Localizer.GetText("Back");

        // --- Panel_Credits/Button_Cancel/Text ---//

        textToChange = UICanvas.Find("Panel_Credits/Button_Cancel/Text").GetComponent<Text>();
        textToChange.text = Localizer.GetText("Back");

        // --- Panel_Credits/ScrollWindow/ScrollContent/Text_Title* ---//

        textToChange = UICanvas.Find("Panel_Credits/ScrollWindow/ScrollContent/Text_Title1").GetComponent<Text>();
        versionText = UICanvas.Find("Panel_Credits/ScrollWindow/ScrollContent/Text_Title2").GetComponent<Text>();
        disclaimerText = UICanvas.Find("Panel_Credits/ScrollWindow/ScrollContent/Text_Title3").GetComponent<Text>();

        // The credits title follows the current game. When GameName matches none of the three, the
        // title keeps whatever text it had before.
        if (gInfo.GameName == "WasabiWaiterMobile")
            textToChange.text = Localizer.GetText("WW_Title");
        else if (gInfo.GameName == GameInfo.GameNameBB)
            textToChange.text = Localizer.GetText("BB_Title");
        else if (gInfo.GameName == "MetaMaze")
            textToChange.text = Localizer.GetText("Meta_Maze");
        versionText.text = "v" + gInfo.Version;

        disclaimerText.text = Localizer.GetText("All_are_trademarks_owned_by_Selbelor").Replace("{0}", "\n");

        // --- Panel_OtherGames/Button_Cancel/Text ---//

        textToChange = UICanvas.Find("Panel_OtherGames/Button_Cancel/Text").GetComponent<Text>();
        textToChange.text = Localizer.GetText("Back");

        // --- 	Panel_OtherGames/ScrollWindow/ScrollContent/Text_Instructions ---//

        textToChange = UICanvas.Find("Panel_OtherGames/ScrollWindow/ScrollContent/Text_Instructions").GetComponent<Text>();
        textToChange.text = Localizer.GetText("OtherGames_Instructions");

        // --- 	Panel_OtherGames/ScrollWindow/ScrollContent/Text_AppTitle* ---//

        textToChange = UICanvas.Find("Panel_OtherGames/ScrollWindow/ScrollContent/Text_AppTitle_Selbelor").GetComponent<Text>();
        textToChange.text = Localizer.GetText("SelbelorApp_Title");

        textToChange = UICanvas.Find("Panel_OtherGames/ScrollWindow/ScrollContent/Text_AppTitle_BB").GetComponent<Text>();
        textToChange.text = Localizer.GetText("BB_Title");

        textToChange = UICanvas.Find("Panel_OtherGames/ScrollWindow/ScrollContent/Text_AppTitle_WW").GetComponent<Text>();
        textToChange.text = Localizer.GetText("WW_Title");

        textToChange = UICanvas.Find("Panel_OtherGames/ScrollWindow/ScrollContent/Text_AppTitle_MM").GetComponent<Text>();
        textToChange.text = Localizer.GetText("MM_Title");


        // --- Panel_OtherGames/ScrollWindow/ScrollContent/Text_AppDescription* ---//

        textToChange = UICanvas.Find("Panel_OtherGames/ScrollWindow/ScrollContent/Text_AppDescription_Selbelor").GetComponent<Text>();
        textToChange.text = Localizer.GetText("SelbelorApp_Description");

        textToChange = UICanvas.Find("Panel_OtherGames/ScrollWindow/ScrollContent/Text_AppDescription_BB").GetComponent<Text>();
        textToChange.text = Localizer.GetText("BB_Description");

        textToChange = UICanvas.Find("Panel_OtherGames/ScrollWindow/ScrollContent/Text_AppDescription_WW").GetComponent<Text>();
        textToChange.text = Localizer.GetText("WW_Description");

        textToChange = UICanvas.Find("Panel_OtherGames/ScrollWindow/ScrollContent/Text_AppDescription_MM").GetComponent<Text>();
        textToChange.text = Localizer.GetText("MM_Description");

        // Panel_RegisterUpsell

        // --- Panel_RegisterUpsell/Button_Cancel/Text" --- //

        textToChange = UICanvas.Find("Panel_RegisterUpsell/Button_Cancel/Text").GetComponent<Text>();
        textToChange.text = Localizer.GetText("Back");

        // --- Panel_RegisterUpsell/ScrollWindow/ScrollContent/Text_Title1 --- //

        textToChange = UICanvas.Find("Panel_RegisterUpsell/ScrollWindow/ScrollContent/Text_Title1").GetComponent<Text>();
        textToChange.text = Localizer.GetText("Congratulations_We_Have_Your_Knacks").Replace("{0}", "\n");

        // --- Panel_RegisterUpsell/ScrollWindow/ScrollContent/Text_Title2 --- //

        textToChange = UICanvas.Find("Panel_RegisterUpsell/ScrollWindow/ScrollContent/Text_Title2").GetComponent<Text>();
        textToChange.text = Localizer.GetText("Log_In_Or_Create_An_Account");

        // --- Panel_RegisterUpsell/ScrollWindow/ScrollContent/Button_Signup --- //

        textToChange = UICanvas.Find("Panel_RegisterUpsell/ScrollWindow/ScrollContent/Button_Signup/Text").GetComponent<Text>();
        textToChange.text = Localizer.GetText("Sign_Up");

        // --- Panel_RegisterUpsell/ScrollWindow/ScrollContent/Button_Login --- //

        textToChange = UICanvas.Find("Panel_RegisterUpsell/ScrollWindow/ScrollContent/Button_Login/Text").GetComponent<Text>();
        textToChange.text = Localizer.GetText("Log_in");

        // --- Panel_SelbelorCodeUpsell/ScrollWindow/ScrollContent/Text_Description --- //

        textToChange = UICanvas.Find("Panel_SelbelorCodeUpsell/ScrollWindow/ScrollContent/Text_Description").GetComponent<Text>();
        // This template stores line breaks as a backslash followed by n, which is turned into a
        // real newline here, while other templates use a {0} placeholder instead.
        textToChange.text = Localizer.GetText("Do_You_Have_A_Job_Code").Replace("\\n", "\n");

        // --- Panel_SelbelorCodeUpsell/ScrollWindow/ScrollContent/Button_Cancel --- //

        textToChange = UICanvas.Find("Panel_SelbelorCodeUpsell/ScrollWindow/ScrollContent/Button_Cancel/Text").GetComponent<Text>();
        textToChange.text = Localizer.GetText("No_Thank_You");

        // --- Panel_SelbelorCodeUpsell/ScrollWindow/ScrollContent/Button_YesGoToCode --- //

        textToChange = UICanvas.Find("Panel_SelbelorCodeUpsell/ScrollWindow/ScrollContent/Button_YesGoToCode/Text").GetComponent<Text>();
        textToChange.text = Localizer.GetText("Yes");

        // --- Panel_EndGame/Button_Cancel/Text --- //

        textToChange = UICanvas.Find("Panel_EndGame/Button_Cancel/Text").GetComponent<Text>();
        textToChange.text = Localizer.GetText("Back");

        // --- Panel_EndGame/ScrollWindow/ScrollContent/Text_Title1 --- //

        textToChange = UICanvas.Find("Panel_EndGame/ScrollWindow/ScrollContent/Text_Title1").GetComponent<Text>();
        textToChange.text = Localizer.GetText("Thanks_For_Playing");

        // --- Panel_EndGame/ScrollWindow/ScrollContent/Text_Title2 --- //

        textToChange = UICanvas.Find("Panel_EndGame/ScrollWindow/ScrollContent/Text_Title2").GetComponent<Text>();
        textToChange.text = Localizer.GetText("Congratulations_We_Have_Your_Knacks").Replace("{0}", "\n");

        /////////////////
        //Options menu
        /////////////////

        // --- Panel_OptionsMenu/Title/Text_Language ---//
        textToChange = UICanvas.Find("Panel_OptionsMenu/Title/Text_Language").GetComponent<Text>();
        textToChange.text = Localizer.GetText("Menu");

        // --- Panel_OptionsMenu/ScrollWindow/ScrollContent/Button_SelbelorCode" ---//
        textToChange = UICanvas.Find("Panel_OptionsMenu/ScrollWindow/ScrollContent/Button_SelbelorCode/Text").GetComponent<Text>();
        textToChange.text = Localizer.GetText("Opportunity_Code");

        // --- Panel_OptionsMenu/ScrollWindow/ScrollContent/Button_SelbelorCode/Text_Detail ---//
        textToChange = UICanvas.Find("Panel_OptionsMenu/ScrollWindow/ScrollContent/Button_SelbelorCode/Text_Detail").GetComponent<Text>();
        textToChange.text = Localizer.GetText("Add_A_Selbelor_Code");

        // --- Panel_OptionsMenu/ScrollWindow/ScrollContent/Button_SelbelorShare/Text ---//
        textToChange = UICanvas.Find("Panel_OptionsMenu/ScrollWindow/ScrollContent/Button_SelbelorShare/Text").GetComponent<Text>();
        textToChange.text = Localizer.GetText("My_Knacks");

        // --- Panel_OptionsMenu/ScrollWindow/ScrollContent/Button_SelbelorShare/Text_Detail ---//
        textToChange = UICanvas.Find("Panel_OptionsMenu/ScrollWindow/ScrollContent/Button_SelbelorShare/Text_Detail").GetComponent<Text>();
        textToChange.text = Localizer.GetText("See_Your_Selbelor_Profile");

        // --- Panel_OptionsMenu/ScrollWindow/ScrollContent/Button_SelbelorApp/Text ---//
        textToChange = UICanvas.Find("Panel_OptionsMenu/ScrollWindow/ScrollContent/Button_SelbelorApp/Text").GetComponent<Text>();
        textToChange.text = Localizer.GetText("SelbelorApp_Title");

        // --- Panel_OptionsMenu/ScrollWindow/ScrollContent/Button_SelbelorApp/Text_Detail ---//
        textToChange = UICanvas.Find("Panel_OptionsMenu/ScrollWindow/ScrollContent/Button_SelbelorApp/Text_Detail").GetComponent<Text>();
        textToChange.text = Localizer.GetText("Build_Your_Selbelor_Profile");

        // --- Panel_OptionsMenu/ScrollWindow/ScrollContent/Button_DataUpload/Text ---//
        textToChange = UICanvas.Find("Panel_OptionsMenu/ScrollWindow/ScrollContent/Button_DataUpload/Text").GetComponent<Text>();
        textToChange.text = Localizer.GetText("Data_Upload");

        // --- Panel_OptionsMenu/ScrollWindow/ScrollContent/Button_DataUpload/Text_Detail ---//
        textToChange = UICanvas.Find("Panel_OptionsMenu/ScrollWindow/ScrollContent/Button_DataUpload/Text_Detail").GetComponent<Text>();
        textToChange.text = Localizer.GetText("Check_The_Status_Of_Data_Upload");

        // --- Panel_OptionsMenu/ScrollWindow/ScrollContent/Button_Credits/Text ---//
        textToChange = UICanvas.Find("Panel_OptionsMenu/ScrollWindow/ScrollContent/Button_Credits/Text").GetComponent<Text>();
        textToChange.text = Localizer.GetText("Credits_and_legal_stuff");

        // --- Panel_OptionsMenu/ScrollWindow/ScrollContent/Button_Credits/Text_Detail ---//
        textToChange = UICanvas.Find("Panel_OptionsMenu/ScrollWindow/ScrollContent/Button_Credits/Text_Detail").GetComponent<Text>();
        textToChange.text = Localizer.GetText("The_Selbelor_Team");

        // --- Panel_OptionsMenu/ScrollWindow/ScrollContent/Button_LogOut/Text ---//
        textToChange = UICanvas.Find("Panel_OptionsMenu/ScrollWindow/ScrollContent/Button_LogOut/Text").GetComponent<Text>();
        textToChange.text = Localizer.GetText("Log_out");

        // --- Panel_OptionsMenu/ScrollWindow/ScrollContent/Button_LogOut/Text_Detail ---//
        textToChange = UICanvas.Find("Panel_OptionsMenu/ScrollWindow/ScrollContent/Button_LogOut/Text_Detail").GetComponent<Text>();
        textToChange.text = Localizer.GetText("Log_Out_Of_Your_Account");


    }

    /// <summary>
    /// Waits by wall-clock time, so it is not affected by Time.timeScale. It always yields at least
    /// one frame, then keeps yielding until delayInSecs have passed. For example, Wait(2.5f)
    /// resumes on the first frame at or after 2.5 seconds.
    /// </summary>
    public IEnumerator Wait(float delayInSecs)
    {
        DateTime timeStamp = DateTime.Now;
        do
        {
            yield return null;
        }
        while (timeStamp.AddSeconds(delayInSecs) > DateTime.Now);
    }

    /// <summary>
    /// Yields once, so a caller that waits on it resumes on the next frame.
    /// </summary>
    public IEnumerator WaitOneFrame()
    {
        yield return 0;
    }

}
