using System;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

using Belretor.RENTEVAN.Common.Logging;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Common {
    /// <summary>
    /// Builder class used to create instances of <see cref="ConnectionSettings"/>.
    /// </summary>
    public class ConnectionSettingsBuilder {
        /// <summary>
        /// Booleans start false, so TLS, heartbeat logging and failing on silence are all off until
        /// a setter turns them on.
        /// </summary>
        private bool _heartbeatLogging;
        private bool _useTlsConnection;
        private string _serverHostName;
        private bool _tlsSendClientSertificate;
        private X509Certificate2 _tlsClientCertificate;
        private RemoteCertificateValidationCallback _rentevanCertificateValidationCallback;
        private bool _failOnNoServerResponse;
        /// <summary>
        /// A no-op logger by default means Log is never null unless replaced, and UseLogger rejects
        /// null.
        /// </summary>
        private ILogger _logger = new NoopLogger();
        private int _maxPendingRequests = DefaultSettingValues.DEFAULT_MAX_PENDING_REQUESTS;
        private int _maxConcurrentRequests = DefaultSettingValues.DEFAULT_MAX_CONCURRENT_REQUESTS;
        private int _maxSubscriptions = DefaultSettingValues.DEFAULT_MAX_SUBSCRIPTIONS;
        private int _maxMessageHandlers = DefaultSettingValues.DEFAULT_MAX_MESSAGE_HANDLERS;
        private int _maxSubscriptionEventQueueCapacity = DefaultSettingValues.DEFAULT_SUBSCRIPTION_QUEUE_CAPACITY;
        private int _maxMessageHandlerQueueCapacity = DefaultSettingValues.DEFAULT_MESSAGE_HANDLER_QUEUE_CAPACITY;
        private int _maxRequestRetries = DefaultSettingValues.DEFAULT_MAX_REQUEST_RETRIES;
        private int _maxConnectAttempts = DefaultSettingValues.DEFAULT_MAX_CONNECT_ATTEMPTS;
        private int _maxReconnectAttempts = DefaultSettingValues.DEFAULT_MAX_RECONNECT_ATTEMPTS;
        private TimeSpan _connectTimeout = DefaultSettingValues.DefaultConnectTimeout;
        private TimeSpan _connectAttemptDelay = DefaultSettingValues.DefaultConnectAttemptDelay;
        private TimeSpan _reconnectAttemptDelay = DefaultSettingValues.DefaultReconnectAttemptDelay;
        private TimeSpan _requestTimeout = DefaultSettingValues.DefaultRequestTimeout;
        private TimeSpan _requestTimeoutCheckInterval = DefaultSettingValues.DefaultRequestTimeoutCheckInterval;
        private TimeSpan _heartbeatInterval = DefaultSettingValues.DefaultHeartbeatInterval;
        private TimeSpan _heartbeatTimeout = DefaultSettingValues.DefaultHeartbeatTimeout;
        private int _internalQueueCapacity = DefaultSettingValues.DEFAULT_INTERNAL_QUEUE_CAPACITY;

        /// <summary>
        /// Internal constructor forces callers through ConnectionSettings.CreateBuilder.
        /// </summary>
        internal ConnectionSettingsBuilder() { }

        /// <summary>
        /// Configures logger used by the <see cref="IBackendConnection"/>.
        /// </summary>
        /// <param name="logger">Logger to be used by connection instance.</param>
        /// <returns>Instance of current builder object.</returns>
        public ConnectionSettingsBuilder UseLogger(ILogger logger) {
            Ensure.NotNull(logger, nameof(logger));

            this._logger = logger;

            return this;
        }

        /// <summary>
        /// Sets logging of heartbeat messages to true.
        /// </summary>
        /// <returns>Instance of current builder object.</returns>
        public ConnectionSettingsBuilder EnableHeartbeatLogging() {
            this._heartbeatLogging = true;

            return this;
        }

        /// <summary>
        /// Sets the connection pending requests limit which controls 
        /// maximum number of concurrent requests awaiting response from the server.
        /// </summary>
        /// <param name="limit">Connection pending requests limit.</param>
        /// <returns>Instance of current builder object.</returns>
        public ConnectionSettingsBuilder LimitPendingRequestsTo(int limit) {
            Ensure.Positive(limit, nameof(limit));

            this._maxPendingRequests = limit;

            return this;
        }

        /// <summary>
        /// Sets maximum number of simultaneous request handling sessions.
        /// (if requests are timing out or taking too long, this value can be increased 
        /// to handle more at the same time).
        /// 
        /// This value shouldn't be higher than <see cref="LimitPendingRequestsTo(int)"/>.
        /// </summary>
        /// <param name="limit">Maximum number of concurrent request handling sessions.</param>
        /// <returns>Instance of current builder object.</returns>
        public ConnectionSettingsBuilder LimitConcurrentRequestsTo(int limit) {
            Ensure.Positive(limit, nameof(limit));

            this._maxConcurrentRequests = limit;

            return this;
        }

        /// <summary>
        /// Sets the connection active subscriptions limit which controls 
        /// maximum number of subscriptions user can create.
        /// </summary>
        /// <param name="limit">Connection active subscriptions limit.</param>
        /// <returns>Instance of current builder object.</returns>
        public ConnectionSettingsBuilder LimitActiveSubscriptionsTo(int limit) {
            Ensure.Positive(limit, nameof(limit));

            this._maxSubscriptions = limit;

            return this;
        }

        /// <summary>
        /// Sets the connection active message handlers limit which controls 
        /// maximum number of message handlers user can create.
        /// </summary>
        /// <param name="limit">Connection active message handlers limit.</param>
        /// <returns>Instance of current builder object.</returns>
        public ConnectionSettingsBuilder LimitActiveMessageHandlersTo(int limit) {
            Ensure.Positive(limit, nameof(limit));

            this._maxMessageHandlers = limit;

            return this;
        }

        /// <summary>
        /// Sets default event queue capacity per active subscription.
        /// Each subscription has it's own event queue.
        /// Queue size is limited, so if the queue is full, the subscription will be 
        /// dropped. If any real-time event processing is required, increase queue size per that 
        /// subscription using <see cref="IBackendConnection.SetSubscriptionEventQueueCapacityTo(int)"/>.
        /// </summary>
        /// <param name="capacity">Event queue capacity per active subscription.</param>
        /// <returns>Instance of current builder object.</returns>
        public ConnectionSettingsBuilder SetSubscriptionEventQueueCapacity(int capacity) {
            // Stricter than the settings constructor, which only requires a positive capacity;
            // here it must be at least 1024 and a power of two, e.g. 2048.
            Ensure.GreaterThanOrEqual(capacity, 1024, nameof(capacity));
            Ensure.PowerOfTwo(capacity, nameof(capacity));

            this._maxSubscriptionEventQueueCapacity = capacity;

            return this;
        }

        /// <summary>
        /// Sets default event queue capacity per active message handler.
        /// Each message handler has it's own event queue.
        /// Queue size is limited, so if the queue is full, the handler will be 
        /// dropped. If any real-time event processing is required, increase queue size per that 
        /// handler using <see cref="IBackendConnection.SetMessageHandlerQueueCapacityTo(int)"/>.
        /// </summary>
        /// <param name="capacity">Event queue capacity per active message handler.</param>
        /// <returns>Instance of current builder object.</returns>
        public ConnectionSettingsBuilder SetMessageHandlerQueueCapacity(int capacity) {
            Ensure.GreaterThanOrEqual(capacity, 1024, nameof(capacity));
            Ensure.PowerOfTwo(capacity, nameof(capacity));

            this._maxMessageHandlerQueueCapacity = capacity;

            return this;
        }

        /// <summary>
        /// Request processor will attempt to send each request a finite number of times following a timeout.
        /// If response is not received by that time, request will be dropped and user will receive 
        /// <see cref="Exceptions.RequestTimeoutException"/>.
        /// 
        /// Setting the limit to 0 means no retry will be attempted, and the request will be dropped 
        /// as soon as it times out.
        /// </summary>
        /// <param name="limit">Max attempts to send each request.</param>
        /// <returns>Instance of current builder object.</returns>
        public ConnectionSettingsBuilder LimitRetriesForRequestTo(int limit) {
            // Setters accept only 0 or more; -1 can be reached only through KeepRetrying, so
            // negative input never means unlimited by accident.
            Ensure.NonNegative(limit, nameof(limit));

            this._maxRequestRetries = limit;

            return this;
        }

        /// <summary>
        /// Same as <see cref="LimitRetriesForRequestTo(int)"/> except the requests will never expire.
        /// </summary>
        /// <returns>Instance of current builder object.</returns>
        public ConnectionSettingsBuilder KeepRetrying() {
            // -1 is the unlimited marker that the settings constructor accepts.
            this._maxRequestRetries = -1;

            return this;
        }

        /// <summary>
        /// Limits number of reconnection attempts after the connection drops.
        /// </summary>
        /// <param name="limit">Reconnection attempts limit.</param>
        /// <returns>Instance of current builder object.</returns>
        public ConnectionSettingsBuilder LimitReconnectAttemptsTo(int limit) {
            // As with retries, unlimited reconnects are only reachable through KeepReconnecting.
            Ensure.NonNegative(limit, nameof(limit));

            this._maxReconnectAttempts = limit;

            return this;
        }

        /// <summary>
        /// Same as <see cref="LimitReconnectAttemptsTo(int)"/> except the connection will 
        /// try to reconnect indefinitely.
        /// </summary>
        /// <returns>Instance of current builder object.</returns>
        public ConnectionSettingsBuilder KeepReconnecting() {
            // -1 is the unlimited marker accepted by the settings constructor.
            this._maxReconnectAttempts = -1;

            return this;
        }

        /// <summary>
        /// Sets delay between each reconnect attempt. The first reconnect attempt is always 
        /// attempted immediately. This delay applies to next attempts if the first (or subsequent) attempt fails.
        /// </summary>
        /// <param name="delay">Time to wait before attempting to reconnect again.</param>
        /// <returns>Instance of current builder object.</returns>
        public ConnectionSettingsBuilder SetReconnectAttemptDelayTo(TimeSpan delay) {
            // Delay is bounded to 100 ms through 10 s inclusive; the default of 100 ms sits on the
            // lower bound.
            Ensure.InclusiveBetween(delay, TimeSpan.FromMilliseconds(100), TimeSpan.FromSeconds(10), nameof(delay));

            this._reconnectAttemptDelay = delay;

            return this;
        }

        /// <summary>
        /// Limits number of attempts to connect after establishing TCP connection with the server, 
        /// but not receiving connect confirmation within <see cref="SetConnectTimeout(TimeSpan)"/>.
        /// </summary>
        /// <param name="limit">Connect attempts limit.</param>
        /// <returns>Instance of current builder object.</returns>
        public ConnectionSettingsBuilder LimitConnectAttemptsTo(int limit) {
            // Zero passes this check, unlike the positive-only limits above.
            Ensure.NonNegative(limit, nameof(limit));

            this._maxConnectAttempts = limit;

            return this;
        }

        /// <summary>
        /// Controls timeout which determines how long the connect process will wait for 
        /// connect confirmation from the server after establishing the TCP connection and sending 
        /// <see cref="MessageTypes.ConnectCommand"/>. The server is expected to send 
        /// back <see cref="MessageTypes.ConnectionEstablishedEvent"/>.
        /// </summary>
        /// <param name="timeout">Timeout to wait for connect confirmation from the server.</param>
        /// <returns>Instance of current builder object.</returns>
        public ConnectionSettingsBuilder SetConnectTimeout(TimeSpan timeout) {
            // A zero timeout is rejected explicitly before the one-second floor is checked.
            Ensure.NotDefault(timeout, nameof(timeout));
            Ensure.GreaterThanOrEqual(timeout, TimeSpan.FromSeconds(1), nameof(timeout));

            this._connectTimeout = timeout;

            return this;
        }

        /// <summary>
        /// Sets delay between establishing TCP connection with the server and sending <see cref="MessageTypes.ConnectCommand"/>.
        /// This timeout plays no role in reconnect (<see cref="SetReconnectAttemptDelayTo(TimeSpan)"/>).
        /// </summary>
        /// <param name="delay">Delay to wait between establishing TCP connection and sending connect command.</param>
        /// <returns>Instance of current builder object.</returns>
        public ConnectionSettingsBuilder SetConnectAttemptDelayTo(TimeSpan delay) {
            // Bounded to 1 through 10 s inclusive; the default of 1 s sits on the lower bound.
            Ensure.InclusiveBetween(delay, TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(10), nameof(delay));

            this._connectAttemptDelay = delay;

            return this;
        }

        /// <summary>
        /// Sets default request timeout.
        /// </summary>
        /// <param name="timeout">Default request timeout.</param>
        /// <returns>Instance of current builder object.</returns>
        public ConnectionSettingsBuilder SetRequestTimeoutTo(TimeSpan timeout) {
            Ensure.NotDefault(timeout, nameof(timeout));
            // Floor of 2 s; the default of 5 s passes.
            Ensure.GreaterThanOrEqual(timeout, TimeSpan.FromSeconds(2), nameof(timeout));

            this._requestTimeout = timeout;

            return this;
        }

        /// <summary>
        /// Sets timeout check interval - how often to check for timeouts.
        /// </summary>
        /// <param name="timeoutCheckPeriod">How often to check for timeouts.</param>
        /// <returns>Instance of current builder object.</returns>
        public ConnectionSettingsBuilder SetRequestTimeoutCheckIntervalTo(TimeSpan timeoutCheckPeriod) {
            // Only a lower bound of 1 s; no upper limit applies.
            Ensure.GreaterThanOrEqual(timeoutCheckPeriod, TimeSpan.FromSeconds(1), nameof(timeoutCheckPeriod));

            this._requestTimeoutCheckInterval = timeoutCheckPeriod;

            return this;
        }

        /// <summary>
        /// Configures connection to use TLS encrypted connection with the server.
        /// </summary>
        /// <param name="serverHostName">Hostname or IP address of the server.</param>
        /// <param name="rentevanCertificateValidationCallback">Delegate used for RENTEVAN certificate validation</param>
        /// <param name="clientCertificate">Optional certificate to be used for connection validation.</param>
        /// <returns>Instance of current builder object.</returns>
        public ConnectionSettingsBuilder UseTlsConnection(
            string serverHostName,
            RemoteCertificateValidationCallback rentevanCertificateValidationCallback,
            X509Certificate2 clientCertificate = null) {
            // Every call overwrites all TLS fields, so a later call with no certificate clears one
            // set earlier.
            this._useTlsConnection = true;
            this._serverHostName = serverHostName;
            // Whether a certificate is sent is derived from its presence, so the settings check
            // for a missing certificate cannot fail via this path.
            this._tlsSendClientSertificate = clientCertificate != null;
            this._tlsClientCertificate = clientCertificate;
            this._rentevanCertificateValidationCallback = rentevanCertificateValidationCallback;

            return this;
        }

        /// <summary>
        /// If enabled connection will be closed if the server is not sending 
        /// any messages for a specified period (defined by <see cref="HeartbeatTimeout"/>).
        /// If not enabled, connection will be closed if the server explicitly closes the connection 
        /// or if the underlying TCP connection is closed by either party. 
        /// With this option enabled the server is expected to periodically 
        /// send back responses to heartbeat requests, otherwise the client will close the connection.
        /// Heartbeat is not considered as failure if no responses are received right after a request, 
        /// so it is considered safe to use this option.
        /// </summary>
        /// <param name="fail">Whether heartbeat should be enabled.</param>
        /// <returns>Instance of current builder object.</returns>
        public ConnectionSettingsBuilder FailOnNoServerResponse(bool fail) {
            this._failOnNoServerResponse = fail;

            return this;
        }

        /// <summary>
        /// Controls how frequently the client will send heartbeat messages to the server if <see cref="FailOnNoServerResponse(bool)"/> is enabled.
        /// Server is expected to respond to heartbeat messages (this is implemented by the client library so you don't have to worry about it.)
        /// This value must be lower than <see cref="HeartbeatTimeout"/>.
        /// </summary>
        /// <param name="interval">Time to wait between sending 2 heartbeat messages.</param>
        /// <returns>Instance of current builder object.</returns>
        public ConnectionSettingsBuilder SetHeartbeatInterval(TimeSpan interval) {
            // Only an upper bound of 10 s is checked; interval less than timeout is not enforced
            // here or in the settings constructor.
            Ensure.LessThanOrEqual(interval, TimeSpan.FromSeconds(10), nameof(interval));
            this._heartbeatInterval = interval;

            return this;
        }

        /// <summary>
        /// Controls maximum delay between any responses from the server. If <see cref="FailOnNoServerResponse(bool)"/> is enabled 
        /// connection will be closed if no messages are received from the server within this period. 
        /// This value must be greater than <see cref="HeartbeatInterval"/>.
        /// </summary>
        /// <param name="timeout">Maximum delay between receiving any two responses from the server.</param>
        /// <returns>Instance of current builder object.</returns>
        public ConnectionSettingsBuilder SetHeartbeatTimeout(TimeSpan timeout) {
            // Upper bound of 15 s; defaults are 750 ms interval and 1500 ms timeout, keeping
            // interval below timeout.
            Ensure.LessThanOrEqual(timeout, TimeSpan.FromSeconds(15), nameof(timeout));
            this._heartbeatTimeout = timeout;

            return this;
        }

        /// <summary>
        /// Internal connection queue capacity. 
        /// Set to a higher value to accommodate for higher number of messages queued internally within connection.
        /// If queue is full either the connection will be closed (for important messages) or message will be dropped (for 
        /// less important messages e.g. heartbeat). To be safe, increase size of this queue when expecting to receive 
        /// large number of events and responses from the server, or sending large number of requests from the client.
        /// </summary>
        /// <param name="capacity"></param>
        /// <returns></returns>
        public ConnectionSettingsBuilder SetInternalQueueCapacity(int capacity) {
            // At least 1024 and a power of two, matching the settings constructor rule for
            // InternalQueueSize.
            Ensure.GreaterThanOrEqual(capacity, 1024, nameof(capacity));
            Ensure.PowerOfTwo(capacity, nameof(capacity));

            this._internalQueueCapacity = capacity;

            return this;
        }

        /// <summary>
        /// Builds up the <see cref="ConnectionSettings"/> instance ready to be used
        /// in <see cref="IBackendConnection"/>.
        /// </summary>
        /// <returns>Configured instance of <see cref="ConnectionSettings"/>.</returns>
        public ConnectionSettings Build() {
            // Each call builds a new settings object from current field values, so one builder can
            // produce several configurations.
            return new ConnectionSettings(
                this._logger,
                this._heartbeatLogging,
                this._maxPendingRequests,
                this._maxConcurrentRequests,
                this._maxSubscriptions,
                this._maxMessageHandlers,
                this._maxSubscriptionEventQueueCapacity,
                this._maxMessageHandlerQueueCapacity,
                this._maxRequestRetries,
                this._maxConnectAttempts,
                this._connectTimeout,
                this._connectAttemptDelay,
                this._maxReconnectAttempts,
                this._reconnectAttemptDelay,
                this._requestTimeout,
                this._requestTimeoutCheckInterval,
                this._useTlsConnection,
                this._serverHostName,
                this._tlsSendClientSertificate,
                this._tlsClientCertificate,
                this._rentevanCertificateValidationCallback,
                this._failOnNoServerResponse,
                this._heartbeatInterval,
                this._heartbeatTimeout,
                this._internalQueueCapacity
                );
        }
    }
}
