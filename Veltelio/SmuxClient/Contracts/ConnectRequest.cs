/*
 * Holds everything needed to open a connection: host, port, token, secret, auth mode and project
 * id, plus async callbacks for connect and disconnect events.
 */
using System;
using System.Threading.Tasks;

namespace Veltelio.SmuxClient.Contracts
{
    public class ConnectRequest
    {
        /// <summary>
        /// Gets both the disconnect category and its reason, so one handler can react to each
        /// combination.
        /// </summary>
        public Func<DisconnectType, DisconnectReason, Task> OnDisconnected { get; set; }
        public Func<Task> OnConnected { get; set; }
        public string Host { get; set; }
        public int Port { get; set; }
        public string Token { get; set; }
        public string Secret { get; set; }
        public AuthType Type { get; set; }
        public Guid ProjectId { get; set; }
    }
}
