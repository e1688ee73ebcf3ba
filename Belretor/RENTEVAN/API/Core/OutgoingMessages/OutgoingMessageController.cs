/*
 * Queues one-way outgoing messages and turns each into a network package sent through the command
 * bus once the connection is up. A SendMessage command is rejected if the controller is closed or
 * the queue is at MaxPendingRequests; otherwise the message is enqueued and Execute drains the
 * queue at once. A ConnectionEstablished event drains whatever queued while disconnected.
 * ConnectionClosed or Dispose fails every queued message with one shared exception and blocks
 * further scheduling. A message counts as complete as soon as its package is handed to the bus,
 * and no reply is awaited.
 */
namespace Belretor.RENTEVAN.API.Core.OutgoingMessages
{
    using System;
    using System.Collections.Generic;
    using Common;
    using Common.Exceptions;
    using Belretor.RENTEVAN.Common.Logging;
    using Belretor.RENTEVAN.Common.Validation;
    using Connection;
    using Connection.Commands;
    using Connection.Events;
    using Connection.Time;
    using Messaging.CommandBus;
    using Messaging.EventBus;

    internal class OutgoingMessageController : IDisposable
    {
        #region Fields

        private readonly IConnectionAdapter _connection;

        private readonly ITimeProvider _timeProvider;

        private readonly ICommandBus _commandBus;

        private readonly IEventBus _eventBus;

        private readonly ILogger _logger;

        private readonly ConnectionSettings _settings;

        /// <summary>
        /// FIFO of messages accepted but not yet sent, and the count that MaxPendingRequests
        /// limits; messages leave it only by being drained in Execute or failed in Close.
        /// </summary>
        private readonly Queue<IOutgoingMessageOperation> _pendingMessages;

        /// <summary>
        /// Set once by Close and never cleared, so scheduling stays refused after the first close.
        /// </summary>
        private volatile bool _closed;

        #endregion

        #region Constructor

        public OutgoingMessageController(IConnectionAdapter connection, ITimeProvider timeProvider, ICommandBus commandBus, IEventBus eventBus)
        {
            _connection = connection;
            _timeProvider = timeProvider;
            _commandBus = commandBus;
            _eventBus = eventBus;
            _settings = _connection.Settings;
            _logger = _settings.Log;

            _pendingMessages = new Queue<IOutgoingMessageOperation>();

            // Wires the controller to the buses: the command schedules a message,
            // ConnectionEstablished flushes the queue, and ConnectionClosed fails everything
            // pending with an exception carrying the close result.
            _commandBus.RegisterHandler<SendMessage>(msg => SendMessage(msg.Message));
            _eventBus.RegisterHandler<ConnectionEstablished>(msg => Execute());
            _eventBus.RegisterHandler<ConnectionClosed>(msg => Close(new ConnectionClosedException(msg.Result)));
        }

        #endregion

        #region Methods

        #region Public

        public void Dispose()
        {
            // Goes through the same Close as the ConnectionClosed path, so disposing after the
            // connection already closed does nothing more.
            Close(new APIException("Connection is closed.", new ObjectDisposedException(nameof(OutgoingMessageController))));
        }

        #endregion

        #region Internal

        private void SendMessage(IOutgoingMessageOperation message)
        {
            if (_closed)
            {
                message.Fail(new APIException("Connection is closed", new ObjectDisposedException(nameof(OutgoingMessageController))));
                _logger.Error($"Failed to schedule message '{message.Id}' due to closed connection. Message request: [{message}]");

                return;
            }

            // With MaxPendingRequests of 100 and 100 queued messages, the 101st fails with
            // QueueFullException; only waiting messages count, not ones already sent.
            if (_pendingMessages.Count >= _settings.MaxPendingRequests)
            {
                var exceptionMsg = $"Failed to schedule message '{message.Id}'. Pending message queue is full. Max Pending Messages: '{_settings.MaxPendingRequests}'";

                message.Fail(new QueueFullException(exceptionMsg));
                _logger.Error(exceptionMsg);

                return;
            }

            _pendingMessages.Enqueue(message);

            _logger.Debug($"Scheduled message '{message.Id}': [{message}]");

            // Earlier queued messages still go first because Execute dequeues from the front.
            Execute();
        }

        private void Execute()
        {
            // While not connected, messages stay queued until the ConnectionEstablished handler
            // calls Execute again.
            if (_connection.Status != ConnectionStatus.Connected)
                return;

            // Drains the whole queue in one pass, with no concurrency limit.
            while (_pendingMessages.Count > 0)
            {
                var message = _pendingMessages.Dequeue();

                try
                {
                    var package = message.CreateOutgoingPackage();
                    // A null package fails only this message, and the loop goes on with the next.
                    if (package == null)
                    {
                        var errorMsg = $"Message '{message.Id}' produced empty network package. Message: [{message}].";
                        message.Fail(new APIException(errorMsg));
                        _logger.Error(errorMsg);

                        continue;
                    }

                    _commandBus.Send(new SendPackage(package));
                    // Completion means the package was handed to the command bus, not that the
                    // peer received it.
                    message.Complete();
                }
                catch (Exception exception)
                {
                    // Any exception from building or sending fails just this message; it is
                    // already dequeued, so it is not retried, and the loop continues.
                    var errorMsg = $"Error occured while sending message '{message.Id}'.";
                    _logger.Error(errorMsg, exception);
                    message.Fail(new APIException(errorMsg, exception));
                }
            }
        }

        private void Close(APIException exception)
        {
            // Only the first call fails pending messages, so they all see that call's exception.
            if(_closed)
                return;

            _closed = true;

            _logger.Debug("Droping all messages. Connection was closed.");
            foreach (var message in _pendingMessages)
            {
                message.Fail(exception);
            }

            // Cleared after the loop because changing the queue while enumerating it would throw.
            _pendingMessages.Clear();
        }
        #endregion

        #endregion
    }
}
