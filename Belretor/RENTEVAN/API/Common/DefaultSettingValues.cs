/*
 * Holds the starting values that ConnectionSettingsBuilder copies into its fields, so an untouched
 * builder and ConnectionSettings.Default carry these limits, capacities and timings.
 */
using System;

namespace Belretor.RENTEVAN.API.Common {
    public static class DefaultSettingValues {
        public const int DEFAULT_MAX_PENDING_REQUESTS = 5000;
        public const int DEFAULT_MAX_CONCURRENT_REQUESTS = 2000;
        public const int DEFAULT_MAX_SUBSCRIPTIONS = 200;
        public const int DEFAULT_MAX_MESSAGE_HANDLERS = 200;
        /// <summary>
        /// Both 2048 capacities also satisfy the builder setters' rule of at least 1024 and a power
        /// of two; 4096 below likewise meets the ConnectionSettings constructor check.
        /// </summary>
        public const int DEFAULT_SUBSCRIPTION_QUEUE_CAPACITY = 2048;
        public const int DEFAULT_MESSAGE_HANDLER_QUEUE_CAPACITY = 2048;
        public const int DEFAULT_MAX_REQUEST_RETRIES = 10;
        public const int DEFAULT_MAX_CONNECT_ATTEMPTS = 3;
        public const int DEFAULT_MAX_RECONNECT_ATTEMPTS = 10;
        public const int DEFAULT_INTERNAL_QUEUE_CAPACITY = 4096;
        public static readonly TimeSpan DefaultConnectTimeout = TimeSpan.FromSeconds(2);
        public static readonly TimeSpan DefaultConnectAttemptDelay = TimeSpan.FromSeconds(1);
        /// <summary>
        /// 100 ms is the smallest delay SetReconnectAttemptDelayTo accepts; the 1 s above is the
        /// smallest SetConnectAttemptDelayTo accepts.
        /// </summary>
        public static readonly TimeSpan DefaultReconnectAttemptDelay = TimeSpan.FromMilliseconds(100);
        public static readonly TimeSpan DefaultRequestTimeout = TimeSpan.FromSeconds(5);
        public static readonly TimeSpan DefaultRequestTimeoutCheckInterval = TimeSpan.FromSeconds(1);
        public static readonly TimeSpan DefaultHeartbeatInterval = TimeSpan.FromMilliseconds(750);
        public static readonly TimeSpan DefaultHeartbeatTimeout = TimeSpan.FromMilliseconds(1500);
        public static readonly TimeSpan TimerPeriod = TimeSpan.FromMilliseconds(200);
    }
}
