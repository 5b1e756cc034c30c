using System;

namespace BestHTTP.Extensions
{
    /// <summary>
    /// It intended to use only internally by plugin.
    /// </summary>
    public interface IHeartbeat
    {
        /// <summary>
        /// Called by the Heartbeat class.
        /// </summary>
        void OnHeartbeatUpdate(TimeSpan dif);
    }
}
