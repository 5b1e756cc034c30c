/*
 * Drives the common front end through a Player that takes text commands ("click <path>", "wait
 * <seconds>", "key", "tap", "type"). Each command returns text, and a controller change shows up
 * in it as "Controller: <state>". The tests check scene names, controller states, on-screen texts,
 * the UserAuthenticator and the save files. Helpers create a player that has passed the foreground
 * skip button, and can also sign it in, so a test starts from the splash or the signed-in screen.
 * Some tests change environment variables or stop the services, and the whole process shares those
 * with later tests.
 */
using System;
using System.Collections;
using System.IO;
using System.Net.Http;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FrontEndTests
{
    /// <summary>
    /// Prefixes for click commands. A button name is appended to one of them: the first covers the
    /// splash scroll window and the second the signed-in screen's scrolling list of games.
    /// </summary>
    private const string Splash = "click Canvas/Panel_Splash/ScrollWindow/";
    private const string Games = "click Canvas/Panel_LoggedIn/Panel/ScrollSnap/Container/";

    private static Player frontEnd()
    {
        // The player starts at the foreground. Skip and a 0.2 second wait bring it to the splash
        // state, which the first test checks.
        Player player = TestSupport.NewPlayer();
        player.Command("click Canvas/Panel_Foreground/Button_Skip");
        player.Command("wait 0.2");
        return player;
    }

    private static Player signedIn()
    {
        Player player = frontEnd();
        // The Login click's output and the following wait's output are joined. The switch to
        // loggedIn is then found whether it is reported during the click or during the wait.
        Assert.Contains("Controller: loggedIn", player.Command(Splash + "Button_Login") + player.Command("wait 0.2"));
        return player;
    }

    private static string text(string path)
    {
        // GameObject.Find returns null for a missing or inactive object. A wrong path therefore
        // ends in a NullReferenceException rather than a failed assertion.
        return GameObject.Find(path).GetComponent<Text>().text;
    }

    private static UserAuthenticator authenticator()
    {
        return GameObject.Find("StaticGlobals").GetComponent<UserAuthenticator>();
    }

    [Fact]
    public void PlayingWithoutAnAccountNeedsAnEligibleDevice()
    {
        Player player = frontEnd();
        Assert.Equal("splash", UnityEngine.Object.FindObjectOfType<Controller_CommonFrontEnd>().GetCurrentStateName());
        // With no eligibility set up, Play Now leads to the register upsell instead of the
        // signed-in screen.
        Assert.Contains("Controller: registerUpsell", player.Command(Splash + "Button_PlayNow"));
        Assert.Equal("Congratulations!\nWe have your knacks.", text("Canvas/Panel_RegisterUpsell/ScrollWindow/ScrollContent/Text_Title1"));

        // For the second player, the device id is marked eligible before the skip, so the later
        // Play Now finds it.
        player = TestSupport.NewPlayer();
        TestSupport.MarkEligible(SystemInfo.deviceUniqueIdentifier);
        player.Command("click Canvas/Panel_Foreground/Button_Skip");
        player.Command("wait 0.2");
        Assert.Contains("Controller: loggedIn", player.Command(Splash + "Button_PlayNow"));
        // On an eligible device, Play Now gives an unregistered session rather than a signed-in
        // account.
        Assert.True(authenticator().UnregisteredSession);
        player.Command(Games + "Button_PlayWW");
        player.Command("wait 0.2");
        Assert.Equal("GameTips", Application.loadedLevelName);
        Assert.NotNull(GameObject.Find("StaticGlobals/SoundManager_WW"));
        // Each of the four tips panels, numbered 1 to 4, is passed with its Next button. After the
        // last one the rotate scene is loaded, and 1.1 seconds later the tutorial.
        for (int i = 1; i <= 4; i++)
        {
            player.Command("click Canvas/Panel_Tips_" + i + "/Button_Next");
        }
        Assert.Equal("RotateToHorizontal", Application.loadedLevelName);
        player.Command("wait 1.1");
        Assert.Equal("Tutorial", Application.loadedLevelName);
    }

    [Fact]
    public void SigningInThroughTheWebViewAndOutAgainMovesTheSaveFile()
    {
        Player player = signedIn();
        Assert.Equal("Welcome, Pat!", text("Canvas/Panel_LoggedIn/Text_HelloUser"));
        GameDataManager gameDataManager = GameObject.Find("StaticGlobals").GetComponent<GameDataManager>();
        // The JWT from sign-in is copied into the game data. It is also written to a save file
        // whose name is the user's UID followed by "gamedata.sav".
        Assert.Equal(authenticator().JwtToken, gameDataManager.Data.loggedInUserJwtToken);
        Assert.Contains(authenticator().JwtToken, File.ReadAllText(Path.Combine(TestSupport.DataPath, authenticator().UID + "gamedata.sav")));
        // The request is built while signed in but only sent after logout. The 401 then shows that
        // logout stopped the token from being accepted.
        HttpRequestMessage getUser = new HttpRequestMessage(HttpMethod.Get, TestSupport.ServicesUrl + "/api.service.example/users/" + authenticator().UID);
        getUser.Headers.Add("Authorization", "Bearer " + authenticator().JwtToken);
        // The per-user path is taken before logout so that the file can still be read afterwards.
        string save = Path.Combine(TestSupport.DataPath, authenticator().UID + "gamedata.sav");
        // This flag is set in memory only. Finding it in the per-user file afterwards means logout
        // writes the user's data before it switches files.
        gameDataManager.Data.completedGameMM = true;

        player.Command("click Canvas/Panel_LoggedIn/Button_Logout");
        player.Command("wait 0.2");
        Assert.Equal("splash", UnityEngine.Object.FindObjectOfType<Controller_CommonFrontEnd>().GetCurrentStateName());
        Assert.False(authenticator().isLoggedIn());
        // After logout the manager uses the file name without a UID prefix, and the token is
        // empty.
        Assert.Equal("gamedata.sav", gameDataManager.filename);
        Assert.Equal(string.Empty, gameDataManager.Data.loggedInUserJwtToken);
        Assert.Equal(401, (int)new HttpClient().Send(getUser).StatusCode);
        Assert.Contains("<completedGameMM>true</completedGameMM>", File.ReadAllText(save));
    }

    [Fact]
    public void AWebViewMessageKeepsALinkInItsArguments()
    {
        // The value of next is itself a URL. The asserts check that it survives whole and that the
        // pair after it is still split off.
        UniWebViewMessage message = new UniWebViewMessage("uniwebview://open?next=https://example.com/a&jwtToken=abc");
        Assert.Equal("open", message.path);
        Assert.Equal("https://example.com/a", message.args["next"]);
        Assert.Equal("abc", message.args["jwtToken"]);
    }

    [Fact]
    public void ASecondUserHasASaveOfTheirOwn()
    {
        signedIn();
        string first = authenticator().UID;
        // The services are stopped between the two sign-ins, and SERVICES_USER is set, so that the
        // second sign-in is as another account.
        TestSupport.StopServices();
        Environment.SetEnvironmentVariable("SERVICES_USER", "second.user@example.com");
        try
        {
            signedIn();
        }
        finally
        {
            // Cleared, and the services stopped again, even if the second sign-in throws. This
            // keeps later tests from running as the second user.
            Environment.SetEnvironmentVariable("SERVICES_USER", null);
            TestSupport.StopServices();
        }
        // Checked after the cleanup. By then the authenticator holds the UID from the second
        // sign-in.
        Assert.NotEqual(first, authenticator().UID);
    }

    [Fact]
    public void AJobCodeShowsTheServersAnswerAndABlankOneIsRefused()
    {
        Player player = signedIn();
        // The trailing space separates the field path from the text in each "type" command.
        const string field = "Canvas/Panel_JobCode/ScrollWindow/ScrollContent/InputField_JobCode ";
        const string submit = "click Canvas/Panel_JobCode/ScrollWindow/ScrollContent/Button_Submit";
        player.Command("click Canvas/Panel_LoggedIn/Button_JobCode");
        player.Command("type " + field + "JOB123");
        player.Command(submit);
        player.Command("wait 0.1");
        Assert.Equal("Code added successfully", text("Canvas/Panel_JobCodeStatus/Text_Status"));

        // A freshly signed-in player is used for each code, so the field starts empty every time.
        player = signedIn();
        player.Command("click Canvas/Panel_LoggedIn/Button_JobCode");
        player.Command("type " + field + "NOPE");
        player.Command(submit);
        player.Command("wait 0.1");
        Assert.Equal("Unknown job code", text("Canvas/Panel_JobCodeStatus/Text_Status"));

        player = signedIn();
        player.Command("click Canvas/Panel_LoggedIn/Button_JobCode");
        // Nothing is typed, and the status is read with no wait. The blank code is therefore
        // refused at once, before the test gives any server reply time to arrive.
        player.Command(submit);
        Assert.Equal("Opportunity Code cannot be blank", text("Canvas/Panel_JobCodeStatus/Text_Status"));
    }

    private static void run(Player player, IEnumerator routine)
    {
        // The authenticator hosts the coroutine, and the 0.2 second wait lets it run. A call that
        // needs longer would still be unfinished when the caller asserts.
        authenticator().StartCoroutine(routine);
        player.Command("wait 0.2");
    }

    [Fact]
    public void TheDataReviewCountsQueuedBatchesAndUploadsThem()
    {
        Player player = TestSupport.NewPlayer();
        GameObject.Find("StaticGlobals").GetComponent<GameInfo>().DeviceID = SystemInfo.deviceUniqueIdentifier;
        Logger logger = GameObject.Find("StaticGlobals").GetComponent<Logger>();
        // DeviceID is set before NewSession, so the session is started with this device's
        // identifier.
        logger.NewSession();
        player.Command("wait 0.1");
        logger.QueueMessage(new DebugEvent(1));
        // The services are stopped before forceBatch, so the batch cannot be sent and stays
        // queued. The data review then reports one remaining message.
        TestSupport.StopServices();
        logger.forceBatch();
        player.Command("click Canvas/Panel_Foreground/Button_Skip");
        player.Command("wait 0.2");
        // SERVICES_URL is pointed at the test services before the review's Upload button is
        // clicked.
        Environment.SetEnvironmentVariable("SERVICES_URL", TestSupport.ServicesUrl);

        player.Command("click Canvas/Panel_Foreground/Button_Menu");
        const string review = "Canvas/Panel_DataReview/ScrollWindow/ScrollContent/Text_DataReview";
        Assert.StartsWith("Remaining messages in queue: 1", text(review));
        player.Command("click Canvas/Panel_DataReview/Button_Upload");
        player.Command("wait 0.1");
        // Once the upload succeeds, the queue count drops to 0 and the completion line follows on
        // a new line.
        Assert.Equal("Remaining messages in queue: 0\nAll messages sent!", text(review));
    }

    [Fact]
    public void TheMenuCreditsOtherGamesAndLanguagePickerCloseWithEscape()
    {
        Player player = signedIn();
        // The code upsell panel is cancelled before the menu is opened.
        player.Command("click Canvas/Panel_SelbelorCodeUpsell/ScrollWindow/ScrollContent/Button_Cancel");
        player.Command("click Canvas/Panel_Foreground/Button_Menu");
        Assert.Contains("Controller: credits", player.Command("click Canvas/Panel_OptionsMenu/ScrollWindow/ScrollContent/Button_Credits"));
        // Opening the credits removes the options menu.
        Assert.Null(GameObject.Find("Canvas/Panel_OptionsMenu"));
        Assert.Equal("v2.02.16", text("Canvas/Panel_Credits/ScrollWindow/ScrollContent/Text_Title2"));
        // Escape leads from credits back to loggedIn, and from other games in the same way. In the
        // language picker it only closes the panel.
        Assert.Contains("Controller: loggedIn", player.Command("key Escape"));
        Assert.Contains("Controller: otherGames", player.Command("click Canvas/Panel_LoggedIn/Button_OtherGames"));
        Assert.Equal("WW", text("Canvas/Panel_OtherGames/ScrollWindow/ScrollContent/Text_AppTitle_WW"));
        Assert.Contains("Controller: loggedIn", player.Command("key Escape"));
        player.Command("click Canvas/Panel_Foreground/Button_Language");
        Assert.NotNull(GameObject.Find("Canvas/Panel_LanguagePicker"));
        player.Command("key Escape");
        Assert.Null(GameObject.Find("Canvas/Panel_LanguagePicker"));
    }

    [Fact]
    public void ATapOnTheTitleStartsTheFrontEnd()
    {
        Player player = TestSupport.NewPlayer("all", "Title");
        player.Command("tap 100 100");
        player.Command("wait 0.1");
        Assert.Equal("Common_FrontEnd", Application.loadedLevelName);
    }

    [Fact]
    public void TheCreditsSceneGoesBackToTheFrontEnd()
    {
        Player player = TestSupport.NewPlayer("ww", "Credits");
        Assert.Equal("v1.15.08", text("Canvas/Panel_Credits/ScrollWindow/ScrollContent/Text_Title2"));
        player.Command("click Canvas/Panel_Credits/Button_Cancel");
        player.Command("wait 0.1");
        Assert.Equal("Common_FrontEnd", Application.loadedLevelName);
    }

    [Fact]
    public void TheAuthenticatorsCallsWorkAgainstTheServices()
    {
        Player player = TestSupport.NewPlayer();
        UserAuthenticator a = authenticator();
        // Each call is a coroutine started through run, so its result is read only after the 0.2
        // second wait.
        run(player, a.authenticate(false, "player@example.com", "secret", ""));
        run(player, a.getMyKnacks());
        // The first knack's image as received from the services is one pixel wide.
        Assert.Equal(1, a.MyKnacks[0].selbelorImage.width);
        run(player, a.registerUser("new@example.com", "pw", "New", "Player", ""));
        Assert.True(a.isRegistered());
        run(player, a.resetPassword("player@example.com"));
        Assert.True(a.isReset());
    }

    [Fact]
    public void ARefusedSignInAndAFailedRequestLeaveAnErrorAndNoUser()
    {
        Player player = TestSupport.NewPlayer();
        UserAuthenticator a = authenticator();
        // A wrong password leaves the user signed out with a non-empty ErrorString.
        run(player, a.authenticate(false, "player@example.com", "wrong", ""));
        Assert.False(a.isLoggedIn());
        Assert.NotEqual(string.Empty, a.ErrorString);
        // After empty credentials, the logging-in flag is off once the wait ends.
        run(player, a.authenticate(false, "", "", ""));
        Assert.False(a.isLoggingIn());

        // A local address used to make the request fail. SERVICES_URL is restored straight after
        // the run, and the asserts show that the failure leaves the user signed out and clears the
        // logging-in flag.
        Environment.SetEnvironmentVariable("SERVICES_URL", "http://127.0.0.1:9");
        run(player, a.authenticate(false, "player@example.com", "secret", ""));
        Environment.SetEnvironmentVariable("SERVICES_URL", TestSupport.ServicesUrl);
        Assert.False(a.isLoggedIn());
        Assert.False(a.isLoggingIn());
    }
}
