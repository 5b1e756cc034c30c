using BestHTTP.Logger;

namespace BestHTTP
{
    /// <summary>
    /// General delegate called when a new connection created.
    /// </summary>
    internal delegate void HTTPConnectionRecycledDelegate(ConnectionBase conn);
}
