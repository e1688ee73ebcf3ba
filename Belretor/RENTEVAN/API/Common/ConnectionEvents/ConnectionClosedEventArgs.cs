/*
 * Payload for the Closed event of IBackendConnection. It pairs the remote endpoint with a
 * CloseResult, and both are set once in the constructor.
 */
using System;
using System.Net;


namespace Belretor.RENTEVAN.API.Common.ConnectionEvents
{
    public class ConnectionClosedEventArgs : EventArgs
    {
        public IPEndPoint RemoteEndPoint { get; }
        public CloseResult CloseResult { get; }

        public ConnectionClosedEventArgs(IPEndPoint remoteEndPoint, CloseResult closeResult)
        {
            RemoteEndPoint = remoteEndPoint;
            CloseResult = closeResult;
        }
    }
}
