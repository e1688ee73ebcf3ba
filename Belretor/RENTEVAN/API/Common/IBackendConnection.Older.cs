using System;
using System.Threading.Tasks;

using Belretor.RENTEVAN.API.Common.Subscriptions;

namespace Belretor.RENTEVAN.API.Common {
    /// <summary>
    /// Public API to the mesh domain backend connection. Main focus of all client operations.
    /// 
    /// This is the main API object.
    /// 
    /// Instances of this object are created with the <see cref="ConnectionFactory.CreateConnection(ConnectionSettings)"/>, 
    /// and will connect to the target domain controller. The lifetime of 
    /// an instance is controlled by calling <see cref="ConnectAsync"/>, 
    /// and <see cref="CloseAsync"/> methods.
    /// 
    /// An instance of <see cref="IBackendConnection"/> is not necessarily in a connected
    /// state, it may even be in a connecting state. User can check connection state by 
    /// using <see cref="IsConnected"/> property. In order to be notified when the connection goes down, 
    /// use <see cref="Disconnected"/> event.
    /// </summary>
    public interface IBackendConnection : IDisposable {
        /// <summary>
        /// Logical connection server name.
        /// </summary>
        string ServerName { get; }
        /// <summary>
        /// Available connection interfaces.
        /// </summary>
        ConnectionInterface[] AvailableInterfaces { get; }
        /// <summary>
        /// Connection currently used to connect to the server.
        /// </summary>
        ConnectionInterface? CurrentInterface { get; }

        /// <summary>
        /// Gets random connection ID.
        /// </summary>
        Guid ConnectionId { get; }
        /// <summary>
        /// Indicates whether the connection is currently connected and authenticated with the server.
        /// </summary>
        bool IsConnected { get; }
        /// <summary>
        /// Indicates whether heartbeat logging is enabled. Cannot be changed.
        /// </summary>
        bool HeartbeatLoggingEnabled { get; }
        /// <summary>
        /// Indicates whether the connection is closed, either gracefully or due to timeout and/or unexpected error.
        /// </summary>
        bool IsClosed { get; }
        /// <summary>
        /// Indicates how many times the client has attempted to reconnect to the server. Incremented with each attempt. 
        /// Can either be successful or not.
        /// </summary>
        int ReconnectAttempts { get; }
        /// <summary>
        /// Gets current total number of successful request attempts being processed.
        /// </summary>
        int TotalRequestAttempts { get; }
        /// <summary>
        /// Gets maximum number of pending requests.
        /// </summary>
        int MaxPendingRequests { get; }
        /// <summary>
        /// Gets maximum number of subscriptions user can create.
        /// </summary>
        int MaxSubscriptions { get; }
        /// <summary>
        /// Gets maximum number of message handlers user can create.
        /// </summary>
        int MaxMessageHandlers { get; }

        /// <summary>
        /// Attempts to establish connection to the server using supported connection interfaces.
        /// 
        /// If user does not explicitly call this method, it will be called when sending the first request 
        /// to the server.
        /// 
        /// The API library will use connection settings provided to <see cref="ConnectionFactory.CreateConnection(ConnectionSettings)"/> 
        /// method, to determine maximum number of connect attempts, time to wait for connect to server, and so on. 
        /// See <see cref="ConnectionSettings"/> and <see cref="ConnectionSettingsBuilder"/> for more details.
        /// </summary>
        /// <returns></returns>
        Task<ConnectResult> ConnectAsync();
        /// <summary>
        /// Gracefully closes connection to the server.
        /// </summary>
        /// <returns></returns>
        Task<ConnectionClosedEvent> CloseAsync();

        /// <summary>
        /// Sets reconnect handler to the client.
        /// </summary>
        /// <param name="reconnectHandler"><see cref="IReconnectHandler"/> instance.</param>
        void SetReconnectHandler(IReconnectHandler reconnectHandler);

        /// <summary>
        /// Sets the subscription queue capacity to existing subscriptions. This will also be used for all new subscriptions.
        /// </summary>
        /// <param name="capacity">New subscription queue capacity.</param>
        void SetSubscriptionEventQueueCapacityTo(int capacity);
        /// <summary>
        /// Sets the message handler queue capacity to existing message handlers. This will also be used for all new message handlers.
        /// </summary>
        /// <param name="capacity">New message handler queue capacity.</param>
        void SetMessageHandlerQueueCapacityTo(int capacity);

        /// <summary>
        /// Subscribes to event. Use this method if you want to handle events with your custom handler.
        /// </summary>
        /// <typeparam name="TEvent">Event type to subscribe to. This generic argument is used by the API to create correct 
        /// event subscription for the event type.</typeparam>
        /// <param name="handler">Handler used to handle received events.</param>
        /// <returns>Instance of <see cref="EventSubscription{TEvent}"/> object</returns>
        Task<EventSubscription<TEvent>> SubscribeTo<TEvent>(ISubscriptionEventHandler<TEvent> handler) where TEvent : Messaging.IEvent;
    }
}
