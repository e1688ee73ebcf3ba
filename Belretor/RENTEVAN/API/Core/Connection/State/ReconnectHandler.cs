/*
 * Re-establishes a connection after its transport drops, driven by events from the event bus. When
 * the transport closes while the connection is Connected, the handler sends a disconnect command
 * and marks the status Reconnecting. Later TimerTick events then start reconnect attempts, spaced
 * by the reconnect delay, until ConnectionEstablished resets the count or the limit closes the
 * connection. ConnectHandler runs the handshake for each attempt once the new transport opens.
 */
using System;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.Connection.Commands;
using Belretor.RENTEVAN.API.Core.Connection.Events;
using Belretor.RENTEVAN.API.Core.Connection.Time;
using Belretor.RENTEVAN.API.Core.Messaging.CommandBus;
using Belretor.RENTEVAN.API.Core.Messaging.EventBus;
using Belretor.RENTEVAN.Common.Logging;

namespace Belretor.RENTEVAN.API.Core.Connection.State
{
    internal class ReconnectHandler
    {
        private readonly IConnectionAdapter _connection;

        private readonly ITimeProvider _timeProvider;
        private readonly IEventBus _eventBus;
        private readonly ICommandBus _commandBus;
        private readonly ILogger _logger;

        private int _reconnectAttempts;
        private TimeSpan _timeStamp;
        /// <summary>
        /// True while an attempt is in flight; ticks start no new attempt until
        /// ConnectionEstablished or TransportClosed clears it.
        /// </summary>
        private bool _reconnecting;

        private readonly bool _isEnabled;
        private readonly bool _unlimitedRetries;
        private readonly int _reconnectAttemptsLimit;
        private readonly TimeSpan _reconnectDelay;

        public ReconnectHandler(
            IConnectionAdapter connection,
            ConnectionSettings settings,

            ITimeProvider timeProvider,
            IEventBus eventBus,
            ICommandBus commandBus)
        {
            _connection = connection;
            
            _timeProvider = timeProvider;
            _eventBus = eventBus;
            _commandBus = commandBus;
            _logger = settings.Log;

            _reconnectAttempts = 0;
            
            // MaxReconnectAttempts 0 disables reconnecting, -1 removes the limit, and a positive
            // value caps the number of attempts.
            _isEnabled = settings.MaxReconnectAttempts != 0;
            _unlimitedRetries = settings.MaxReconnectAttempts == -1;
            _reconnectAttemptsLimit = settings.MaxReconnectAttempts;
            _reconnectDelay = settings.ReconnectAttemptDelay;

            eventBus.RegisterHandler<TimerTick>(msg => Tick());
            eventBus.RegisterHandler<ConnectionEstablished>(msg => ConnectionEstablished());
            eventBus.RegisterHandler<ConnectionDisconnected>(msg => ConnectionDisconnected());
            eventBus.RegisterHandler<TransportClosed>(msg => TransportClosed());
        }

        /// <summary>
        /// Counts the attempt, restarts the delay clock and asks for a new transport.
        /// ConnectHandler's TransportOpened handler then handshakes, because the status is
        /// Reconnecting.
        /// </summary>
        private void Reconnect()
        {
            _reconnecting = true;
            _reconnectAttempts++;
            _timeStamp = _timeProvider.Get();

            _connection.SetStatus(ConnectionStatus.Reconnecting);

            _eventBus.Publish(new ConnectionReconnecting());
            _commandBus.Send(new ConnectionReconnect());
            _commandBus.Send(new TransportOpen());
        }

        /// <summary>
        /// A successful connect or reconnect gives the next outage a fresh attempt budget.
        /// TransportClosed does not reset the clock, so a connection that stayed up longer than the
        /// delay reconnects on the first tick after a drop.
        /// </summary>
        private void ConnectionEstablished()
        {
            _reconnectAttempts = 0;
            _timeStamp = _timeProvider.Get();

            _reconnecting = false;
        }

        private void ConnectionDisconnected()
        {
            if (_isEnabled)
            {
                _connection.SetStatus(ConnectionStatus.Reconnecting);
            }
        }

        /// <summary>
        /// Clearing the flag lets the next tick retry after the transport of a failed attempt
        /// closes.
        /// </summary>
        private void TransportClosed()
        {
            _reconnecting = false;

            // Only the drop of an established connection starts reconnecting; a drop during a
            // reconnect attempt just clears the flag above.
            if (_connection.Status == ConnectionStatus.Connected
                && _isEnabled)
            {
                _commandBus.Send(new ConnectionDisconnect(CloseReason.ConnectionError, "Connection was terminated."));
                _connection.SetStatus(ConnectionStatus.Reconnecting);
            }
        }

        private void Tick()
        {
            if (_connection.Status == ConnectionStatus.Reconnecting)
            {
                if (!_isEnabled || _reconnecting)
                {
                    return;
                }

                var currentTimestamp = _timeProvider.Get();

                // With a limit of 3, attempts 1, 2 and 3 start over three delays. At the fourth
                // due tick the count of 3 meets the limit, and the connection is closed instead.
                if (currentTimestamp - _timeStamp >= _reconnectDelay)
                {
                    _timeStamp = currentTimestamp;

                    if (!_unlimitedRetries && _reconnectAttempts >= _reconnectAttemptsLimit)
                    {
                        _logger.Debug($"Reconnection limit reached. Connection Id: '{_connection.Id:D}', Max Reconnect Attempts: '{_reconnectAttemptsLimit}', Actual Reconnect Attempts: '{_reconnectAttempts}'");
                        
                        _commandBus.Send(new ConnectionClose(CloseReason.FailedToReconnect, $"Failed to reconnect after {_reconnectAttemptsLimit} attempts."));
                    }
                    else
                    {
                        _logger.Debug($"Reconnecting... Connection Id: '{_connection.Id:D}', Max Reconnect Attempts: '{_reconnectAttemptsLimit}', Actual Reconnect Attempts: '{_reconnectAttempts}'");
                        
                        Reconnect();
                    }
                }
            }
        }
    }
}
