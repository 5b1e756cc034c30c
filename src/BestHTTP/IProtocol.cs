/*
 * Contract for a protocol object that processes pending events and reports whether it is closed.
 */
namespace BestHTTP
{
    public interface IProtocol
    {
        bool IsClosed { get; }

        void HandleEvents();
    }
}
