/*
 * Contract for one connection. Received messages go to the callback given to
 * RegisterReceiveCallback, and Send and Close act on the link. ConnectionClosed reports the socket
 * error and any exception, and the queue sizes expose pending work in each direction.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace Belretor.RENTEVAN.Transport.Common
{
    /// <summary>
    /// One open, framed connection: whole messages in, whole messages out.
    /// </summary>
    public interface ITransportConnection : IDisposable
    {
        Guid Id { get; }
        IPEndPoint RemoteEndPoint { get; }
        IPEndPoint LocalEndPoint { get; }

        event Action<ITransportConnection, SocketError, Exception> ConnectionClosed;

        void RegisterReceiveCallback(Action<ITransportConnection, ArraySegment<byte>> receiveCallback);
        void Send(ArraySegment<byte> message);
        void Close();

        int SendQueueSize { get; }
        int ReceiveQueueSize { get; }
    }
}
