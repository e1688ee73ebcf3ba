/*
 * Carries the connection settings, credentials and the connected, disconnected and
 * incoming-message callbacks that a transport client receives in one Connect call.
 */
using System;
using System.Threading.Tasks;
using Veltelio.SmuxClient.Contracts;

namespace Veltelio.SmuxClient.Implementation
{
    // this class copy the properties of ConnectRequest because it is used internally only.
    public partial class ConnectTransportRequest
    {
        public Func<DisconnectType, DisconnectReason, Task> OnDisconnected { get; set; }
        public Func<Task> OnConnected { get; set; }
        /// <summary>
        /// The message client fills this with its own regex dispatcher instead of a handler from
        /// the caller.
        /// </summary>
        public Func<SmuxMessage, Task> OnMessage { get; set; }
        public string Host { get; set; }
        public int Port { get; set; }
        public string Token { get; set; }
        public string Secret { get; set; }
        public AuthType Type { get; set; }
        public Guid ProjectId { get; set; }
    }
}
