/*
 * Detects a silent connection by counting incoming packages and checking elapsed time on each
 * timer tick. HandlePackage bumps the counter, answers server pings with a pong and consumes
 * pongs, passing everything else to next. Tick acts only while Connected and alternates between an
 * interval wait and a timeout wait, comparing the counter with the snapshot taken at the last
 * state change. For example, with a 10s interval, a 5s timeout and total silence from t=0, a ping
 * goes out at the first tick at or after 10s, and a disconnect is sent at the first tick at or
 * after 15s.
 */
using System;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.Connection.Commands;
using Belretor.RENTEVAN.API.Core.Connection.Events;
using Belretor.RENTEVAN.API.Core.Connection.Time;
using Belretor.RENTEVAN.API.Core.Messaging.CommandBus;
using Belretor.RENTEVAN.API.Core.Messaging.EventBus;
using Belretor.RENTEVAN.API.Core.PackageHandling;
using Belretor.RENTEVAN.Common.Logging;
using Belretor.RENTEVAN.Protocol.Core;
using Belretor.RENTEVAN.Protocol.Core.Protocol;

namespace Belretor.RENTEVAN.API.Core.Connection.State
{
    /// <summary>
    /// Liveness check: after HeartbeatInterval with no incoming package it sends a ping request,
    /// and after a further HeartbeatTimeout with still no package it disconnects. Any package
    /// counts as a sign of life.
    /// </summary>
    internal class HeartbeatHandler : IPackageHandler
    {
        private const ushort PingRequestMessageId = CoreMessageId.HEARTBEAT_REQUEST;
        private const ushort PongMessageId = CoreMessageId.HEARTBEAT_RESPONSE;

        private readonly IConnectionAdapter _connection;

        private readonly ConnectionSettings _settings;
        private readonly ITimeProvider _timeProvider;
        private readonly ICommandBus _commandBus;
        private readonly ILogger _logger;

        private uint _packageNumber;
        /// <summary>
        /// Snapshot of _packageNumber taken by UpdateState; a different value at check time means
        /// at least one package has arrived since.
        /// </summary>
        private uint _messageSequence;
        /// <summary>
        /// Start of the current wait, set on every state change, so both waits run from the last
        /// reset and not from the last package.
        /// </summary>
        private TimeSpan _timestamp;

        private readonly bool _isEnabled;
        /// <summary>
        /// True during the interval wait, false once a ping has gone out and the timeout wait runs.
        /// </summary>
        private bool _isInterval = true;

        public HeartbeatHandler(
            IConnectionAdapter connection,
            ConnectionSettings settings,
            ITimeProvider timeProvider,
            IEventBus eventBus,
            ICommandBus commandBus)
        {
            _connection = connection;
            _settings = settings;
            _timeProvider = timeProvider;
            _commandBus = commandBus;
            _logger = _settings.Log;

            // A zero interval turns heartbeats off; ping requests from the server are still
            // answered in HandlePackage.
            if (_settings.HeartbeatInterval == TimeSpan.Zero)
            {
                _isEnabled = false;
            }
            else
            {
                _isEnabled = true;

                // Stamps the start so the first interval is counted from construction.
                UpdateState(_packageNumber, _timeProvider.Get(), isInterval: true);
            }

            if (_isEnabled)
            {
                eventBus.RegisterHandler<TimerTick>(msg => Tick());
            }
        }

        public void HandlePackage(MessagePackage package, Action<MessagePackage> next)
        {
            // Counts every package, including pings, so Tick can tell whether anything arrived
            // since the last check.
            _packageNumber++;

            if (package.MessageId == PongMessageId) {
                if (_isEnabled) {
                    // The snapshot includes this pong, so the next interval starts fresh from now.
                    UpdateState(_packageNumber, _timeProvider.Get(), isInterval: true);   
                }
            } else if (package.MessageId == PingRequestMessageId) {
                // The reply reuses the request's correlation id, and the ping itself is not passed
                // on.
                var responsePackage = new MessagePackage(PongMessageId, package.CorrelationId);
                
                _commandBus.Send(new SendPackage(responsePackage));
            }
            else
            {
                next(package);
            }
        }

        private void Tick()
        {
            // Under any other status nothing is sent or checked, and the timestamp and phase stay
            // as they were.
            if (_connection.Status != ConnectionStatus.Connected) {
                return;
            }

            var nowTimestamp = _timeProvider.Get();
            var elapsedFromPreviousHeartbeat = nowTimestamp - _timestamp;

            if (_isInterval) {
                if (elapsedFromPreviousHeartbeat >= _settings.HeartbeatInterval) {
                    // Traffic arrived during the interval, so the wait restarts and no ping is
                    // sent.
                    if (_messageSequence != _packageNumber) {
                        UpdateState(_packageNumber, nowTimestamp, isInterval: true);

                        return;
                    }

                    // Switching phase before sending means the timeout wait is measured from the
                    // tick that queued the ping.
                    UpdateState(_packageNumber, nowTimestamp, isInterval: false);

                    var package = new MessagePackage(PingRequestMessageId, Guid.NewGuid());

                    _commandBus.Send(new SendPackage(package));
                }
            } else {
                if (elapsedFromPreviousHeartbeat >= _settings.HeartbeatTimeout) {
                    // Any package after the ping, not only its reply, resets to the interval wait.
                    if (_messageSequence != _packageNumber) {
                        UpdateState(_packageNumber, nowTimestamp, isInterval: true);
                        
                        return;
                    }

                    _logger.Debug($"Disconnecting due to heartbeat timeout... Connection Id: '{_connection.Id:D}', Package sequence number: '{_packageNumber}', Elapsed time from previous heartbeat: '{elapsedFromPreviousHeartbeat}'.");

                    var error = $"Connection timeout due to unanswered heartbeat for: '{elapsedFromPreviousHeartbeat}'";
                    
                    _commandBus.Send(new ConnectionDisconnect(CloseReason.ConnectionTimeout, error));
                }
            }
        }

        /// <summary>
        /// Sets all three fields together so the snapshot, start time and phase always describe the
        /// same wait.
        /// </summary>
        private void UpdateState(uint messageSequence, TimeSpan timestamp, bool isInterval)
        {
            _messageSequence = messageSequence;
            _timestamp = timestamp;
            _isInterval = isInterval;
        }
    }
}
