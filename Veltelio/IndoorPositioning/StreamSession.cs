/*
 * Sessions subscribed to a device list, each deciding differently when it is dead: a web session
 * after a fixed duration from creation, a telnet session once its token is canceled or its
 * negotiator has been collected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Veltelio.IndoorPositioning.Core;
using Veltelio.IndoorPositioning.Telnet;
using Veltelio.IndoorPositioningSystem.Host.SmuxClient;

namespace Veltelio.IndoorPositioning
{
    public abstract class StreamSession
    {
        protected StreamSession(Guid sessionId, IEnumerable<StreamingTarget> devices)
        {
            SessionId = sessionId;
            Devices = devices.ToList();
        }
        
        public Guid SessionId { get; }
        public List<StreamingTarget> Devices { get; }
        public abstract bool Dead { get; }
    }

    public class WebStreamSession : StreamSession
    {
        public WebStreamSession(
            Guid sessionId, TimeSpan duration, IEnumerable<StreamingTarget> devices) : base(sessionId, devices) =>
            Timeout = ServerTime.UtcNow.Add(duration);

        private DateTime Timeout { get; }
        public override bool Dead => Timeout < ServerTime.UtcNow;
    }

    public class TelnetStreamSession : StreamSession
    {
        /// <summary>
        /// Weak reference, so the session does not keep the negotiator alive.
        /// </summary>
        private readonly WeakReference<Negotiator> _client;
        private readonly CancellationToken _cancellationToken;

        public TelnetStreamSession(Guid sessionId, WeakReference<Negotiator> client,
            IEnumerable<StreamingTarget> devices, CancellationToken cancellationToken) : base(sessionId, devices)
        {
            _client = client;
            _cancellationToken = cancellationToken;
        }

        /// <summary>
        /// Returns null once the negotiator is collected; callers must check.
        /// </summary>
        public Negotiator Client => _client.TryGetTarget(out var client) ? client : null;

        public override bool Dead => _cancellationToken.IsCancellationRequested || !_client.TryGetTarget(out _);
    }
}
