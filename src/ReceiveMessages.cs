using UnityEngine;

/// <summary>
/// Receives the URLs the game is opened with, such as "selbelor-mm://?jwtToken=...", and hands
/// their token to the UserAuthenticator.
/// </summary>
public class ReceiveMessages : MonoBehaviour
{
    /// <summary>
    /// Returns the URL's jwtToken, or an empty string when it holds none.
    /// </summary>
    public string openURLComplete(string url)
    {
        UniWebViewMessage message = new UniWebViewMessage(url);
        string token;
        if (message.args == null || !message.args.TryGetValue("jwtToken", out token) || token == string.Empty)
        {
            return string.Empty;
        }

        GameObject.Find("StaticGlobals").GetComponent<UserAuthenticator>().JwtToken = token;
        return token;
    }
}
