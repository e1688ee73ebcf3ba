/*
 * Opens an outbound connection under an id the caller picks. It reports either the new connection
 * or the socket error and exception through the callbacks given.
 */
using System;
using System.Net;
using System.Net.Sockets;
using Belretor.RENTEVAN.Transport.Common;

namespace Belretor.RENTEVAN.Transport.Tcp
{
    public interface ITcpConnector
    {
        void ConnectTo(
            Guid connectionId,
            IPEndPoint endPoint,
            ConnectionSecurityType securityType,
            Action<ITransportConnection> onConnected,
            Action<SocketError, Exception> onConnectionFailed);
    }
}
