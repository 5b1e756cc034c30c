using System;

using BestHTTP.Extensions;
using BestHTTP.SignalR.Authentication;

using BestHTTP.SignalR.Hubs;
using BestHTTP.SignalR.Messages;

namespace BestHTTP.SignalR
{
    /// <summary>
    /// General delegate that will be called when the connection is became to close.
    /// </summary>
    public delegate void OnClosedDelegate(Connection connection);

    /// <summary>
    /// General delegate that will be called when the connection is established.
    /// </summary>
    public delegate void OnConnectedDelegate(Connection connection);

    /// <summary>
    /// General delegate that will be called on error.
    /// </summary>
    public delegate void OnErrorDelegate(Connection connection, string error);

    /// <summary>
    /// A one-argument delegate that will be called for messages that are not hub-messages.
    /// </summary>
    public delegate void OnNonHubMessageDelegate(Connection connection, System.Object data);

    /// <summary>
    /// Called when a request is beeing prepared to send. You can use it to set custom headers.
    /// </summary>
    public delegate void OnPrepareRequestDelegate(Connection connection, BestHTTP.HTTPRequest req, RequestTypes type);

    /// <summary>
    /// Called when the state of the connection changed.
    /// </summary>
    public delegate void OnStateChanged(Connection connection, ConnectionStates oldState, ConnectionStates newState);

    /// <summary>
    /// Passed to OnPrepareRequestDelegate, so one handler can tell which kind of request it is
    /// preparing.
    /// </summary>
    public enum RequestTypes
    {
        Negotiate,
        Connect,
        Start,
        Poll,
        Send,
        Reconnect,
        Abort,
        Ping
    }

    /// <summary>
    /// OnStateChanged handlers receive two of these values, the old one first and then the new one.
    /// </summary>
    public enum ConnectionStates
    {
        Initial,
        Authenticating,
        Negotiating,
        Connecting,
        Connected,
        Reconnecting,
        Closed
    }

    /// <summary>
    /// WebSocket is zero, so an unset transport field reads as WebSocket.
    /// </summary>
    public enum TransportTypes
    {
        WebSocket,
        ServerSentEvents,
        LongPoll
    }

    /// <summary>
    /// Backed by a byte. Protocol_2_0 is zero and so is the default for an unset field.
    /// </summary>
    public enum ProtocolVersions : byte
    {
        Protocol_2_0,
        Protocol_2_1,
        Protocol_2_2
    }
}
