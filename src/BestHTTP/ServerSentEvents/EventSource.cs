/*
 * Callback signatures and lifecycle states for a server-sent events client; every callback
 * receives the EventSource that raised it.
 */
namespace BestHTTP.ServerSentEvents
{
    public delegate void OnEventDelegate(EventSource eventSource, Message message);

    public delegate void OnStateChangedDelegate(EventSource eventSource, States oldState, States newState);

    public delegate void OnErrorDelegate(EventSource eventSource, string error);

    public delegate void OnGeneralEventDelegate(EventSource eventSource);

    public delegate void OnMessageDelegate(EventSource eventSource, Message message);

    public delegate bool OnRetryDelegate(EventSource eventSource);

    /// <summary>
    /// Lifecycle states passed as old and new values to OnStateChangedDelegate.
    /// </summary>
    public enum States
    {
        Initial,
        Connecting,
        Open,
        Retrying,
        Closing,
        Closed
    }
}
