/*
 * Client-side connection to a backend server. Connect and Close return result objects, and
 * lifecycle changes are reported through the connection events. While connected, a caller can
 * subscribe to events, register message handlers, send one-way messages or send requests that
 * await a typed response. The interface extends IDisposable, so whoever creates the connection
 * must dispose it.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;


using Belretor.RENTEVAN.API.Common.Authentication;
using Belretor.RENTEVAN.API.Common.ConnectionEvents;
using Belretor.RENTEVAN.API.Common.MessageHandlers;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.API.Common.Subscriptions;


namespace Belretor.RENTEVAN.API.Common
{
    public interface IBackendConnection :IDisposable
    {
		#region Properties

		Guid Id { get; }
        IPEndPoint RemoteAddress { get; }

        #endregion

        #region Connection Preparation
        /// <summary>
        /// Directly connect to the server
        /// </summary>
        Task<ConnectResult> Connect(CancellationToken cancellationToken = default(CancellationToken));




		#endregion

		#region Methods
		/// <summary>
		/// Closes client connection to the API Server
		/// </summary>
		Task<CloseResult> Close();

        #endregion


        #region Connection Events

        event EventHandler<ConnectionEventArgs> Connecting;
        event EventHandler<ConnectionEventArgs> Connected;
        event EventHandler<ConnectionEventArgs> Reconnecting;
        event EventHandler<ConnectionEventArgs> Disconnecting;
        event EventHandler<ConnectionDisconnectedEventArgs> Disconnected;
        event EventHandler<ConnectionClosedEventArgs> Closed;
        event EventHandler<TransportClosedEventArgs> TransportClosed;

        #endregion


        #region General


        IAuthenticationToken AuthenticationToken { get; }

        ConnectionSettings Settings { get; }

        #endregion




        #region Events

        /// <summary>
        /// The handler receives each TEvent and is notified through OnSubscriptionDropped when the
        /// subscription ends; the returned EventSubscription identifies that subscription.
        /// </summary>
        Task<EventSubscription<TEvent>> SubscribeTo<TEvent>(ISubscriptionEventHandler<TEvent> eventHandler) where TEvent : IEvent;

        #endregion

        #region Messages

        /// <summary>
        /// onMessage runs for each incoming TMessage. onHandlerDropped is optional and receives a
        /// MessageHandlerDropReason together with an APIException.
        /// </summary>
        Task HandleMessage<TMessage>(Action<TMessage> onMessage, Action<MessageHandlerDropReason, API.Common.Exceptions.APIException> onHandlerDropped = null) where TMessage : IIncomingMessage;


        Task SendMessage<TMessage>(TMessage message) where TMessage : IOutgoingMessage;

        /// <summary>
        /// Callers must state both type arguments explicitly, because C# does not infer TResponse
        /// from the IOutgoingRequest&lt;TResponse&gt; constraint.
        /// </summary>
        Task<TResponse> SendRequest<TRequest, TResponse>(TRequest request) where TRequest : IOutgoingRequest<TResponse>;

        #endregion

        bool IsConnected { get; }
    }
}
