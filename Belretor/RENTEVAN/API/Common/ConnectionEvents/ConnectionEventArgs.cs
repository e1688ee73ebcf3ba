/*
 * Payload carrying only the remote endpoint, used by the Connecting, Connected, Reconnecting and
 * Disconnecting events of IBackendConnection.
 */
using System;
using System.Net;

using Belretor.RENTEVAN.API.Common;

namespace Belretor.RENTEVAN.API.Common.ConnectionEvents
{
    public class ConnectionEventArgs : EventArgs
    {
        public IPEndPoint RemoteEndPoint { get; }

        public ConnectionEventArgs(IPEndPoint remoteEndPoint)
        {
            RemoteEndPoint = remoteEndPoint;
        }
    }
}
