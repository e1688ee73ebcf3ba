/*
 * Lifecycle states that IConnectionAdapter exposes through Status and sets through SetStatus.
 */
namespace Belretor.RENTEVAN.API.Core.Connection {

    public enum ConnectionStatus {

        Init,

        Connecting,

        Reconnecting,

        Connected,

        Disconnecting,

        Disconnected,

        Closing,

        Closed
    }
}
