/*
 * Routes incoming packages to receive handlers by message id and owns those handlers' registration
 * lifetime. The constructor wires three inputs: RegisterMessageHandler and
 * UnregisterMessageHandler commands on the command bus, and a ConnectionClosed event on the event
 * bus that closes the controller. Each handler is stored in two dictionaries, one by message id
 * for routing and one by handler Id for removal, and every add or remove touches both. Once
 * closed, the controller drops all stored handlers and refuses later registrations.
 */
using System;
using System.Collections.Generic;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Exceptions;
using Belretor.RENTEVAN.API.Common.MessageHandlers;
using Belretor.RENTEVAN.API.Core.Connection;
using Belretor.RENTEVAN.API.Core.Connection.Commands;
using Belretor.RENTEVAN.API.Core.Connection.Events;
using Belretor.RENTEVAN.API.Core.IncomingMessages;
using Belretor.RENTEVAN.API.Core.Messaging.CommandBus;
using Belretor.RENTEVAN.API.Core.Messaging.EventBus;
using Belretor.RENTEVAN.API.Core.PackageHandling;
using Belretor.RENTEVAN.Common.Logging;
using Belretor.RENTEVAN.Protocol.Core.Protocol;


namespace Belretor.RENTEVAN.API.Core.IncomingMessages
{
    // Messages from server to be handled.
    
    internal class MessageHandlerController : IPackageHandler, IDisposable
    {
        private readonly IConnectionAdapter _connection;
        private readonly ICommandBus _commandBus;
        private readonly IEventBus _eventBus;
        private readonly ConnectionSettings _settings;
        private readonly ILogger _logger;


        /// <summary>
        /// Routing index used by HandlePackage; RegisterHandler allows at most one handler per
        /// message id.
        /// </summary>
        private readonly Dictionary<ushort, IMessageReceiveHandler> _handlersByMessageId;
        /// <summary>
        /// Index used by unregistration and Close; its Count is what is checked against
        /// MaxMessageHandlers.
        /// </summary>
        private readonly Dictionary<Guid, IMessageReceiveHandler> _handlersById;

        /// <summary>
        /// Set by Close and never cleared; volatile so that a value set on one thread is read by a
        /// registration on another.
        /// </summary>
        private volatile bool _closed;

        public MessageHandlerController(IConnectionAdapter connection, ICommandBus commandBus, IEventBus eventBus)
        {
            _connection = connection;
            _commandBus = commandBus;
            _eventBus = eventBus;
            _settings = _connection.Settings;
            _logger = _settings.Log;

            _handlersByMessageId = new Dictionary<ushort, IMessageReceiveHandler>();
            _handlersById = new Dictionary<Guid, IMessageReceiveHandler>();

            _commandBus.RegisterHandler<RegisterMessageHandler>(msg =>
            {
                RegisterHandler(msg.Handler);
            });

            _commandBus.RegisterHandler<UnregisterMessageHandler>(msg =>
            {
                UnregisterHandler(msg.Id, msg.Reason, msg.Exception);
            });

            _eventBus.RegisterHandler<ConnectionClosed>(msg =>
            {
                Close(new ConnectionClosedException(msg.Result));
            });
        }

        private void RegisterHandler(IMessageReceiveHandler handler)
        {
            if (_closed)
            {
                handler.Drop(MessageHandlerDropReason.ConnectionClosed, new APIException("Connection is closed.", new ObjectDisposedException("MessageHandlerController")));
                return;
            }

            // The limit counts all registered handlers, not handlers per type. With
            // MaxMessageHandlers of 10 and 10 already stored, the 11th is dropped with
            // LimitReachedException.
            if (_handlersById.Count >= _settings.MaxMessageHandlers)
            {
                var errorMsg = $"Failed to register message handlder for message type '{handler.Formatter.MessageType.Name}'. Message handler limit reached. Max Message Handlers: '{_settings.MaxMessageHandlers}'";
                _logger.Error(errorMsg);
                handler.Drop(MessageHandlerDropReason.RegistrationError, new LimitReachedException(errorMsg));

                return;
            }

            // Routing is by the formatter's MessageId, so a second handler for the same id is
            // rejected even though its Id differs.
            var messageId = handler.Formatter.MessageId;
            if (_handlersByMessageId.ContainsKey(messageId))
            {
                var errorMsg = $"Failed to register message hanlder. Handler for message type '{handler.Formatter.MessageType.Name}' is already registered.";
                _logger.Error(errorMsg);

                handler.Drop(MessageHandlerDropReason.RegistrationError, new APIException(errorMsg));
                return;
            }

            _handlersByMessageId.Add(messageId, handler);
            _handlersById.Add(handler.Id, handler);

            _logger.Debug($"Registered Message handler: [{handler}]");

            // Complete is called only after both dictionaries hold the handler, so it is already
            // routable when its registration is reported done.
            handler.Complete();
        }

        private void UnregisterHandler(Guid handlerId, MessageHandlerDropReason reason, APIException exception)
        {
            // An unknown or already removed Id is ignored, so a repeated unregister command has no
            // effect.
            if (!_handlersById.TryGetValue(handlerId, out var handler))
                return;

            handler.Drop(reason, exception);

            RemoveHandler(handlerId);

            _logger.Debug($"Dropped Message handler: [{handler}]");
        }

        public void HandlePackage(MessagePackage package, Action<MessagePackage> next)
        {
            if (!_handlersByMessageId.TryGetValue(package.MessageId, out var handler))
            {
                next(package);
                return;
            }

            // With MessageReceiveHandler, a Drop result comes after the handler has called its own
            // Drop, so only the dictionaries are cleaned here.
            var result = handler.ProcessIncomingPackage(package);

            switch (result)
            {
                case MessageHandlerOperationResult.Nothing:
                    break;
                case MessageHandlerOperationResult.Drop:
                    RemoveHandler(handler.Id);
                    _logger.Debug($"Message handler '{handler.Id}' unregistered.");
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(MessageHandlerOperationResult), result, "Enum value out of range.");
            }
        }

        private void RemoveHandler(Guid id)
        {
            if (!_handlersById.TryGetValue(id, out var handler))
                return;

            _handlersById.Remove(id);
            _handlersByMessageId.Remove(handler.Formatter.MessageId);
        }

        public void Close(APIException exception)
        {
            // After the first close, later calls return here, for example Dispose after a
            // ConnectionClosed event.
            if (_closed)
                return;

            _closed = true; // Disable subsequent handler registrations.

            _logger.Debug($"Dropping all message handlers. Connection was closed.");

            // Handlers are dropped while the dictionaries are still full and cleared only
            // afterwards, because removing entries inside the foreach would invalidate the
            // enumeration.
            foreach (var handler in _handlersById.Values)
            {
                handler.Drop(MessageHandlerDropReason.ConnectionClosed, exception);
            }

            _handlersByMessageId.Clear();
            _handlersById.Clear();
        }

        public void Dispose()
        {
            // Disposal closes with an ObjectDisposedException as the inner cause and goes down the
            // same drop path as a closed connection.
            Close(new APIException("Connection is closed", new ObjectDisposedException("MessageHandlerController")));
        }
    }
}
