/*
 * Payload for the Disconnected event of IBackendConnection. It carries the remote endpoint and a
 * CloseResult, both fixed in the constructor.
 */
using System;
using System.Net;

namespace Belretor.RENTEVAN.API.Common.ConnectionEvents
{
    public class ConnectionDisconnectedEventArgs : EventArgs
    {
        public IPEndPoint RemoteEndPoint { get; }
        public CloseResult CloseResult { get; }

        public ConnectionDisconnectedEventArgs(IPEndPoint remoteEndPoint, CloseResult closeResult)
        {
            RemoteEndPoint = remoteEndPoint;
            CloseResult = closeResult;
        }
    }
}
