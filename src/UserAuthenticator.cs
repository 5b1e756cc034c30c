/*
 * Keeps the signed-in user's session state and runs every call to a remote REST API as a Unity
 * coroutine: login, logout, reloading the user from a stored token, registration, password reset,
 * job codes, app eligibility and the user's knack list with images. Most request coroutines follow
 * one pattern: set a busy flag, raise a start event, build a header Hashtable from GameInfo,
 * encode a JSON body, run a WebHelper coroutine, poll its status, then copy fields from the
 * response table and raise a completion event. Some requests are also signed by getSignature, a
 * chain of HMAC-SHA256 steps over timestamp, access key, method and URL. The uid and jwtToken
 * fields tie the calls together: isLoggedIn reads uid, later requests put uid in their URLs, and
 * most attach the token as a Bearer header. The coroutines call StartCoroutine on this component,
 * so they must be started through a MonoBehaviour, and all but checkEligibility need Start to have
 * set gameInfo.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.IO;
using System;
using System.Security.Cryptography;
using BestHTTP;
using System.Security.Cryptography.X509Certificates;
using System.Security; 

/// <summary>
/// The events are static, so every subscriber hears results from any instance of this component,
/// while the fields and busy flags belong to each instance.
/// </summary>
public class UserAuthenticator : MonoBehaviour {

	/// <summary>
	/// Each operation pairs a Start event, raised as it begins, with a completion event; the paths
	/// that store errorString after a failed request return without raising any event.
	/// </summary>
	public delegate void NotifyLogin();
	public static event NotifyLogin OnLogin;
	public static event NotifyLogin OnLoginStart;
	public bool isAuthenticating;
	public delegate void NotifyLogout();
	public static event NotifyLogout OnLogout;
	public static event NotifyLogout OnLogoutError;
	public static event NotifyLogout OnLogoutStart;
	public delegate void NotifyGetUser();
	public static event NotifyGetUser OnGetUser;
	public static event NotifyGetUser OnGetUserStart;
	public delegate void NotifyAddJobCode();
	public static event NotifyAddJobCode OnAddJobCode;
	public static event NotifyAddJobCode OnAddJobCodeStart;
	public delegate void NotifyRegister();
	public static event NotifyRegister OnRegister;
	public static event NotifyRegister OnRegisterStart;
	public delegate void NotifyResetPassword();
	public static event NotifyResetPassword OnResetPassword;
	public static event NotifyResetPassword OnResetPasswordStart;
	public delegate void NotifyGetMyKnacks();
	public static event NotifyGetMyKnacks OnGetMyKnacks;
	public static event NotifyGetMyKnacks OnGetMyKnacksStart;
	private GameInfo gameInfo;
	/// <summary>
	/// These stay false until checkEligibility gets a reply whose game name matches one of its
	/// three branches.
	/// </summary>
	private bool appEligibleMM = false;
	private bool appEligibleBB = false;
	private bool appEligibleWW = false;
	/// <summary>
	/// Set by prepUnregisteredUser and cleared by a successful authenticate.
	/// </summary>
	private bool unregisteredSession = false;
	/// <summary>
	/// Busy flags are set when an operation begins and cleared when it ends, and the is... methods
	/// let UI code poll them each frame. The registered and reset flags stay true after success
	/// until resetRegistration or resetReset clears them.
	/// </summary>
	private bool loggingOut = false;
    private bool loggingIn = false;
	private bool gettingUser = false;
    private bool addingJobCode = false;
    private bool registering = false;
    private bool registered = false;
    private bool resetting = false;
    private bool reset = false;
	private bool gettingMyKnacks = false;
    private bool gotMyKnacks = false;
    public int timeOutIterations = 30;
    /// <summary>
    /// The access key is sent as a header and mixed into the signature. The secret key is never
    /// sent; it only keys the first HMAC step in getSignature.
    /// </summary>
    public string apiAccessKey = "replace_me";
	public string apiSecretKey = "replace_me";
    /// <summary>
    /// Filled from SystemInfo.deviceUniqueIdentifier in Start and sent as "udid" in the login body.
    /// </summary>
    private string udid = string.Empty;
    /// <summary>
    /// An empty uid means logged out. prepUnregisteredUser sets it to "0", and isLoggedIn reports
    /// true in that case as well.
    /// </summary>
    private string uid = string.Empty;
    private string username = string.Empty;
	private string email = string.Empty;
	private string password = string.Empty;
	private string errorString = string.Empty;
	/// <summary>
	/// When not empty, the token is added as "Authorization: Bearer &lt;token&gt;" to most
	/// requests, and getUser decodes it to find the user id.
	/// </summary>
	private string jwtToken = string.Empty;
	private string selbelorShareURL = string.Empty;
	private string jobCodeResultTitle = string.Empty;
    public string UDID
    {
        get { return udid; }
    }
	public string UID
    {
        get { return uid; }
    }
    public string Username
    {
        get { return username; }
    }
	public string Email
    {
        get { return email; }
    }
	public string Password
    {
        get { return password; }
    }
    public string ErrorString
    {
        get { return errorString; }
    }
	public string JwtToken
    {
        get { return jwtToken; }
		set { jwtToken = value;}
    }
	public string SelbelorShareURL
    {
        get { return selbelorShareURL; }
		set { selbelorShareURL = value;}
    }
	public string JobCodeResultTitle
    {
        get { return jobCodeResultTitle; }
    }
	/// <summary>
	/// Holds level IDs as strings. isLevelCompleted compares with ArrayList.Contains, so an ID
	/// matches only if it is the same string.
	/// </summary>
	private ArrayList completedLevels = new ArrayList();
	public bool AppEligibleMM
	{
		get { return appEligibleMM; }
	}
	public bool AppEligibleBB
	{
		get { return appEligibleBB; }
	}
	public bool AppEligibleWW
	{
		get { return appEligibleWW; }
	}
	public bool UnregisteredSession
    {
        get { return unregisteredSession; }
		set { unregisteredSession = value; }
    }
    public ArrayList CompletedLevels
    {
        get { return completedLevels; }
		set { completedLevels = value; }
    }
	/// <summary>
	/// No duplicate check, so adding the same ID twice stores it twice.
	/// </summary>
	public void addCompletedLevel(string levelID) 
	{
		completedLevels.Add(levelID);
	}
	/// <summary>
	/// getMyKnacks replaces this list with a new one on every run instead of clearing it.
	/// </summary>
	private List<SelbelorInfo> myKnacks = new List<SelbelorInfo>();
    public List<SelbelorInfo> MyKnacks
    {
        get { return myKnacks; }
		set { myKnacks = value; }
    }
	private string loggingURL = string.Empty;
    public string LoggingURL
    {
        get { return loggingURL; }
    }

	// Use this for initialization
	protected virtual void Start()
	{
		// GameObject.Find returns null when no object named "StaticGlobals" exists, and
		// GetComponent then throws a NullReferenceException, so that object must exist before this
		// component starts.
		gameInfo = GameObject.Find("StaticGlobals").GetComponent<GameInfo>();
        udid = SystemInfo.deviceUniqueIdentifier;
	}

	// Update is called once per frame
	protected virtual void Update() 
	{
			
	}

	/// <summary>
	/// True for any non-empty uid, including the "0" set for an unregistered session.
	/// </summary>
	public bool isLoggedIn()
	{
		return (uid != string.Empty);
	}

    public bool isLoggingIn()
	{
		return loggingIn;
	}

    public bool isRegistering()
	{
		return registering;
	}

    public bool isRegistered()
	{
		return registered;
	}

    /// <summary>
    /// Clears the success flag so the next registration can be detected.
    /// </summary>
    public void resetRegistration()
	{
		registered = false;
	}

    public bool isResetting()
    {
        return resetting;
    }

    public bool isReset()
    {
        return reset;
    }

    /// <summary>
    /// Clears the success flag so the next password reset can be detected.
    /// </summary>
    public void resetReset()
    {
        reset = false;
    }

    public bool isLoggingOut()
	{
		return loggingOut;
	}

	public bool isAddingJobCode()
	{
		return addingJobCode;
	}

	public bool isLevelCompleted(string levelNum) 
	{
		return completedLevels.Contains (levelNum);
	}

	/// <summary>
	/// Sends a signed GET to the device eligibility endpoint and stores the reply's "eligible"
	/// value in the flag chosen by gameName. For example, a reply of {"eligible":true} sets the
	/// flag for whichever of the three known names was passed. Any other game name changes no flag.
	/// </summary>
	public IEnumerator checkEligibility(string gameVersion, string gameName)
	{
        WebHelper helper = new WebHelper();

        // Looks up GameInfo again in case this runs before Start has assigned it.
        if (gameInfo == null) {
			gameInfo = GameObject.Find("StaticGlobals").GetComponent<GameInfo>();
		}
        string statusHeader = string.Empty;
        // Whole seconds since the Unix epoch in UTC. The cast to int keeps the value within Int32
        // range. The same value must go into both the signature and the Selbelor-Timestamp header, or
        // the signature will not match.
        long timestamp = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
        string requestMethod = "GET";
        // The same requestURL string is both signed and requested, so the signature always covers
        // the exact URL sent.
        string requestURL = "https://api.service.example/gamesessions/devices/" + gameInfo.DeviceID + "/" + gameName + "/" + gameVersion + "/eligibility";
        Hashtable requestHeaders = new Hashtable();
        requestHeaders.Add("Content-Type", "application/json");
        requestHeaders.Add("Accept", "application/vnd.selbelor.api-v2+json");
        requestHeaders.Add("Selbelor-Api-Access-Key", apiAccessKey);
        requestHeaders.Add("Selbelor-Signature", getSignature(timestamp, requestMethod, requestURL));
        requestHeaders.Add("Selbelor-Timestamp", timestamp.ToString());
        requestHeaders.Add("Selbelor-App-Name", gameName);
        requestHeaders.Add("Selbelor-App-Version-Name", gameVersion);
        requestHeaders.Add("Selbelor-App-Id", gameInfo.AppId);
        requestHeaders.Add("Accept-Language", Localizer.GetText("Language_Code"));
        requestHeaders.Add("Selbelor-Device-Id", gameInfo.DeviceID);
        // With no body, the literal text "null" is sent as UTF-8 bytes; the other methods use the
        // same fallback.
        string request = string.Empty;
        byte[] requestBytes = new byte[0];
        if (request != string.Empty && request != null)
        {
            requestBytes = System.Text.Encoding.UTF8.GetBytes(request);
        }
        else
        {
            requestBytes = System.Text.Encoding.UTF8.GetBytes("null");
        }
        // yield return on StartCoroutine waits for the helper's coroutine to finish, and the loop
        // below then waits one frame at a time while the status still reads IN_PROGRESS.
        yield return StartCoroutine(helper.APIGet(requestURL, requestBytes, requestHeaders, new string[] { "HTTP/1.1 200 OK" }));
        while (helper.GetStatus() == (uint)WebHelper.Status.IN_PROGRESS)
        {
            yield return 0;
        }
        string successStatus = string.Empty;
        // On failure the helper's message is kept in errorString for the UI, and no flag or event
        // changes.
        if (helper.GetStatus() == (uint)WebHelper.Status.FAILED)
        {
            errorString = helper.GetErrorMessage();
			resetting = false;
            yield break;
        }
        Hashtable eligibilityHashtable = helper.GetResponseTable();
        Hashtable eligibilityHeadersHashtable = helper.GetResponseHeadersTable();
        foreach (DictionaryEntry kvp in eligibilityHashtable)
        {

            if (kvp.Key.ToString() == "eligible")
			{
				if (gameName == "MetaMaze")
				{
					// The value is cast straight to bool, so a reply holding anything other than a
					// boolean here throws InvalidCastException.
					appEligibleMM = (bool)kvp.Value;
				}
				else if (gameName == "WasabiWaiterMobile")
				{
					appEligibleWW = (bool)kvp.Value;
				}
				
                else if (gameName == "BalloonBrigade4Business")
				{
					appEligibleBB = (bool)kvp.Value;
				}
			}
		}
	}						

    /// <summary>
    /// Runs only when a user is logged in and no logout is under way; otherwise it returns at once
    /// with no events. It posts to the logout endpoint with the v1 Accept header and expects 204 NO
    /// CONTENT.
    /// </summary>
    public IEnumerator logout()
    {
        if (isLoggedIn() == true && loggingOut == false)
		{
			loggingOut = true;
		}
		else
		{
			yield break;
		}

        if (OnLogoutStart != null)
        {
            OnLogoutStart();
        }

        WebHelper helper = new WebHelper();
		Logger logger = GameObject.Find("StaticGlobals").GetComponent<Logger>();
        string request = "https://api.service.example/user/logout";
		byte[] requestBytes = System.Text.Encoding.UTF8.GetBytes("null");
        Hashtable requestHeaders = new Hashtable();
        requestHeaders.Add("Content-Type", "application/json");
        requestHeaders.Add("Accept", "application/vnd.selbelor.api-v1+json");
		requestHeaders.Add("Selbelor-App-Name", gameInfo.GameName);
		requestHeaders.Add("Selbelor-App-Version-Name", gameInfo.Version);
		requestHeaders.Add("Selbelor-App-Id", gameInfo.AppId);
		requestHeaders.Add("Accept-Language", Localizer.GetText("Language_Code"));
		requestHeaders.Add("Selbelor-Device-Id", gameInfo.DeviceID);
        if(jwtToken != string.Empty)
		{
			string encodedCredentials = "Bearer " + jwtToken;
			requestHeaders.Add("Authorization", encodedCredentials);
		}
		// The post is started without being waited on, so the code below runs in the same frame,
		// whatever the server answers.
		StartCoroutine(helper.APIPost(request, requestBytes, requestHeaders, new string[] { "HTTP/1.1 204 NO CONTENT" }));
        if (helper.GetStatus() == (uint)WebHelper.Status.FAILED)
        {

        }
        loggingOut = false;

        // OnLogout is raised before clearUserInfo, so its handlers can still read the old
        // username, email and token.
        if (OnLogout != null)
        {
            OnLogout();
        }
		clearUserInfo();
    }

    protected void HandleLogoutResponse(string responseJSON, string newEmail, string newPassword)
    {

    }

	/// <summary>
	/// Resets the identity fields, token and share URL, and puts new collections in place of the
	/// old ones, so a caller still holding the old list keeps its contents. The eligibility flags
	/// and unregisteredSession stay unchanged.
	/// </summary>
	public void clearUserInfo()
	{
		uid = string.Empty;
		username = string.Empty;
		email = string.Empty;
		password = string.Empty;
		jwtToken = string.Empty;
		completedLevels = new ArrayList();
		myKnacks = new List<SelbelorInfo>();
		selbelorShareURL = string.Empty;
	}

    /// <summary>
    /// Logs in with either email and password or, when socialLogin is true, a social token. It
    /// posts a JSON body to the login endpoint, expects 200 OK, and stores the new identity only
    /// when the reply passes every check.
    /// </summary>
    public IEnumerator authenticate(bool socialLogin, string newEmail, string newPassword, string newToken)
    {

		loggingIn = true;
        if (OnLoginStart != null)
        {
            OnLoginStart();
        }
        WebHelper helper = new WebHelper();
		Logger logger = GameObject.Find("StaticGlobals").GetComponent<Logger>();
        string statusHeader = string.Empty;

		logout();

		// The call only stops early when both a credential field is empty and the token is empty.
		if (newEmail == string.Empty || newPassword == string.Empty)
		{
			if (newToken == string.Empty)
			{
				loggingIn = false;
				yield break;
			}
		}

		Hashtable requestHeaders = new Hashtable();
        requestHeaders.Add("Content-Type", "application/json");
        requestHeaders.Add("Accept", "application/vnd.selbelor.api-v2+json");
        requestHeaders.Add("Selbelor-App-Name", gameInfo.GameName);
        requestHeaders.Add("Selbelor-App-Version-Name", gameInfo.Version);
        requestHeaders.Add("Selbelor-App-Id", gameInfo.AppId);
        requestHeaders.Add("Accept-Language", Localizer.GetText("Language_Code"));
        requestHeaders.Add("Selbelor-Device-Id", gameInfo.DeviceID);
        if(jwtToken != string.Empty)
		{
			string encodedCredentials = "Bearer " + jwtToken;
			requestHeaders.Add("Authorization", encodedCredentials);
		}
		string request = "{\"";

		if(!socialLogin)
		{
			request = request + "email\":\"" + JsonEscape(newEmail) + "\",\"password\":\"" + JsonEscape(newPassword);
		}
		else
		{
			request = request + "facebookToken\":\"" + JsonEscape(newToken);
		}
		request = request + "\",\"appType\":\"game\",\"appName\":\"" + JsonEscape(gameInfo.GameName) + "\",\"appVersionName\":\"" + JsonEscape(gameInfo.Version) + "\",\"udid\":\"" + JsonEscape(udid) + "\"}";
		byte[] requestBytes = new byte[0];
        if (request != string.Empty && request != null)
        {
            requestBytes = System.Text.Encoding.UTF8.GetBytes(request);
        }
        else
        {
            requestBytes = System.Text.Encoding.UTF8.GetBytes("null");
        }
        yield return StartCoroutine(helper.APIPost("https://api.service.example/user/login", requestBytes, requestHeaders, new string[] { "HTTP/1.1 200 OK" }));
        while (helper.GetStatus() == (uint)WebHelper.Status.IN_PROGRESS)
        {
            yield return 0;
        }
        if (helper.GetStatus() == (uint)WebHelper.Status.FAILED)
        {
			errorString = helper.GetErrorMessage();
			loggingIn = false;
			yield break;
        }
        Hashtable authenticationHashtable = helper.GetResponseTable();
        Hashtable authenticationHeadersHashtable = helper.GetResponseHeadersTable();

		// The success value is cast to string, so a JSON boolean here would throw instead of
		// failing the comparison.
		if (authenticationHashtable == null || (string)authenticationHashtable["success"] != "true")
		{
			loggingIn = false;
			yield break;
		}

		string successStatus = string.Empty;
		string newUID = string.Empty;
		string newJwtToken = string.Empty;
		string newUsername = string.Empty;
		string newLastName = string.Empty;
		string newProfileImageURL = string.Empty;
		string newSelbelorShareURL = string.Empty;
        // Only the listed keys are read and others are ignored. Optional fields with a null value
        // keep their empty default.
        foreach (DictionaryEntry kvp in authenticationHashtable)
        {
            if (kvp.Key.ToString() == "userId")
            {
                newUID = kvp.Value.ToString();
            }
            else if (kvp.Key.ToString() == "success")
            {
                successStatus = kvp.Value.ToString();
            }
			else if (kvp.Key.ToString() == "firstName")
            {
                if (kvp.Value != null)
				{
					newUsername = kvp.Value.ToString();
				}
            }
			else if (kvp.Key.ToString() == "lastName")
            {
                if (kvp.Value != null)
				{
					newLastName = kvp.Value.ToString();
				}
            }
			else if (kvp.Key.ToString() == "profileImageURL")
            {
                if (kvp.Value != null)
				{
					newProfileImageURL = kvp.Value.ToString();
				}
            }
			else if (kvp.Key.ToString() == "jwtToken")
            {
                if (kvp.Value != null)
				{
					newJwtToken = kvp.Value.ToString();
				}
            }
            else if (kvp.Key.ToString() == "shareLink" && kvp.Value != null)
            {
                newSelbelorShareURL = kvp.Value.ToString();
            }
        }

		// The login is rejected when no userId came back or success reads "false"; loggingIn is
		// cleared so the UI can leave its busy state.
		if (newUID == null || newUID == string.Empty || successStatus == "false")
		{
			loggingIn = false;
			yield break;
		}

		// Session fields are written only after every check has passed, so an early exit above
		// leaves the stored user as it was.
		uid = newUID;
		username = newUsername;
		email = newEmail;
		password = newPassword;
		jwtToken = newJwtToken;
		selbelorShareURL = newSelbelorShareURL;
		loggingIn = false;
		unregisteredSession = false;
        // Starting the coroutine by its name string depends on claimUnregisteredSessions keeping
        // that exact name. Unity resolves the name only at run time.
        StartCoroutine("claimUnregisteredSessions");
        if (OnLogin != null)
        {
            OnLogin();
        }
		yield return true;
	}
   
	/// <summary>
	/// Sets up a local session with uid "0", the name "User", no token and a fixed share URL,
	/// without any network call. loggingIn is set and cleared in the same call, so polling code
	/// never sees it true.
	/// </summary>
	public void prepUnregisteredUser()
	{
        loggingIn = true;
        uid = "0";
        username = "User";
        email = string.Empty;
        password = string.Empty;
        jwtToken = string.Empty;
        selbelorShareURL = "http://www.service.example";
        unregisteredSession = true;
        loggingIn = false;
	}

	/// <summary>
	/// Posts the "null" body to the device claim endpoint with the current token, expecting 200 OK.
	/// The request is started but not waited on, and its result is not read.
	/// </summary>
	public IEnumerator claimUnregisteredSessions()
	{
		WebHelper helper = new WebHelper();
		string url = "https://api.service.example/gamesessions/devices/" + gameInfo.DeviceID + "/claim";
		string request = string.Empty;
		byte[] requestBytes = new byte[0];
        if (request != string.Empty && request != null)
        {
            requestBytes = System.Text.Encoding.UTF8.GetBytes(request);
        }
        else
        {
            requestBytes = System.Text.Encoding.UTF8.GetBytes("null");
        }
		Hashtable requestHeaders = new Hashtable();
        requestHeaders.Add("Content-Type", "application/json");
        requestHeaders.Add("Accept", "application/vnd.selbelor.api-v1+json");
		requestHeaders.Add("Selbelor-App-Name", gameInfo.GameName);
		requestHeaders.Add("Selbelor-App-Version-Name", gameInfo.Version);
		requestHeaders.Add("Selbelor-App-Id", gameInfo.AppId);
		requestHeaders.Add("Accept-Language", Localizer.GetText("Language_Code"));
		requestHeaders.Add("Selbelor-Device-Id", gameInfo.DeviceID);
		if(jwtToken != string.Empty)
		{
			string encodedCredentials = "Bearer " + jwtToken;
			requestHeaders.Add("Authorization", encodedCredentials);
		}
		StartCoroutine(helper.APIPost(url, requestBytes, requestHeaders, new string[] { "HTTP/1.1 200 OK" }));
		yield return true;
	}
	

    /// <summary>
    /// Rebuilds the session from the stored JWT. It returns at once when there is no token, reads
    /// userId from the token's payload, then fetches /users/{userId} and copies the reply into the
    /// session fields.
    /// </summary>
    public IEnumerator getUser()
    {
		gettingUser = true;
        if (OnGetUserStart != null)
        {
            OnGetUserStart();
        }

        WebHelper helper = new WebHelper();
		
		Logger logger = GameObject.Find("StaticGlobals").GetComponent<Logger>();
        string statusHeader = string.Empty;

		logout();

		if (JwtToken == string.Empty)
		{
			yield break;
		}
		Hashtable requestHeaders = new Hashtable();
        requestHeaders.Add("Content-Type", "application/json");
        requestHeaders.Add("Accept", "application/vnd.selbelor.api-v2+json");
        requestHeaders.Add("Selbelor-App-Name", gameInfo.GameName);
        requestHeaders.Add("Selbelor-App-Version-Name", gameInfo.Version);
        requestHeaders.Add("Selbelor-App-Id", gameInfo.AppId);
        requestHeaders.Add("Accept-Language", Localizer.GetText("Language_Code"));
        requestHeaders.Add("Selbelor-Device-Id", gameInfo.DeviceID);
		if(jwtToken != string.Empty)
		{
			string encodedCredentials = "Bearer " + jwtToken;
			requestHeaders.Add("Authorization", encodedCredentials);
		}
		string request = "{}";
		byte[] requestBytes = new byte[0];
        if (request != string.Empty && request != null)
        {
            requestBytes = System.Text.Encoding.UTF8.GetBytes(request);
        }
        else
        {
            requestBytes = System.Text.Encoding.UTF8.GetBytes("null");
        }
		
		string userId = string.Empty;
		// The payload must contain a userId key. Otherwise the indexer below returns null and the
		// ToString call throws.
		string json = JsonWebToken.Decode(JwtToken, string.Empty);
		Hashtable userIdHashtable = (Hashtable)MiniJSON.JsonDecode(json);
		userId = userIdHashtable["userId"].ToString();
		string url = "https://api.service.example/users/" + userId;
		// A GET carrying the "{}" body bytes, with the same wait-and-poll sequence as the other
		// requests.
		yield return StartCoroutine(helper.APIGet(url, requestBytes, requestHeaders, new string[] { "HTTP/1.1 200 OK" }));
        while (helper.GetStatus() == (uint)WebHelper.Status.IN_PROGRESS)
        {
            yield return 0;
        }
        if (helper.GetStatus() == (uint)WebHelper.Status.FAILED)
        {
			errorString = helper.GetErrorMessage();
			loggingIn = false;
			yield break;
        }
        Hashtable authenticationHashtable = helper.GetResponseTable();
        Hashtable authenticationHeadersHashtable = helper.GetResponseHeadersTable();
		// A reply with no table ends the coroutine without an event.
		if (authenticationHashtable == null) {
			yield break;
		}

		string successStatus = string.Empty;
		string newUID = string.Empty;
		string newJwtToken = string.Empty;
		string newUsername = string.Empty;
		string newLastName = string.Empty;
		string newSelbelorShareURL = string.Empty;
		string newProfileImageURL = string.Empty;

        foreach (DictionaryEntry kvp in authenticationHashtable)
        {
            if (kvp.Key.ToString() == "userId")
            {
                newUID = kvp.Value.ToString();
            }
            else if (kvp.Key.ToString() == "success")
            {
                successStatus = kvp.Value.ToString();
            }
			else if (kvp.Key.ToString() == "firstName")
            {
                if (kvp.Value != null)
				{
					newUsername = kvp.Value.ToString();
				}
            }
			else if (kvp.Key.ToString() == "lastName")
            {
                if (kvp.Value != null)
				{
					newLastName = kvp.Value.ToString();
				}
            }
			else if (kvp.Key.ToString() == "profileImageURL")
            {
                if (kvp.Value != null)
				{
					newProfileImageURL = kvp.Value.ToString();
				}
            }
			else if (kvp.Key.ToString() == "jwtToken")
            {
                if (kvp.Value != null)
				{
					newJwtToken = kvp.Value.ToString();
				}
            }
            else if (kvp.Key.ToString() == "shareLink" && kvp.Value != null)
            {
                newSelbelorShareURL = kvp.Value.ToString();
            }
        }

		if (newUID == null || newUID == string.Empty || successStatus == "false")
		{
			yield break;
		}

		// Unlike authenticate, email and password stay as they were. jwtToken is replaced by the
		// reply's token, so a reply without a jwtToken key leaves the stored token empty.
		uid = newUID;
		username = newUsername;
		jwtToken = newJwtToken;
		selbelorShareURL = newSelbelorShareURL;
        StartCoroutine("claimUnregisteredSessions");
        gettingUser = false;
		if (OnGetUser != null)
        {
			OnGetUser();
        }
		yield return true;
	}

    /// <summary>
    /// Posts to /users/{uid}/jobcodes/{jobCode}, with jobCode inserted into the path as given.
    /// jobCodeResultTitle holds the error message on failure and a success text otherwise.
    /// </summary>
    public IEnumerator addJobCode(string jobCode)
    {
        addingJobCode = true;
		jobCodeResultTitle = string.Empty;
        if (OnAddJobCodeStart != null)
        {
            OnAddJobCodeStart();
        }
        WebHelper helper = new WebHelper();

		Logger logger = GameObject.Find("StaticGlobals").GetComponent<Logger>();
        string statusHeader = string.Empty;

		// A timestamp header is sent, but this request carries no signature header.
		long timestamp = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;

		Hashtable requestHeaders = new Hashtable();
        requestHeaders.Add("Content-Type", "application/json");
        requestHeaders.Add("Accept", "application/vnd.selbelor.api-v2+json");
		requestHeaders.Add("Selbelor-Timestamp", timestamp.ToString());
        requestHeaders.Add("Selbelor-App-Name", gameInfo.GameName);
        requestHeaders.Add("Selbelor-App-Version-Name", gameInfo.Version);
        requestHeaders.Add("Selbelor-App-Id", gameInfo.AppId);
        requestHeaders.Add("Accept-Language", Localizer.GetText("Language_Code"));
        requestHeaders.Add("Selbelor-Device-Id", gameInfo.DeviceID);
        if(jwtToken != string.Empty)
		{
			string encodedCredentials = "Bearer " + jwtToken;
			requestHeaders.Add("Authorization", encodedCredentials);
		}
		string request = "{}";
		byte[] requestBytes = new byte[0];
        if (request != string.Empty && request != null)
        {
            requestBytes = System.Text.Encoding.UTF8.GetBytes(request);
        }
        else
        {
            requestBytes = System.Text.Encoding.UTF8.GetBytes("null");
        }
		string url = "https://api.service.example/users/" + uid + "/jobcodes/" + jobCode;
		yield return StartCoroutine(helper.APIPost(url, requestBytes, requestHeaders, new string[] { "HTTP/1.1 200 OK" }));
        while (helper.GetStatus() == (uint)WebHelper.Status.IN_PROGRESS)
        {
            yield return 0;
        }
        if (helper.GetStatus() == (uint)WebHelper.Status.FAILED)
        {
			errorString = helper.GetErrorMessage();
			jobCodeResultTitle = errorString;
			addingJobCode = false;
			yield break;
        }
        Hashtable authenticationHashtable = helper.GetResponseTable();
        Hashtable authenticationHeadersHashtable = helper.GetResponseHeadersTable();
        // The busy flag is cleared before the body check, so it ends false on both of the paths
        // below.
        addingJobCode = false;
		// If the reply has no body, the coroutine stops with no event raised.
		if (authenticationHashtable == null) {
			yield break;
		}
		// The title was emptied when the call began, so this test always passes here and the
		// success text is always set.
		if (jobCodeResultTitle == string.Empty)
		{
			jobCodeResultTitle = "Code added successfully";
		}
        if (OnAddJobCode != null)
        {
            OnAddJobCode();
        }
		yield return true;
	}


    /// <summary>
    /// Registers a new account with a signed POST to /users and expects 201 CREATED. For example,
    /// the body
    /// {"email":"e","password":"p","firstName":"f","lastName":"l","sendEmail":"True","jobCode":"J"}
    /// is sent when a job code is given; true.ToString() yields "True", sent as a JSON string.
    /// </summary>
    public IEnumerator registerUser(string newEmail, string newPassword, string newFirstName, string newLastName, string newJobCode)
    {
        registering = true;
        if (OnRegisterStart != null)
        {
            OnRegisterStart();
        }
        WebHelper helper = new WebHelper();

		Logger logger = GameObject.Find("StaticGlobals").GetComponent<Logger>();
        string statusHeader = string.Empty;

		if (newEmail == string.Empty || newPassword == string.Empty)
		{
			yield break;
		}

		long timestamp = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
        string requestMethod = "POST";
		Hashtable requestHeaders = new Hashtable();
        requestHeaders.Add("Content-Type", "application/json");
        requestHeaders.Add("Accept", "application/vnd.selbelor.api-v2+json");
		requestHeaders.Add("Selbelor-Api-Access-Key", apiAccessKey);
		// The signed URL is the same literal passed to APIPost below, so the two must change
		// together.
		requestHeaders.Add("Selbelor-Signature", getSignature(timestamp, requestMethod, "https://api.service.example/users"));
		requestHeaders.Add("Selbelor-Timestamp", timestamp.ToString());
        requestHeaders.Add("Selbelor-App-Name", gameInfo.GameName);
        requestHeaders.Add("Selbelor-App-Version-Name", gameInfo.Version);
        requestHeaders.Add("Selbelor-App-Id", gameInfo.AppId);
        requestHeaders.Add("Accept-Language", Localizer.GetText("Language_Code"));
        requestHeaders.Add("Selbelor-Device-Id", gameInfo.DeviceID);
		if(jwtToken != string.Empty)
		{
			string encodedCredentials = "Bearer " + jwtToken;
			requestHeaders.Add("Authorization", encodedCredentials);
		}
		string request = "{\"email\":\"" + JsonEscape(newEmail) + "\",\"password\":\"" + JsonEscape(newPassword) + "\",\"firstName\":\"" + JsonEscape(newFirstName) + "\",\"lastName\":\"" + JsonEscape(newLastName) + "\",\"sendEmail\":\"" + true.ToString();
		// The jobCode field is added only when a code is given, so an empty code leaves it out of
		// the body entirely.
		if (newJobCode != string.Empty)
		{
			request = request + "\",\"jobCode\":\"" + JsonEscape(newJobCode);
		}
		request = request + "\"}";
		byte[] requestBytes = new byte[0];
        if (request != string.Empty && request != null)
        {
            requestBytes = System.Text.Encoding.UTF8.GetBytes(request);
        }
        else
        {
            requestBytes = System.Text.Encoding.UTF8.GetBytes("null");
        }
		yield return StartCoroutine(helper.APIPost("https://api.service.example/users", requestBytes, requestHeaders, new string[] { "HTTP/1.1 201 CREATED" }));
        while (helper.GetStatus() == (uint)WebHelper.Status.IN_PROGRESS)
        {
            yield return 0;
        }
		string successStatus = string.Empty;
        if (helper.GetStatus() == (uint)WebHelper.Status.FAILED)
        {
            errorString = helper.GetErrorMessage();
            registering = false;
            yield break;
        }
        Hashtable registerHashtable = helper.GetResponseTable();
        Hashtable registerHeadersHashtable = helper.GetResponseHeadersTable();

		foreach (DictionaryEntry kvp in registerHashtable)
        {
            if (kvp.Key.ToString() == "success")
            {
                successStatus = kvp.Value.ToString();
            }
        }

        registering = false;
        registered = true;
        if (OnRegister != null)
        {
            OnRegister();
        }
        yield return true;
    }

    /// <summary>
    /// Asks the server to start a password reset for the given email. It sends only the content
    /// type, language and device headers, with no token, and expects 204 NO CONTENT. On success it
    /// sets the sticky reset flag.
    /// </summary>
    public IEnumerator resetPassword(string newEmail)
    {
        resetting = true;
        if (OnResetPasswordStart != null)
        {
            OnResetPasswordStart();
        }
        WebHelper helper = new WebHelper();

		Logger logger = GameObject.Find("StaticGlobals").GetComponent<Logger>();
        string statusHeader = string.Empty;

		if (newEmail == string.Empty)
		{
			yield break;
		}

        long timestamp = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;

        string requestMethod = "POST";

        Hashtable requestHeaders = new Hashtable();
        requestHeaders.Add("Content-Type", "application/json");
        requestHeaders.Add("Accept-Language", Localizer.GetText("Language_Code"));
        requestHeaders.Add("Selbelor-Device-Id", gameInfo.DeviceID);

        string request = "{\"email\":\"" + JsonEscape(newEmail) + "\"}";
        byte[] requestBytes = new byte[0];
        if (request != string.Empty && request != null)
        {
            requestBytes = System.Text.Encoding.UTF8.GetBytes(request);
        }
        else
        {
            requestBytes = System.Text.Encoding.UTF8.GetBytes("null");
        }
        yield return StartCoroutine(helper.APIPost("https://api.service.example/user/resetpassword", requestBytes, requestHeaders, new string[] { "HTTP/1.1 204 NO CONTENT" }));
        while (helper.GetStatus() == (uint)WebHelper.Status.IN_PROGRESS)
        {
            yield return 0;
        }

        string successStatus = string.Empty;
        if (helper.GetStatus() == (uint)WebHelper.Status.FAILED)
        {
            errorString = helper.GetErrorMessage();
            resetting = false;
            yield break;
        }
        Hashtable passwordResetHashtable = helper.GetResponseTable();
        Hashtable passwordResetHeadersHashtable = helper.GetResponseHeadersTable();
		resetting = false;
        reset = true;
        if (OnResetPassword != null)
        {
            OnResetPassword();
        }

    }

	/// <summary>
	/// Loads the user's knacks with a signed GET to /users/{uid}/knacks. It cleans each item's
	/// description, downloads its image, then appends the item to myKnacks. A call made while one
	/// is already running returns at once without events.
	/// </summary>
	public IEnumerator getMyKnacks()
	{
		if (gettingMyKnacks == true)
		{
			yield break;
		}
		gettingMyKnacks = true;
		if (OnGetMyKnacksStart != null)
		{
			OnGetMyKnacksStart();
		}
		WebHelper helper = new WebHelper();

		Logger logger = GameObject.Find("StaticGlobals").GetComponent<Logger>();
		string statusHeader = string.Empty;

		long timestamp = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;

        string requestMethod = "GET";
        string requestURL = "https://api.service.example/users/" + uid + "/knacks";
        Hashtable requestHeaders = new Hashtable();
        requestHeaders.Add("Content-Type", "application/json");
        requestHeaders.Add("Accept", "application/vnd.selbelor.api-v2+json");
        requestHeaders.Add("Selbelor-Api-Access-Key", apiAccessKey);
        requestHeaders.Add("Selbelor-Signature", getSignature(timestamp, requestMethod, requestURL));
        requestHeaders.Add("Selbelor-Timestamp", timestamp.ToString());
        requestHeaders.Add("Selbelor-App-Name", gameInfo.GameName);
        requestHeaders.Add("Selbelor-App-Version-Name", gameInfo.Version);
        requestHeaders.Add("Selbelor-App-Id", gameInfo.AppId);
        requestHeaders.Add("Accept-Language", Localizer.GetText("Language_Code"));
        requestHeaders.Add("Selbelor-Device-Id", gameInfo.DeviceID);
        if (jwtToken != string.Empty)
        {
            string encodedCredentials = "Bearer " + jwtToken;
            requestHeaders.Add("Authorization", encodedCredentials);
        }

        string request = string.Empty;
        byte[] requestBytes = new byte[0];
        if (request != string.Empty && request != null)
        {
            requestBytes = System.Text.Encoding.UTF8.GetBytes(request);
        }
        else
        {
            requestBytes = System.Text.Encoding.UTF8.GetBytes("null");
        }
        yield return StartCoroutine(helper.APIGet(requestURL, requestBytes, requestHeaders, new string[] { "HTTP/1.1 200 OK" }));
        while (helper.GetStatus() == (uint)WebHelper.Status.IN_PROGRESS)
        {
            yield return 0;
        }

        string successStatus = string.Empty;
        if (helper.GetStatus() == (uint)WebHelper.Status.FAILED)
        {
            errorString = helper.GetErrorMessage();
            gettingMyKnacks = false;
            yield break;
        }
        Hashtable knacksHashtable = helper.GetResponseTable();
        Hashtable knacksHeadersHashtable = helper.GetResponseHeadersTable();
		ArrayList knacksList = new ArrayList ();
		// The list is replaced before parsing, so readers see it grow one item at a time while
		// images download.
		myKnacks = new List<SelbelorInfo>();
		// If the reply has no "knacks" key, knacksList stays empty, myKnacks ends up empty and
		// OnGetMyKnacks is still raised.
		foreach (DictionaryEntry kvp in knacksHashtable)
        {
            if (kvp.Key.ToString() == "knacks")
            {
				// Each item is expected to be a Hashtable inside an ArrayList; any other shape
				// throws InvalidCastException on these casts.
				knacksList = (ArrayList)kvp.Value;
            }
        }
		if (knacksList.Count >= 1)
		{
			Hashtable selbelorElementList = new Hashtable();
			string selbelorURL = string.Empty;
			string selbelorDescription = string.Empty;
			string selbelorTitle = string.Empty;
			string selbelorStars = string.Empty;
			string selbelorCategory = string.Empty;

			// The field variables are declared outside this loop, so an item that lacks a key
			// keeps the value from the item before it.
			foreach (var selbelorElement in knacksList) 
			{
				selbelorElementList = (Hashtable)selbelorElement;
				foreach (DictionaryEntry selbelorKvp in selbelorElementList) 
				{
					if (selbelorKvp.Key.ToString() == "description") 
					{
						selbelorDescription = selbelorKvp.Value.ToString();
					}
					if (selbelorKvp.Key.ToString() == "imageUrlLarge")
					{
						selbelorURL = selbelorKvp.Value.ToString();
					}
					if (selbelorKvp.Key.ToString() == "title")
					{
						selbelorTitle = selbelorKvp.Value.ToString();
					}
					if (selbelorKvp.Key.ToString() == "stars")
					{
						selbelorStars = selbelorKvp.Value.ToString();
					}
					if (selbelorKvp.Key.ToString() == "selbelorCategoryId")
					{
						selbelorCategory = selbelorKvp.Value.ToString();
					}
				}
				Texture2D selbelorTexture = new Texture2D (0, 0);

				// Strips tags with a non-greedy match, then decodes hex entities before decimal
				// ones. Decoding decimal first would split "&#x41;" at "&#", fail to parse "x41"
				// in base 10, and lose its prefix. Traced: "&#x41;&#66;" becomes "A&#66;" after
				// the hex pass, then "AB". Named entities such as "&amp;" are left as they are.
				selbelorDescription = System.Text.RegularExpressions.Regex.Replace(selbelorDescription,"<.*?>",string.Empty);
				selbelorDescription = DecodeHtmlChars(selbelorDescription, "&#x");
				selbelorDescription = DecodeHtmlChars(selbelorDescription, "&#");

				SelbelorInfo selbelorInfo = new SelbelorInfo (selbelorTitle, selbelorURL, selbelorDescription, selbelorStars, selbelorCategory);
				// Waits for each image before adding its item, so downloads run one after another
				// in list order.
				yield return StartCoroutine (DownloadSelbelorImage(selbelorInfo));
				myKnacks.Add (selbelorInfo);
			}
		}
		gettingMyKnacks = false;
		gotMyKnacks = true;
		if (OnGetMyKnacks != null)
		{
			OnGetMyKnacks();
		}
	}


	/// <summary>
	/// Splits the text on codeString, and in each following part turns the number before the first
	/// ';' into a character. Part 0 comes before the first marker, so the loop starts at 1. Only
	/// "&amp;#x" selects base 16; any other marker is read as base 10.
	/// </summary>
	public string DecodeHtmlChars(string aText, string codeString)
	{
		string[] parts = aText.Split(new string[] { codeString }, System.StringSplitOptions.None);

		for (int i = 1; i < parts.Length; i++)
		{
			int index = parts[i].IndexOf(';');
			if (index < 0)
			{
				// With no ';' the part is kept unchanged, but the marker itself is lost when the
				// parts are joined: "5 &# 3" becomes "5  3".
				continue;
			}

			var numStr = parts[i].Substring(0, index);

			try
			{
				// Parse errors and overflows are caught and the part is kept as it was. The (char)
				// cast keeps only the low 16 bits of the number.
				int conv = System.Convert.ToInt32(numStr, codeString == "&#x" ? 16 : 10);
				parts[i] = (char)conv + parts[i].Substring(index + 1);
			}
			catch
			{
			}
		}

		return string.Join(string.Empty, parts);
	}


	/// <summary>
	/// Writes the downloaded texture back into the SelbelorInfo passed in, so the caller sees it on
	/// the object it already holds. new Uri throws UriFormatException for an empty or relative URL,
	/// such as an item that had no imageUrlLarge.
	/// </summary>
	public IEnumerator DownloadSelbelorImage(SelbelorInfo selbelorInfo)
	{
		// The callback runs when the response arrives and replaces selbelorImage with the decoded
		// bytes. response can be null on failure, which is not checked.
		HTTPRequest request = new HTTPRequest(new Uri(selbelorInfo.selbelorURL), (originalRequest, response) =>
			{
				selbelorInfo.selbelorImage = new Texture2D(0, 0);
				selbelorInfo.selbelorImage.LoadImage(response.Data);
			});
		yield return request.Send();
	}


    /// <summary>
    /// Yields one frame at a time until the local clock passes the start time plus the delay. The
    /// do-while yields at least once, so a delay of zero or less still waits one frame.
    /// </summary>
    public IEnumerator Wait(float delayInSecs)
    {
        DateTime startTime = DateTime.Now;

        do
        {
            yield return null;
        }
        while (startTime.AddSeconds(delayInSecs) > DateTime.Now);
    }

    /// <summary>
    /// Derives a signing key step by step: HMAC keyed by the secret key over the timestamp text,
    /// then over the access key, then over the lowercased method, then over the lowercased URL. The
    /// final 32 bytes become 64 lowercase hex characters. The timestamp must equal the one sent in
    /// the timestamp header, and URLs differing only in letter case give the same signature.
    /// </summary>
    private string getSignature(long timestamp, string requestMethod, string requestURI)
    {
        byte[] apiSecretKeyBytes = HmacSHA256(timestamp.ToString(), System.Text.Encoding.UTF8.GetBytes(apiSecretKey));
        byte[] apiAccessKeyBytes = HmacSHA256(apiAccessKey, apiSecretKeyBytes);
        byte[] requestMethodBytes = HmacSHA256(requestMethod.ToLower(), apiAccessKeyBytes);
        byte[] requestURLBytes = HmacSHA256(requestURI.ToLower(), requestMethodBytes);
        return System.BitConverter.ToString(requestURLBytes).Replace("-", "").ToLower();
    }

    private static string JsonEscape(string value)
    {
        if (value == null)
        {
            return string.Empty;
        }
        StringBuilder sb = new StringBuilder(value.Length);
        foreach (char c in value)
        {
            switch (c)
            {
                case '"': sb.Append("\\\""); break;
                case '\\': sb.Append("\\\\"); break;
                case '\b': sb.Append("\\b"); break;
                case '\f': sb.Append("\\f"); break;
                case '\n': sb.Append("\\n"); break;
                case '\r': sb.Append("\\r"); break;
                case '\t': sb.Append("\\t"); break;
                default:
                    if (c < ' ' || c == '\u2028' || c == '\u2029')
                    {
                        sb.Append("\\u").Append(((int)c).ToString("x4"));
                    }
                    else
                    {
                        sb.Append(c);
                    }
                    break;
            }
        }
        return sb.ToString();
    }

    /// <summary>
    /// Creates a new HMAC-SHA256 instance on each call, keyed with the given bytes, and returns the
    /// 32-byte hash of the UTF-8 encoding of data.
    /// </summary>
    private byte[] HmacSHA256(String data, byte[] key)
    {
		string algorithm = "HmacSHA256";
		KeyedHashAlgorithm kha = KeyedHashAlgorithm.Create(algorithm);
		kha.Key = key;
		return kha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(data));
    }
}
