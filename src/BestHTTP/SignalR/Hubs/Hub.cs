using BestHTTP.SignalR.Messages;

namespace BestHTTP.SignalR.Hubs
{
    /// <summary>
    /// Callback for a method call from the server. It is given the hub and the parsed call message.
    /// </summary>
    public delegate void OnMethodCallCallbackDelegate(Hub hub, MethodCallMessage methodCall);

    /// <summary>
    /// Connection has a setter, so the owning connection is assigned to the hub from outside.
    /// </summary>
    public interface IHub
    {
        Connection Connection { get; set; }

        /// <summary>
        /// Call a method on the server.
        /// </summary>
        bool Call(ClientMessage msg);

        /// <summary>
        /// Check the hubs client message already sent to the server.
        /// </summary>
        bool HasSentMessageId(ulong id);

        /// <summary>
        /// Early notification about the close from the main connection object.
        /// </summary>
        void Close();

        /// <summary>
        /// Called on every method call from the server.
        /// </summary>
        void OnMethod(MethodCallMessage msg);

        /// <summary>
        /// Called from the Message Dispatcher with all unparsed messages.
        /// </summary>
        void OnMessage(IServerMessage msg);
    }
}
