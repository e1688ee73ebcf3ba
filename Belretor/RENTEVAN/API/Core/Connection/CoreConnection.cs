/*
 * Wires one client connection out of a command bus, an event bus, handlers and two package
 * pipelines. The public calls resolve a formatter on the caller's thread and wrap the work in an
 * object holding a TaskCompletion. They then queue a command onto the marshaller, where the
 * handlers registered in the constructor open or close the transport, send packages, or change
 * status. Transport callbacks arrive on other threads and are posted back tagged with their
 * transport's id, so callbacks from a replaced or closed transport are dropped. Close stops the
 * timer and records a CloseResult that later closes and failed calls reuse.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Authentication;
using Belretor.RENTEVAN.API.Common.ConnectionEvents;
using Belretor.RENTEVAN.API.Common.Exceptions;
using Belretor.RENTEVAN.API.Common.MessageHandlers;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.API.Common.Subscriptions;
using Belretor.RENTEVAN.API.Core.Connection.Commands;
using Belretor.RENTEVAN.API.Core.Connection.Events;
using Belretor.RENTEVAN.API.Core.Connection.State;
using Belretor.RENTEVAN.API.Core.Connection.Time;
using Belretor.RENTEVAN.API.Core.Formatters;
using Belretor.RENTEVAN.API.Core.IncomingMessages;
using Belretor.RENTEVAN.API.Core.Messaging.CommandBus;
using Belretor.RENTEVAN.API.Core.Messaging.EventBus;
using IEvent = Belretor.RENTEVAN.API.Common.Messaging.IEvent;
using Belretor.RENTEVAN.API.Core.Messaging.Marshaller;
using Belretor.RENTEVAN.API.Core.OutgoingMessages;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using Belretor.RENTEVAN.API.Core.PackageHandling;
using Belretor.RENTEVAN.API.Core.Pipeline;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.API.Core.Transport;
using Belretor.RENTEVAN.Common.Collections;
using Belretor.RENTEVAN.Common.Logging;
using Belretor.RENTEVAN.Common.Serialization;
using Belretor.RENTEVAN.Common.Threading;
using Belretor.RENTEVAN.Common.Utils;
using Belretor.RENTEVAN.Protocol.Core.Protocol;
using Belretor.RENTEVAN.Serialization.Protobuf;

namespace Belretor.RENTEVAN.API.Core.Connection
{
    /// <summary>
    /// One client connection. Everything that touches its state (commands, bus events, received
    /// packages, timer ticks) runs on the marshaller's single thread; the public calls only queue
    /// work there and return a task. The user's events are raised on the thread pool.
    /// </summary>
    internal class CoreConnection : IBackendConnection, IConnectionAdapter
    {
        private readonly IFormatterResolver _formatterResolver;
        private readonly ISerializer<byte[]> _serializer = new ProtobufSerializer();
        private readonly ILogger _logger;
        private readonly EventBus _eventBus = new EventBus();
        private readonly CommandBus _commandBus = new CommandBus();
        private readonly ConnectionMarshaller _marshaller;
        private readonly IConnectionTimer _timer;
        private readonly ITransportFactory _transportFactory;
        private readonly IPipeline<MessagePackage> _incoming;
        private readonly IPipeline<MessagePackage> _outgoing;

        private readonly OutgoingRequestController _requests;
        private readonly OutgoingMessageController _messages;
        private readonly SubscriptionController _subscriptions;
        private readonly MessageHandlerController _messageHandlers;

        /// <summary>
        /// Volatile so that Status and IsConnected, read from any thread, see the latest value
        /// written through SetStatus.
        /// </summary>
        private volatile ConnectionStatus _status;
        private ITransport _transport;
        /// <summary>
        /// Holds the id captured by the current transport's callbacks. It is Guid.Empty after
        /// CloseTransport, so no earlier transport's callback matches.
        /// </summary>
        private Guid _transportId;
        /// <summary>
        /// Null until Close runs. Run uses it for the exception it fails a call with, and a
        /// repeated Close completes with it.
        /// </summary>
        private CloseResult? _closeResult;

        public CoreConnection(Guid id, IPEndPoint remoteAddress, IAuthenticationToken authenticationToken,
            ConnectionSettings settings, IFormatterResolver formatterResolver, string version)
        {
            Id = id;
            RemoteAddress = remoteAddress;
            AuthenticationToken = authenticationToken;
            Settings = settings;
            _formatterResolver = formatterResolver;
            _logger = settings.Log;

            // The marshaller's queue is bounded by settings.InternalQueueSize.
            _marshaller = new ConnectionMarshaller(new MpmcQueue<CleanableAction>(settings.InternalQueueSize));
            _marshaller.HandleErrors(e => _logger.Error($"Connection '{Id:D}' error.", e));

            _transportFactory = new TcpTransportFactoryBuilder()
                .WithTlsSettings(settings.UseTlsConnection, settings.ServerHostName, settings.ClientCertificate, settings.RentevanCertificateValidationCallback)
                .Build();

            var timeProvider = new MonotonicTimeProvider();
            // ConnectionTimer skips ticks until done is called. Here done is called first inside
            // the queued action, before TimerTick is published, so the next tick may be queued
            // while this one's handlers still run. done is also passed as Marshal's second
            // argument, so the timer is released if the action is dropped. The result of Marshal
            // goes back to the timer, which resets itself on false.
            _timer = new ConnectionTimer(done => _marshaller.Marshal(() =>
            {
                done();
                _eventBus.Publish(new TimerTick());
            }, done), DefaultSettingValues.TimerPeriod);

            var connectHandler = new ConnectHandler(this, authenticationToken, settings, timeProvider, _eventBus, _commandBus, _serializer, version);
            var heartbeatHandler = new HeartbeatHandler(this, settings, timeProvider, _eventBus, _commandBus);
            // The connection keeps no reference to the ReconnectHandler it creates here.
            new ReconnectHandler(this, settings, timeProvider, _eventBus, _commandBus);
            _requests = new OutgoingRequestController(this, timeProvider, _commandBus, _eventBus);
            _messages = new OutgoingMessageController(this, timeProvider, _commandBus, _eventBus);
            _subscriptions = new SubscriptionController(this, timeProvider, _commandBus, _eventBus);
            _messageHandlers = new MessageHandlerController(this, _commandBus, _eventBus);

            // A received package passes these stages in this order: logging, error handling,
            // heartbeat, handshake, request replies, subscriptions and message handlers, with
            // UnhandledPackageHandler last.
            _incoming = new PipelineBuilder<MessagePackage>()
                .Add(new ReceivedPackageLogger(this))
                .Add(new ErrorHandler(_eventBus))
                .Add(heartbeatHandler)
                .Add(connectHandler)
                .Add(_requests)
                .Add(_subscriptions)
                .Add(_messageHandlers)
                .Add(new UnhandledPackageHandler(this))
                .BuildPipeline();
            // The final step writes to the current transport. When no transport is open, ?. skips
            // the send and the package is not written.
            _outgoing = new PipelineBuilder<MessagePackage>(package => _transport?.Send(package.ToArraySegment()))
                .Add(new SentPackageLogger(this))
                .BuildPipeline();

            // Each command maps to one method or event here. Commands are sent from code running
            // on the marshaller thread, so these handlers run there too.
            _commandBus.RegisterHandler<TransportOpen>(msg => OpenTransport());
            _commandBus.RegisterHandler<TransportClose>(msg => CloseTransport());
            _commandBus.RegisterHandler<SendPackage>(msg => _outgoing.Run(msg.Package));
            _commandBus.RegisterHandler<ConnectionConnect>(msg => Raise(Connecting, new ConnectionEventArgs(RemoteAddress)));
            _commandBus.RegisterHandler<ConnectionReconnect>(msg => Raise(Reconnecting, new ConnectionEventArgs(RemoteAddress)));
            _commandBus.RegisterHandler<ConnectionDisconnect>(msg => Disconnect(msg.Reason, msg.Error));
            _commandBus.RegisterHandler<ConnectionClose>(Close);

            _eventBus.RegisterHandler<TransportPackageReceived>(msg => _incoming.Run(msg.Package));
            // Runs only for a transport that is still current; see the id check in OpenTransport.
            _eventBus.RegisterHandler<Events.TransportClosed>(OnTransportClosed);
            _eventBus.RegisterHandler<TransportError>(msg =>
            {
                _logger.Error($"Connection '{Id:D}' transport error.", msg.Exception);
                // CloseTransport clears _transportId. The TransportClosed callback that this
                // transport may report afterwards fails the id check, so OnTransportClosed and the
                // user's TransportClosed event do not follow an error.
                CloseTransport();
            });
            _eventBus.RegisterHandler<ConnectionEstablished>(msg => Raise(Connected, new ConnectionEventArgs(RemoteAddress)));

            // Started last, so no queued action or tick runs before every handler is registered.
            _marshaller.Start();
            _timer.Start();
        }

        public Guid Id { get; }
        public IPEndPoint RemoteAddress { get; }
        public IAuthenticationToken AuthenticationToken { get; }
        public ConnectionSettings Settings { get; }
        public ConnectionStatus Status => _status;
        public bool IsConnected => _status == ConnectionStatus.Connected;

        public event EventHandler<ConnectionEventArgs> Connecting;
        public event EventHandler<ConnectionEventArgs> Connected;
        public event EventHandler<ConnectionEventArgs> Reconnecting;
        public event EventHandler<ConnectionEventArgs> Disconnecting;
        public event EventHandler<ConnectionDisconnectedEventArgs> Disconnected;
        public event EventHandler<ConnectionClosedEventArgs> Closed;
        public event EventHandler<TransportClosedEventArgs> TransportClosed;

        /// <summary>
        /// Sets the status without checking the transition; handlers reached through
        /// IConnectionAdapter call it as well.
        /// </summary>
        public void SetStatus(ConnectionStatus status)
        {
            _status = status;
        }

        public Task<ConnectResult> Connect(CancellationToken cancellationToken = default(CancellationToken))
        {
            var completion = new TaskCompletion<ConnectResult>();
            // The cancellation token travels inside the command. If the command cannot be queued,
            // the task fails with ConnectionClosedException.
            Run(() => _commandBus.Send(new EstablishConnection(completion, cancellationToken)), completion.Fail);
            return completion.Task;
        }

        public Task<CloseResult> Close()
        {
            var completion = new TaskCompletion<CloseResult>();
            // The task is completed by Close(ConnectionClose) on the marshaller thread, with the
            // earlier result if the connection is already closing or closed.
            Run(() => _commandBus.Send(new ConnectionClose(CloseReason.ClosedByClient, completion)), completion.Fail);
            return completion.Task;
        }

        /// <summary>
        /// IsStopped is true before Start and after the marshaller's thread ends; only a running
        /// marshaller gets a Close.
        /// </summary>
        public void Dispose()
        {
            if (!_marshaller.IsStopped)
            {
                // Waits at most 5 s. If the close has not finished by then, disposal carries on
                // anyway.
                Close().Wait(TimeSpan.FromSeconds(5));
            }

            _timer.Stop();
            _marshaller.Stop();
            // The controllers are disposed only after the timer and the marshaller have been
            // stopped.
            _requests.Dispose();
            _messages.Dispose();
            _subscriptions.Dispose();
            _messageHandlers.Dispose();
        }

        public Task<EventSubscription<TEvent>> SubscribeTo<TEvent>(ISubscriptionEventHandler<TEvent> eventHandler) where TEvent : IEvent
        {
            var completion = new TaskCompletion<EventSubscription<TEvent>>();
            // A missing formatter fails the task at once, on the caller's thread, without queuing
            // anything.
            var formatter = _formatterResolver.ResolveForEvent<TEvent>();
            if (formatter == null)
            {
                completion.Fail(new FormatterNotFoundException($"No formatter is registered for event type '{typeof(TEvent).Name}'."));
                return completion.Task;
            }

            // The subscription gets the marshaller and command bus itself, along with the
            // completion that RegisterSubscription's handling finishes.
            var subscription = new Subscription<TEvent>(eventHandler, formatter, completion, _marshaller, _commandBus, _serializer, Settings);
            Run(() => _commandBus.Send(new RegisterSubscription(subscription)), completion.Fail);
            return completion.Task;
        }

        public Task HandleMessage<TMessage>(Action<TMessage> onMessage, Action<MessageHandlerDropReason, APIException> onHandlerDropped = null) where TMessage : IIncomingMessage
        {
            var completion = new TaskCompletion<VoidResult>();
            var formatter = _formatterResolver.ResolveForIncomingMessage<TMessage>();
            if (formatter == null)
            {
                completion.Fail(new FormatterNotFoundException($"No formatter is registered for message type '{typeof(TMessage).Name}'."));
                return completion.Task;
            }

            // onHandlerDropped may be null.
            var handler = new MessageReceiveHandler<TMessage>(onMessage, onHandlerDropped, completion, _marshaller, _commandBus, formatter, _serializer, Settings);
            Run(() => _commandBus.Send(new RegisterMessageHandler(handler)), completion.Fail);
            return completion.Task;
        }

        public Task SendMessage<TMessage>(TMessage message) where TMessage : IOutgoingMessage
        {
            var completion = new TaskCompletion<VoidResult>();
            var formatter = _formatterResolver.ResolveForOutgoingMessage<TMessage>();
            if (formatter == null)
            {
                completion.Fail(new FormatterNotFoundException($"No formatter is registered for message type '{typeof(TMessage).Name}'."));
                return completion.Task;
            }

            var operation = new OutgoingMessageOperation<TMessage>(message, completion, formatter, _serializer);
            Run(() => _commandBus.Send(new SendMessage(operation)), completion.Fail);
            return completion.Task;
        }

        /// <summary>
        /// The response type is fixed by the request's IOutgoingRequest&lt;TResponse&gt;. The
        /// operation completes the task with the reply or an error.
        /// </summary>
        public Task<TResponse> SendRequest<TRequest, TResponse>(TRequest request) where TRequest : IOutgoingRequest<TResponse>
        {
            var completion = new TaskCompletion<TResponse>();
            var formatter = _formatterResolver.ResolveForOutgoingRequest<TRequest, TResponse>();
            if (formatter == null)
            {
                completion.Fail(new FormatterNotFoundException($"No formatter is registered for request type '{typeof(TRequest).Name}'."));
                return completion.Task;
            }

            var operation = new OutgoingRequestOperation<TRequest, TResponse>(request, completion, formatter, _serializer);
            Run(() => _commandBus.Send(new SendRequest(operation)), completion.Fail);
            return completion.Task;
        }

        /// <summary>
        /// Queues the action on the connection's thread; fail is told when it cannot run.
        /// </summary>
        private void Run(Action action, Action<Exception> fail)
        {
            // notRun is built once and used two ways. Marshal gets it for a queued action that is
            // later dropped, and it is called here directly when Marshal returns false. After a
            // close it carries the recorded result, for example ConnectionError. With none
            // recorded, it falls back to ClosedByClient with the text 'Connection is disposed.'.
            var notRun = new Action(() => fail(new ConnectionClosedException(_closeResult ?? new CloseResult(CloseReason.ClosedByClient, "Connection is disposed."))));
            if (!_marshaller.Marshal(action, notRun))
            {
                notRun();
            }
        }

        /// <summary>
        /// Opens a new transport; the callbacks of an earlier one are ignored from here on.
        /// </summary>
        private void OpenTransport()
        {
            // Any current transport is closed and its id cleared first, so at most one transport's
            // callbacks are honoured.
            CloseTransport();

            var transportId = Guid.NewGuid();
            _transportId = transportId;

            // Transport callbacks run on the transport's threads. Post defers both creating and
            // publishing the event to the marshaller, where the id check runs. Example: transport
            // A reports closed after OpenTransport has made B. _transportId is B's id, so A's
            // event is dropped.
            void Post(Func<Messaging.EventBus.IEvent> createEvent)
            {
                _marshaller.Marshal(() =>
                {
                    if (_transportId == transportId)
                        _eventBus.Publish(createEvent());
                });
            }

            _transport = _transportFactory.Create(
                transportId,
                RemoteAddress,
                () => Post(() => new TransportOpened()),
                package => Post(() => new TransportPackageReceived(package)),
                error => Post(() => new TransportError(error)),
                (socketError, exception) => Post(() => new Events.TransportClosed(socketError, exception)));
        }

        /// <summary>
        /// Closing on purpose: the closed transport's callbacks are ignored.
        /// </summary>
        private void CloseTransport()
        {
            // The fields are cleared before Close is called, so every later callback from this
            // transport fails the id check in Post.
            var transport = _transport;
            _transport = null;
            _transportId = Guid.Empty;
            transport?.Close();
        }

        private void OnTransportClosed(Events.TransportClosed msg)
        {
            // The transport has already closed itself, so it is only forgotten here, not closed
            // again.
            _transport = null;
            Raise(TransportClosed, new TransportClosedEventArgs(msg.Exception));

            // ReconnectHandler, which ran first, turns a lost connection into a reconnect; with
            // reconnecting disabled it leaves the connection Connected, and it is closed here.
            if (_status == ConnectionStatus.Connected)
            {
                _commandBus.Send(new ConnectionClose(CloseReason.ConnectionError, $"Connection was terminated. Socket error: '{msg.SocketError}'."));
            }
        }

        private void Disconnect(CloseReason reason, string error)
        {
            // Acts only on a Connected connection; a repeated or late disconnect does nothing.
            if (_status != ConnectionStatus.Connected)
                return;

            _logger.Debug($"Disconnecting... Connection Id: '{Id:D}', Reason: '{reason}', Error: '{error}'");
            SetStatus(ConnectionStatus.Disconnecting);
            Raise(Disconnecting, new ConnectionEventArgs(RemoteAddress));
            // The transport is closed after Disconnecting is raised, and its later callbacks are
            // ignored.
            CloseTransport();

            var result = new CloseResult(reason, error);
            SetStatus(ConnectionStatus.Disconnected);
            // Publishing on the bus lets its handlers change the status synchronously before the
            // check below. User handlers are only queued to the thread pool, so they cannot do
            // this.
            _eventBus.Publish(new ConnectionDisconnected(result));
            Raise(Disconnected, new ConnectionDisconnectedEventArgs(RemoteAddress, result));

            // ReconnectHandler moved the connection to Reconnecting unless reconnecting is disabled.
            if (_status == ConnectionStatus.Disconnected)
            {
                _commandBus.Send(new ConnectionClose(reason, error));
            }
        }

        private void Close(ConnectionClose msg)
        {
            // A second close raises nothing again. It only completes its caller with the first
            // close's result, when one is recorded.
            if (_status == ConnectionStatus.Closed || _status == ConnectionStatus.Closing)
            {
                if (_closeResult.HasValue)
                    msg.Completion?.Complete(_closeResult.Value);
                return;
            }

            // The first available of: the given error, the socket error, a plain text. Example:
            // Error null and SocketError ConnectionReset give "Socket error: 'ConnectionReset'.".
            var description = msg.Error ?? (msg.SocketError != SocketError.Success ? $"Socket error: '{msg.SocketError}'." : "Connection closed.");
            var result = new CloseResult(msg.Reason, description);
            _logger.Debug($"Closing... Connection Id: '{Id:D}', {result}");

            SetStatus(ConnectionStatus.Closing);
            CloseTransport();
            // The result is stored before the status becomes Closed, so a later Close or Run finds
            // it.
            _closeResult = result;
            SetStatus(ConnectionStatus.Closed);
            // Stopping the timer ends the TimerTick events.
            _timer.Stop();

            // Bus handlers see ConnectionClosed first. The user's Closed event is then queued, and
            // the caller's task is completed last.
            _eventBus.Publish(new ConnectionClosed(result));
            Raise(Closed, new ConnectionClosedEventArgs(RemoteAddress, result));
            msg.Completion?.Complete(result);
        }

        /// <summary>
        /// The event's delegate is read when Raise is called. The user handler then runs on the
        /// thread pool, and an exception from it is logged and never reaches the marshaller thread.
        /// </summary>
        private void Raise<TArgs>(EventHandler<TArgs> handler, TArgs args)
        {
            if (handler == null)
                return;

            ThreadPoolDispatch.ExecuteAction(() =>
            {
                try
                {
                    handler(this, args);
                }
                catch (Exception e)
                {
                    _logger.Error($"Connection '{Id:D}' error in an application event handler.", e);
                }
            });
        }
    }
}
