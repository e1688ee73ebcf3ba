using System;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

using Belretor.RENTEVAN.Common.Logging;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Common {
    /// <summary>
    /// Controls behavior of <see cref="IBackendConnection"/> instances.
    /// Instances of <see cref="ConnectionSettings"/> can be created using <see cref="ConnectionSettingsBuilder"/>.
    /// See <see cref="CreateBuilder"/>.
    /// </summary>
    public sealed class ConnectionSettings {
        /// <summary>
        /// Built lazily on first access, so every caller of Default shares one instance, and
        /// builder validation runs only then.
        /// </summary>
        private static readonly Lazy<ConnectionSettings> DEFAULT_SETTINGS = new Lazy<ConnectionSettings>(() => CreateBuilder().Build());
        /// <summary>
        /// Gets default <see cref="ConnectionSettings"/> suitable for most use cases.
        /// </summary>
        public static ConnectionSettings Default { get { return DEFAULT_SETTINGS.Value; } }

        /// <summary>
        /// Creates new instance of <see cref="ConnectionSettingsBuilder"/> used
        /// to configure <see cref="ConnectionSettings"/>.
        /// </summary>
        /// <returns>New instance of <see cref="ConnectionSettingsBuilder"/>.</returns>
        public static ConnectionSettingsBuilder CreateBuilder() {
            return new ConnectionSettingsBuilder();
        }

        /// <summary>
        /// Gets instance of <see cref="ILogger"/> user for logger at the connection instance.
        /// </summary>
        public ILogger Log { get; }
        /// <summary>
        /// Gets whether to log heartbeat messages.
        /// </summary>
        public bool HeartbeatLogging { get; }
        /// <summary>
        /// Gets connection pending requests capacity.
        /// </summary>
        public int MaxPendingRequests { get; }
        /// <summary>
        /// Gets maximum number of request to be handled at the same time.
        /// </summary>
        public int MaxConcurrentRequests { get; }
        /// <summary>
        /// Gets connection subscription capacity. This object is used to control
        /// maximum number of simultaneous subscriptions user can create.
        /// </summary>
        public int MaxSubscriptions { get; }
        /// <summary>
        /// Gets connection message handlers capacity. This object is used to control
        /// maximum number of simultaneous handlers user can create.
        /// </summary>
        public int MaxMessageHandlers { get; }
        /// <summary>
        /// Gets maximum size of event queues per active subscriptions.
        /// </summary>
        public int MaxSubscriptionQueueCapacity { get; }
        /// <summary>
        /// Gets maximum size of event queues per active message handlers.
        /// </summary>
        public int MaxMessageHandlerQueueCapacity { get; }
        /// <summary>
        /// Gets number of connection connect retry attempts.
        /// </summary>
        public int MaxRequestRetries { get; }
        /// <summary>
        /// Gets number of connection open (TCP) connection attempts while connecting.
        /// </summary>
        public int MaxConnectAttempts { get; }
        /// <summary>
        /// Gets connection timeout - timeout for connect handshake with the server.
        /// </summary>
        public TimeSpan ConnectTimeout { get; }
        /// <summary>
        /// Gets time to wait before making another attempt to connect.
        /// </summary>
        public TimeSpan ConnectAttemptDelay { get; }
        /// <summary>
        /// Gets number of reconnect retry attempts. This does not include 
        /// number of connect attempts.
        /// </summary>
        public int MaxReconnectAttempts { get; }
        /// <summary>
        /// Gets delay before attempting to reconnect (if reconnect is enabled).
        /// This delay is used for subsequent reconnect attempts.
        /// </summary>
        public TimeSpan ReconnectAttemptDelay { get; }
        /// <summary>
        /// Gets default request timeout - time for request to be considered timed out
        /// if no response is received.
        /// </summary>
        public TimeSpan RequestTimeout { get; }
        /// <summary>
        /// Gets default request timeout check interval - how often to check for 
        /// requests timeouts.
        /// </summary>
        public TimeSpan RequestTimeoutCheckPeriod { get; }
        /// <summary>
        /// Gets whether to use TLS connection.
        /// </summary>
        public bool UseTlsConnection { get; }
        /// <summary>
        /// Gets host name/IP address of the server for establishing TLS connection.
        /// </summary>
        public string ServerHostName { get; }
        /// <summary>
        /// Gets certificate used when establishing the TLS connection.
        /// </summary>
        public X509Certificate2 ClientCertificate { get; }
        /// <summary>
        /// Gets delegate to be used when validating server certificate.
        /// </summary>
        public RemoteCertificateValidationCallback RentevanCertificateValidationCallback { get; }
        /// <summary>
        /// Gets whether to close the connection when the server does not send 
        /// any messages for a specified period (defined by <see cref="HeartbeatTimeout"/>).
        /// </summary>        
        public bool FailOnNoServerResponse { get; }
        /// <summary>
        /// Gets delay between each heartbeat attempt. This value must be lower than <see cref="HeartbeatTimeout"/>
        /// and is used only when <see cref="FailOnNoServerResponse"/> is true.
        /// </summary>
        public TimeSpan HeartbeatInterval { get; }
        /// <summary>
        /// Gets maximum delay between any responses from the server. 
        /// This value must be greater than <see cref="HeartbeatInterval"/> and
        /// is used only when <see cref="FailOnNoServerResponse"/> is true.
        /// </summary>
        public TimeSpan HeartbeatTimeout { get; }
        /// <summary>
        /// Gets internal message queue size. 
        /// Must be at least 1024 and be a power of 2.
        /// </summary>
        public int InternalQueueSize { get; }

        // this constructor is used by ConnectionSettingsBuilder
        internal ConnectionSettings(
            ILogger log,
            bool heartbeatLogging,
            int maxPendingRequests, int maxConcurrentRequests, int maxSubscriptions, int maxMessageHandlers,
            int maxSubscriptionQueueCapacity, int maxMessageHandlerQueueCapacity,
            int maxRequestRetries, int maxConnectAttempts,
            TimeSpan connectTimeout, TimeSpan connectAttemptDelay,
            int maxReconnectAttempts, TimeSpan reconnectAttemptDelay,
            TimeSpan requestTimeout, TimeSpan requestTimeoutCheckPeriod,
            bool useTlsConnection, string serverHostName,
            bool sendClientCertificate, X509Certificate2 clientCertificate,
            RemoteCertificateValidationCallback rentevanCertificateValidationCallback,
            bool failOnNoServerResponse, TimeSpan heartbeatInterval, TimeSpan heartbeatTimeout,
            int internalQueueSize) {
            // These checks repeat the builder's setter checks because the constructor is the last
            // gate before values are frozen; the builder's own starting values also pass through
            // here.
            Ensure.NotNull(log, nameof(log));
            Ensure.Positive(maxPendingRequests, nameof(maxPendingRequests));
            Ensure.Positive(maxConcurrentRequests, nameof(maxConcurrentRequests));
            Ensure.Positive(maxSubscriptions, nameof(maxSubscriptions));
            Ensure.Positive(maxMessageHandlers, nameof(maxMessageHandlers));
            Ensure.Positive(maxSubscriptionQueueCapacity, nameof(maxSubscriptionQueueCapacity));
            Ensure.Positive(maxMessageHandlerQueueCapacity, nameof(maxMessageHandlerQueueCapacity));
            // Queue size must be at least 1024 and a power of two, so 1024, 2048 and 4096 pass
            // while 1000 or 3072 throw.
            Ensure.GreaterThanOrEqual(internalQueueSize, 1024, nameof(internalQueueSize));
            Ensure.PowerOfTwo(internalQueueSize, nameof(internalQueueSize));
            // A client certificate is demanded only when TLS is on and sending one was requested;
            // with TLS off the certificate is ignored.
            if (useTlsConnection && sendClientCertificate) {
                if (clientCertificate == null) {
                    throw new ArgumentNullException(nameof(clientCertificate));
                }
            }
            // TLS without a server certificate validation callback is rejected outright, so a TLS
            // connection always has a callback.
            if (useTlsConnection) {
                if (rentevanCertificateValidationCallback == null) {
                    throw new ArgumentException(nameof(rentevanCertificateValidationCallback));
                }
            }
            // The value -1 means unlimited; 0 and above are finite counts and anything below -1
            // throws.
            if (maxRequestRetries < -1) {
                throw new ArgumentOutOfRangeException(nameof(maxRequestRetries), $"{nameof(maxRequestRetries)} value is out of range: {maxRequestRetries}. Allowed range: [-1, infinity].");
            }
            // Same range as request retries: -1 means reconnect without limit.
            if (maxReconnectAttempts < -1) {
                throw new ArgumentOutOfRangeException(nameof(maxReconnectAttempts), $"{nameof(maxReconnectAttempts)} value is out of range: {maxReconnectAttempts}. Allowed range: [-1, infinity].");
            }
            // Same range: -1 means unlimited connect attempts.
            if (maxConnectAttempts < -1) {
                throw new ArgumentOutOfRangeException(nameof(maxConnectAttempts), $"{nameof(maxConnectAttempts)} value is out of range: {maxConnectAttempts}. Allowed range: [-1, infinity].");
            }

            this.Log = log;
            this.HeartbeatLogging = heartbeatLogging;
            this.MaxPendingRequests = maxPendingRequests;
            this.MaxConcurrentRequests = maxConcurrentRequests;
            this.MaxSubscriptions = maxSubscriptions;
            this.MaxMessageHandlers = maxMessageHandlers;
            this.MaxSubscriptionQueueCapacity = maxSubscriptionQueueCapacity;
            this.MaxMessageHandlerQueueCapacity = maxMessageHandlerQueueCapacity;

            this.MaxRequestRetries = maxRequestRetries;
            this.MaxConnectAttempts = maxConnectAttempts;
            this.ConnectTimeout = connectTimeout;
            this.ConnectAttemptDelay = connectAttemptDelay;
            this.MaxReconnectAttempts = maxReconnectAttempts;
            this.ReconnectAttemptDelay = reconnectAttemptDelay;
            this.RequestTimeout = requestTimeout;
            this.RequestTimeoutCheckPeriod = requestTimeoutCheckPeriod;
            this.UseTlsConnection = useTlsConnection;
            // Host name is stored without checks, so it may be null even when TLS is on.
            this.ServerHostName = serverHostName;
            this.ClientCertificate = clientCertificate;
            this.RentevanCertificateValidationCallback = rentevanCertificateValidationCallback;
            this.FailOnNoServerResponse = failOnNoServerResponse;
            this.HeartbeatInterval = heartbeatInterval;
            this.HeartbeatTimeout = heartbeatTimeout;
            this.InternalQueueSize = internalQueueSize;
        }
    }
}
