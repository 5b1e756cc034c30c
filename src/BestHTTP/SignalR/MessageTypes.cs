using System;

namespace BestHTTP.SignalR
{
    /// <summary>
    /// The SignalR protocol sends all messages as these object types.
    /// </summary>
    public enum MessageTypes
    {
        /// <summary>
        /// A messge received from the server to let the client now that the client-server connection alive and well.
        /// </summary>
        KeepAlive,

        /// <summary>
        /// A general message, sent back from the server or the broadcasted value of a server call.
        /// </summary>
        Data,

        /// <summary>
        /// Multiple <see cref="MessageTypes.Data"/> messages sent from the server in one http request.
        /// </summary>
        Multiple,

        /// <summary>
        /// Sent when a server method call has completed to let the client know that the call has returned a result.
        /// </summary>
        Result,

        /// <summary>
        /// The result of a method call was unsuccessful.
        /// </summary>
        Failure,

        /// <summary>
        /// A call to a server method initiated from the client.
        /// </summary>
        MethodCall,

        /// <summary>
        /// Last member, with value 6. Members added after it leave the existing numbers unchanged,
        /// while inserting one earlier shifts every later value.
        /// </summary>
        Progress
    }
}
