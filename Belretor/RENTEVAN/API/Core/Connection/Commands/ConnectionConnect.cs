using Belretor.RENTEVAN.API.Core.Messaging.CommandBus;

namespace Belretor.RENTEVAN.API.Core.Connection.Commands
{
    /// <summary>
    /// Sent by ConnectHandler before each connect attempt opens the transport.
    /// </summary>
    internal class ConnectionConnect : ICommand
    {
    }

    /// <summary>
    /// Sent by ReconnectHandler before each reconnect attempt opens the transport.
    /// </summary>
    internal class ConnectionReconnect : ICommand
    {
    }
}
