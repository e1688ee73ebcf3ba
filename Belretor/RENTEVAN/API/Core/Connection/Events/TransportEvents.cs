/*
 * Events reporting what happened on the transport: it closed, failed, opened or delivered a
 * protocol package.
 */
using System;
using System.Net.Sockets;
using Belretor.RENTEVAN.API.Common.Exceptions;
using Belretor.RENTEVAN.API.Core.Messaging.EventBus;
using Belretor.RENTEVAN.Protocol.Core.Protocol;

namespace Belretor.RENTEVAN.API.Core.Connection.Events
{
    internal class TransportClosed : IEvent
    {
        public SocketError SocketError { get; }
        
        /// <summary>
        /// The exception behind the close, if any; SocketError gives the socket-level code
        /// alongside it.
        /// </summary>
        public Exception Exception { get; }

        public TransportClosed(SocketError socketError, Exception exception)
        {
            SocketError = socketError;
            Exception = exception;
        }
    }

    internal class TransportError : IEvent
    {
        public APIException Exception { get; }

        public TransportError(APIException exception)
        {
            Exception = exception;
        }
    }

    /// <summary>
    /// ConnectHandler starts the handshake on this event when the connection status is Connecting
    /// or Reconnecting.
    /// </summary>
    internal class TransportOpened : IEvent
    {
    }

    /// <summary>
    /// Wraps one received MessagePackage with its message id, correlation id and data.
    /// </summary>
    internal class TransportPackageReceived : IEvent
    {
        public MessagePackage Package { get; }

        public TransportPackageReceived(MessagePackage package)
        {
            Package = package;
        }
    }
}
