/*
 * Receives the packages for one message id, turns each into a TMessage with its formatter and
 * serializer, and queues the message for DispatchMessage to pass to the user callback. The package
 * side tells MessageHandlerController whether the handler stays. The dispatch side cannot reach
 * the controller, so when the queue overflows or the callback throws, it sends an
 * UnregisterMessageHandler command through the connection marshaller. Before Complete is called,
 * Drop fails the registration's completion; after it, Drop reports the reason to the drop callback
 * instead.
 */
using System;
using System.Text;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Exceptions;
using Belretor.RENTEVAN.API.Common.MessageHandlers;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.API.Core.Connection.Commands;
using Belretor.RENTEVAN.API.Core.Formatters;
using Belretor.RENTEVAN.API.Core.IncomingMessages;
using Belretor.RENTEVAN.API.Core.Messaging.CommandBus;
using Belretor.RENTEVAN.API.Core.Messaging.Marshaller;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Common.Collections;
using Belretor.RENTEVAN.Common.Logging;
using Belretor.RENTEVAN.Common.Serialization;
using Belretor.RENTEVAN.Common.Threading;
using Belretor.RENTEVAN.Common.Utils;
using Belretor.RENTEVAN.Protocol.Core.Protocol;

namespace Belretor.RENTEVAN.API.Core.IncomingMessages
{
    internal class MessageReceiveHandler<TMessage> : IMessageReceiveHandler
        where TMessage : IIncomingMessage
    {
        /// <summary>
        /// Called only from DispatchMessage, which the queue processor runs for each dequeued
        /// message.
        /// </summary>
        readonly Action<TMessage> _onMessage;
        private readonly Action<MessageHandlerDropReason, APIException> _onHandlerDropped;
        /// <summary>
        /// Completed when registration succeeds, and failed instead if the handler is dropped
        /// before that.
        /// </summary>
        private readonly TaskCompletion<VoidResult> _completion;
        private readonly IIncomingMessageFormatter<TMessage> _formatter;
        private readonly IConnectionMarshaller _connectionMarshaller;
        private readonly ICommandBus _commandBus;
        private readonly ISerializer<byte[]> _serializer;
        private readonly ILogger _logger;

        /// <summary>
        /// Decides which way Drop reports: before completion it fails _completion, and after
        /// completion it calls the drop callback.
        /// </summary>
        private bool _completed;

        /// <summary>
        /// OnMessageReceived compares the pending count with this value, so this configured number,
        /// not the size the queue was built with, is the limit that triggers a drop.
        /// </summary>
        private readonly int _maxQueueMessages;
        private readonly IQueue<TMessage> _queue;
        private readonly IQueueProcessor<TMessage> _messageQueue;

        public Guid Id { get; }
        public IMessageFormatter Formatter => _formatter;

        public MessageReceiveHandler(
            Action<TMessage> onMessage,
            Action<MessageHandlerDropReason, APIException> onHandlerDropped,
            TaskCompletion<VoidResult> completion,
            IConnectionMarshaller connectionMarshaller,
            ICommandBus commandBus,
            IIncomingMessageFormatter<TMessage> formatter,
            ISerializer<byte[]> serializer,
            ConnectionSettings settings)
        {
            // A new Id per handler is the key the controller removes it by, and it is what
            // UnregisterMessageHandler commands carry.
            Id = Guid.NewGuid();

            _onMessage = onMessage;
            _onHandlerDropped = onHandlerDropped;
            _completion = completion;

            _connectionMarshaller = connectionMarshaller;

            _commandBus = commandBus;
            _formatter = formatter;
            _serializer = serializer;
            _logger = settings.Log;

            // Queue stuff
            _maxQueueMessages = settings.MaxMessageHandlerQueueCapacity;
            _queue = new SpscQueue<TMessage>(Numerical.NextPowerOfTwo(_maxQueueMessages));
            _messageQueue = new ThreadPoolQueueProcessor<TMessage>(_queue, DispatchMessage);
        }

        public MessageHandlerOperationResult ProcessIncomingPackage(MessagePackage package)
        {
            // A package carrying any other message id is treated as an error and drops this
            // handler.
            if (package.MessageId == _formatter.MessageId)
            {
                return ProcessMessage(package);
            }

            return ProcessUnexpectedPackage(package);
        }

        public void Complete()
        {
            // Set before completing, so any Drop that follows takes the drop-callback path.
            _completed = true;
            _completion.Complete();
        }

        public void Drop(MessageHandlerDropReason reason, APIException exception = null)
        {
            // Stop is requested on both paths, before the outcome is reported.
            _messageQueue.RequestStop();
            if (!_completed)
            {
                _completion.Fail(exception);
            }
            else
            {
                OnHandlerDropped(reason, exception);
            }
        }

        public override string ToString()
        {
            return $"Handler Message Type '{typeof(TMessage).Name}', Id: '{Id:D}', Formatter: '{_formatter}'";
        }

        private MessageHandlerOperationResult ProcessMessage(MessagePackage package)
        {
            try
            {
                // Only an APIException from the formatter is caught and turned into a drop; any
                // other exception propagates to the caller of HandlePackage.
                var message = _formatter.CreateMessageFromPackage(package, _serializer);
                OnMessageReceived(message);

                return MessageHandlerOperationResult.Nothing;
            }
            catch (APIException ex)
            {
                return ProcessUnexpectedPackage(package, ex);
            }
        }

        private void OnMessageReceived(TMessage message)
        {
            // With a limit of 100 and 100 messages pending, the 101st is not queued and the
            // handler asks to be unregistered.
            if (_messageQueue.Count >= _maxQueueMessages)
            {
                // Stop processing messages on hander. Handler is already blocked - waiting fot drop.
                _messageQueue.RequestStop();

                _logger.Error($"Message handler id '{Id}' messages queue is full. Handler will be dropped.");

                var exception = new QueueFullException("Handler messages queue is full.");

                // The drop is sent as a command through the marshaller instead of being done here,
                // because this handler has no reference to the controller.
                _connectionMarshaller.Marshal(() =>
                {
                    // Drop failed message handler - so it can be removed from MessageHandlerController.
                    _commandBus.Send(new UnregisterMessageHandler(Id, MessageHandlerDropReason.HandlingError, exception));
                });

                return;
            }

            _messageQueue.TryEnqueue(message);
        }

        private void OnHandlerDropped(MessageHandlerDropReason reason, APIException exception = null)
        {
            if (_onHandlerDropped != null)
            {
                // The user's drop callback is run through ThreadPoolDispatch rather than inline in
                // Drop, so the caller of Drop, such as the controller's Close loop, does not run
                // it.
                ThreadPoolDispatch.ExecuteAction(() =>
                {
                    _onHandlerDropped(reason, exception);
                });
            }
        }

        private void DispatchMessage(TMessage message)
        {
            try
            {
                // An exception of any type from the callback stops further dispatch and
                // unregisters the handler with MessageHandlerException as the reason.
                _onMessage(message);
            }
            catch (Exception exception)
            {
                // Stop dispatching messages on handler since we have unhandled exception in handler.
                _messageQueue.RequestStop();

                _logger.Error($"Message handler id '{Id}' error while processing message in OnMessage callback.", exception);

                var apiException = new APIException("Unhandled exception in message handler", exception);

                _connectionMarshaller.Marshal(() =>
                {
                    // Drop failed message handler - so it can be removed from MessageHandlerController.
                    _commandBus.Send(new UnregisterMessageHandler(Id, MessageHandlerDropReason.MessageHandlerException, apiException));
                });
            }
        }

        private MessageHandlerOperationResult ProcessUnexpectedPackage(MessagePackage package, APIException exception = null)
        {
            // Builds an error text containing both message ids, this handler's description, the
            // package flags and correlation id, and a dump of the data. A formatter's
            // APIException, if there was one, becomes the inner exception.
            var sb = new StringBuilder();
            sb.AppendLine($"Unexpected or wrong message received. Expected: '{_formatter.MessageId}', Received: '{package.MessageId}'.");
            sb.AppendLine($"Message Handler - [{this}]");
            sb.AppendLine($"TcpPackage - Flags: '{package.Flags}', CorrelationId: '{package.CorrelationId}'");
            sb.AppendLine($"TcpPackage data dump:");
            sb.AppendLine(Binary.DumpToString(package.Data));

            Drop(MessageHandlerDropReason.HandlingError, new UnexpectedMessageException(sb.ToString(), exception));
            // Returning Drop tells the controller to remove the handler from its dictionaries
            // after the Drop call above.
            return MessageHandlerOperationResult.Drop;
        }
    }
}
