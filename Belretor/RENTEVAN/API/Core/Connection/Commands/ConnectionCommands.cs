/*
 * Command messages for the connection's command bus, asking it to close, to disconnect or to start
 * connecting. Each one is an immutable carrier whose getters are set only in its constructor, and
 * handlers registered on the bus read them.
 */
using System.Net.Sockets;
using System.Threading;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.Messaging.CommandBus;
using Belretor.RENTEVAN.Common.Threading;

namespace Belretor.RENTEVAN.API.Core.Connection.Commands
{
    internal class ConnectionClose : ICommand
    {
        /// <summary>
        /// Set only by the string constructor and null in the other two.
        /// </summary>
        public string Error { get; }
        public CloseReason Reason { get; }
        public SocketError SocketError { get; }
        /// <summary>
        /// Set only by the first constructor, so a close requested with an error text or a socket
        /// error carries no completion to signal.
        /// </summary>
        public TaskCompletion<CloseResult> Completion { get; }

        public ConnectionClose(CloseReason reason, TaskCompletion<CloseResult> completion)
        {
            Reason = reason;
            Completion = completion;
            SocketError = SocketError.Success;
        }

        public ConnectionClose(CloseReason reason, string error)
        {
            Reason = reason;
            Error = error;
            SocketError = SocketError.Success;
        }

        /// <summary>
        /// Used for socket-level failures; Error and Completion both stay null.
        /// </summary>
        public ConnectionClose(CloseReason reason, SocketError socketError)
        {
            Reason = reason;
            SocketError = socketError;
        }
    }

    /// <summary>
    /// Requests a disconnect rather than a final close; ReconnectHandler sends it with
    /// CloseReason.ConnectionError when the transport of an established connection drops.
    /// </summary>
    internal class ConnectionDisconnect : ICommand
    {
        public CloseReason Reason { get; }
        public string Error { get; }

        public ConnectionDisconnect(CloseReason reason, string error)
        {
            Reason = reason;
            Error = error;
        }
    }
    
    /// <summary>
    /// Used to enter a connection into the "Connecting" state
    /// </summary>
    internal class EstablishConnection : ICommand
    {
        /// <summary>
        /// ConnectHandler keeps this completion and completes, fails or cancels it as the connect
        /// attempt ends.
        /// </summary>
        public TaskCompletion<ConnectResult> Completion { get; }
        /// <summary>
        /// ConnectHandler checks it on each timer tick while connecting or handshaking.
        /// </summary>
        public CancellationToken CancellationToken { get; }

        public EstablishConnection(TaskCompletion<ConnectResult> completion, CancellationToken cancellationToken)
        {
            Completion = completion;
            CancellationToken = cancellationToken;
        }
    }
}
