/*
 * Runs one request through Unity's WWW as a coroutine and keeps its outcome for polling. The
 * caller runs APIGet or APIPost to completion; after the reply arrives, readResponse fills the
 * header table, the decoded body and the status, and GetStatus reports IN_PROGRESS until then.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One call to the account API over WWW. The call fails unless the reply's status line is one of
/// the accepted ones; the reply's JSON body is read into a Hashtable either way.
/// </summary>
public class WebHelper
{
    public enum Status
    {
        IN_PROGRESS,
        SUCCEEDED,
        FAILED
    }

    private Status status = Status.IN_PROGRESS;
    private string errorMessage = string.Empty;
    private Hashtable responseTable = null;
    private Hashtable responseHeadersTable = new Hashtable();

    /// <summary>
    /// A GET carries no body.
    /// </summary>
    public IEnumerator APIGet(string url, byte[] body, Hashtable headers, string[] acceptedStatusLines)
    {
        WWW www = new WWW(url, null, toDictionary(headers));
        yield return www;
        readResponse(www, acceptedStatusLines);
    }

    public IEnumerator APIPost(string url, byte[] body, Hashtable headers, string[] acceptedStatusLines)
    {
        // WWW sends a POST when body is non-null; a null body makes it send a GET.
        WWW www = new WWW(url, body, toDictionary(headers));
        yield return www;
        readResponse(www, acceptedStatusLines);
    }

    public uint GetStatus()
    {
        // Gives the enum's position: 0 in progress, 1 succeeded, 2 failed.
        return (uint)status;
    }

    public string GetErrorMessage()
    {
        return errorMessage;
    }

    public Hashtable GetResponseTable()
    {
        return responseTable;
    }

    public Hashtable GetResponseHeadersTable()
    {
        return responseHeadersTable;
    }

    private static Dictionary<string, string> toDictionary(Hashtable headers)
    {
        Dictionary<string, string> result = new Dictionary<string, string>();
        foreach (DictionaryEntry header in headers)
        {
            result[header.Key.ToString()] = header.Value.ToString();
        }
        return result;
    }

    private void readResponse(WWW www, string[] acceptedStatusLines)
    {
        string statusLine = string.Empty;
        if (www.responseHeaders != null)
        {
            foreach (KeyValuePair<string, string> header in www.responseHeaders)
            {
                responseHeadersTable[header.Key] = header.Value;
            }
            // If the headers lack STATUS, TryGetValue sets statusLine to null, so it stays empty
            // only when there are no headers at all.
            www.responseHeaders.TryGetValue("STATUS", out statusLine);
        }

        if (!string.IsNullOrEmpty(www.text))
        {
            // If the body decodes to anything other than a Hashtable, responseTable stays null.
            responseTable = MiniJSON.JsonDecode(www.text) as Hashtable;
        }

        // The match is on the whole line, so "HTTP/1.1 200 OK" succeeds only if that exact text,
        // protocol and reason included, is in the list.
        if (Array.IndexOf(acceptedStatusLines, statusLine) >= 0)
        {
            status = Status.SUCCEEDED;
            return;
        }

        // The server's own message is shown where the reply has one.
        status = Status.FAILED;
        if (responseTable != null && responseTable["message"] != null)
        {
            errorMessage = responseTable["message"].ToString();
        }
        else if (!string.IsNullOrEmpty(www.error))
        {
            errorMessage = www.error;
        }
        else
        {
            // Without a message or a WWW error, the raw status line, possibly empty or null,
            // becomes the error text.
            errorMessage = statusLine;
        }
    }
}
