using System;
using System.Collections.Generic;

using BestHTTP.Extensions;
using BestHTTP.Forms;
using BestHTTP.Logger;

namespace BestHTTP
{
    /// <summary>
    /// Completion callback. It is given the request as issued and the response it produced.
    /// </summary>
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    /// <summary>
    /// HTTP 1.0 Post method parameters. Support values: Http.HTTPMethods.Get, Http.HTTPMethods.Head,
    /// Http.HTTPMethods.Post, Http.HTTPMethods.Put, Http.HTTPMethods.Delete.
    /// </summary>
    public enum HTTPMethods : byte { Get, Head, Post, Put, Delete, Patch, Merge }

    /// <summary>
    /// Delegate for the BeforeRedirection event.
    /// </summary>
    public delegate bool OnBeforeRedirectionDelegate(HTTPRequest originalRequest, HTTPResponse response, Uri redirectUri);

    /// <summary>
    /// Implemented events must be thread safe!
    /// </summary>
    public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, long downloaded, long downloadLength);

    /// <summary>
    /// Implemented events must be thread safe!
    /// </summary>
    public delegate void OnUploadProgressDelegate(HTTPRequest originalRequest, long uploaded, long uploadLength);

    /// <summary>
    /// None is zero, so a fresh value means there is no retry cause.
    /// </summary>
    internal enum RetryCauses
    {
        None,
        Reconnect,
        Authenticate,
        ProxyAuthenticate
    }

    /// <summary>
    /// Unknown is zero, so an unset value reads as Unknown.
    /// </summary>
    public enum SupportedProtocols
    {
        Unknown,
        HTTP,
        WebSocket,
        ServerSentEvents
    }

    /// <summary>
    /// Called once for each header name with a list of values, since a header may occur more than
    /// once.
    /// </summary>
    public delegate void OnHeaderEnumerationDelegate(string header, List<string> values);

    /// <summary>
    /// Receives the request itself, so it can be changed before its headers are written.
    /// </summary>
    public delegate void OnBeforeHeaderSendDelegate(HTTPRequest req);
}
