using Belretor.RENTEVAN.API.Core.Messaging.EventBus;

namespace Belretor.RENTEVAN.API.Core.Connection.Events
{
    /// <summary>
    /// Raised when the server accepted the handshake, on connect and on every reconnect.
    /// </summary>
    internal class ConnectionEstablished : IEvent
    {
    }
}
