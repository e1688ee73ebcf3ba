/*
 * Adds TCP values for connections, accepts, pools and socket close to the shared transport
 * settings. Each has a default that callers may override.
 */
using Belretor.RENTEVAN.Transport.Common;

namespace Belretor.RENTEVAN.Transport.Tcp
{
    public class TcpSettings: TransportSettings
    {
        public int MaxConnections { get; set; } = 128;
        public int ConcurrentAccepts { get; set; } = 5;

        public int AcceptPoolSize { get; set; } = 5;
        public int AcceptBacklog { get; set; } = 20;
        public int ConnectPoolSize { get; set; } = 16;
        public int SendReceivePoolSize { get; set; } = 512;
        public int SendReceivePoolMaxSize { get; set; } = 1024;
        public int SocketCloseTimeout { get; set; } = 1;
    }
}
