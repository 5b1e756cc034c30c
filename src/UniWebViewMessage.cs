using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A disposible memory representation of a message from Javascript.
/// 
/// A message is a string like "uniwebview://do-something?param1=value1&param2=value2&param3=value3".
/// You can parse it with a constructor new UniWebViewMessage(rawMessage).
/// </summary>
public struct UniWebViewMessage
{
    /// <summary>
    /// Initialized a UniWebViewMessage object with a raw message string.
    /// 
    /// It should be a string in this format: "uniwebview://do-something?param1=value1&param2=value2&param3=value3".
    /// </summary>
    /// <param name="rawMessage">The raw message string which sent by UniWebView jsBride.</param>
    public UniWebViewMessage(string rawMessage) : this()
    {
        this.rawMessage = rawMessage;

        // With no "://" there are fewer than two parts. An error is logged and scheme, path and
        // args stay null.
        string[] components = rawMessage.Split(new string[]{"://"}, 2, System.StringSplitOptions.None);
        if (components.Length >= 2)
        {
            scheme = components[0];
            string leftPart = string.Empty;
            for (int i = 1; i < components.Length; i++)
            {
                leftPart += components[i];
            }
            // Only the text between the first and second "?" is parsed as arguments.
            string[] pathAndArgs = leftPart.Split(new char[]{"?"[0]});
            // Trailing slashes are dropped, so "do-something/" becomes "do-something".
            path = pathAndArgs[0].TrimEnd(new char[]{"/"[0]});
            args = new Dictionary<string, string>();
            if (pathAndArgs.Length > 1)
            {
                foreach (string pair in pathAndArgs[1].Split(new char[]{"&"[0]}))
                {
                    string[] component = pair.Split(new char[]{"="[0]});
                    // A pair without "=" is skipped, and text after a second "=" is dropped. For a
                    // repeated key the last value wins, so "a=1&a=2" gives "2". Only values are
                    // unescaped, not keys.
                    if (component.Length > 1)
                    {
                        args[component[0]] = WWW.UnEscapeURL(component[1]);
                    }
                }
            }
        }
        else
        {
            Debug.LogError("Bad url scheme. Can not be parsed to UniWebViewMessage: " + rawMessage);
        }
    }

    /// <summary>
    /// The raw message string.
    /// </summary>
    public string rawMessage { get; set; }

    /// <summary>
    /// The scheme of the message, the part before "://". For a message like "uniwebview://do-something", it will be "uniwebview".
    /// </summary>
    public string scheme { get; private set; }

    /// <summary>
    /// The path part of the message. It is the string contents between prefix and optional "?". For example: "uniwebview://do-something?param1=value1&param2=value2&param3=value3", the path part is "do-something".
    /// </summary>
    public string path { get; private set; }

    /// <summary>
    /// The arguements encapsulated in the message, as key-value pairs after the "?".
    /// </summary>
    public Dictionary<string, string> args { get; private set; }
}
