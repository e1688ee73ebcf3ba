/*
 * Takes a connection from a connect request, through opening the transport and a protocol
 * handshake, to the connected state, handling retries, timeouts and cancellation on the way. An
 * EstablishConnection command starts the process. After that the handler reacts to transport
 * events and periodic TimerTick events from the event bus, and sends commands to open the
 * transport, send the handshake package and close the connection. While handshaking it sits in the
 * package pipeline and swallows every package except the matching connect response. The private
 * State field tracks the connect phase apart from the shared connection status, and reconnects
 * pass through the same handshake.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Authentication;
using Belretor.RENTEVAN.API.Common.Exceptions;
using Belretor.RENTEVAN.API.Core.Connection.Commands;
using Belretor.RENTEVAN.API.Core.Connection.Events;
using Belretor.RENTEVAN.API.Core.Connection.Time;
using Belretor.RENTEVAN.API.Core.Messaging.CommandBus;
using Belretor.RENTEVAN.API.Core.Messaging.EventBus;
using Belretor.RENTEVAN.API.Core.PackageHandling;
using Belretor.RENTEVAN.Common.Logging;
using Belretor.RENTEVAN.Common.Serialization;
using Belretor.RENTEVAN.Common.Threading;
using Belretor.RENTEVAN.Protocol.Core;
using Belretor.RENTEVAN.Protocol.Core.Dto;
using static Belretor.RENTEVAN.Protocol.Core.Dto.ConnectDtos;
using Belretor.RENTEVAN.Protocol.Core.Protocol;

namespace Belretor.RENTEVAN.API.Core.Connection.State
{
    internal class ConnectHandler : IPackageHandler
    {
        /// <summary>
        /// Message ids for the outgoing connect request and for the two possible server replies,
        /// accepted or error.
        /// </summary>
        private const ushort ConnectMessageId = CoreMessageId.CONNECT;
        private const ushort ConnectedMessageId = CoreMessageId.CONNECT_ACCEPTED;
        private const ushort ConnectFailedMessageId = CoreMessageId.CONNECT_ERROR;

        private readonly IConnectionAdapter _connection;

        private readonly IAuthenticationToken _authenticationToken;
        private readonly ConnectionSettings _settings;
        private readonly ITimeProvider _timeProvider;
        private readonly IEventBus _eventBus;
        private readonly ICommandBus _commandBus;
        private readonly ISerializer<byte[]> _serializer;
        private readonly ILogger _logger;

        /// <summary>
        /// Connect phase known only to this handler; it stays Connected after a successful connect
        /// even while the shared status moves to Reconnecting.
        /// </summary>
        private State _state;
        /// <summary>
        /// The caller's completion for the first connect. It is cleared once that connect succeeds,
        /// so later reconnect handshakes signal no caller.
        /// </summary>
        private TaskCompletion<ConnectResult> _completion;
        private CancellationToken _cancellationToken;
        /// <summary>
        /// Immutable snapshot of the attempt count and the time the current phase began; it is
        /// replaced, never mutated.
        /// </summary>
        private ConnectState _connectState;
        /// <summary>
        /// Holds the correlation id of the handshake in flight. A fresh id for each handshake lets
        /// replies to earlier attempts be ignored.
        /// </summary>
        private HandshakeState _handshakeState;

        /// <summary>
        /// Built once in the constructor, so every handshake, reconnects included, sends the same
        /// version and the same authentication token.
        /// </summary>
        private readonly byte[] _handshakePayload;
        private readonly string _version;

        private enum State
        {
            None,
            Connecting,
            Handshaking,
            Connected
        }

        public ConnectHandler(
            IConnectionAdapter connection,
            IAuthenticationToken authenticationToken,
            ConnectionSettings settings,
            ITimeProvider timeProvider,
            IEventBus eventBus,
            ICommandBus commandBus,
            ISerializer<byte[]> serializer,
            string version)
        {
            _connection = connection;
            _authenticationToken = authenticationToken;
            _settings = settings;
            _timeProvider = timeProvider;
            _eventBus = eventBus;
            _commandBus = commandBus;
            _serializer = serializer;
            _version = version;
            _logger = _settings.Log;

            eventBus.RegisterHandler<TransportOpened>(msg => TransportOpened());
            eventBus.RegisterHandler<TransportClosed>(msg => TransportClosed());
            eventBus.RegisterHandler<TimerTick>(msg => Tick());
            eventBus.RegisterHandler<ConnectionClosed>(msg => ConnectionClosed(msg.Result));

            commandBus.RegisterHandler<EstablishConnection>(msg => Connect(msg.Completion, msg.CancellationToken));

            // Starts at zero attempts so that the first Connect() records attempt 1.
            _connectState = new ConnectState(0, timeProvider.Get());
            _handshakeState = new HandshakeState(Guid.NewGuid());

            _handshakePayload = CreateHandshakePayload();
        }

        /// <summary>
        /// Handles EstablishConnection. Only a connection in Init status starts connecting; an
        /// active or closing connection fails the caller's completion instead, and an unknown
        /// status throws.
        /// </summary>
        private void Connect(TaskCompletion<ConnectResult> completion, CancellationToken cancellationToken)
        {
            _completion = completion;
            _cancellationToken = cancellationToken;

            switch (_connection.Status) {
                case ConnectionStatus.Init:
                    Connect();
                    break;
                case ConnectionStatus.Connecting:
                case ConnectionStatus.Connected:
                    _completion.Fail(new APIException($"Connection '{_connection.Id}' is already active."));
                    break;
                case ConnectionStatus.Disconnecting:
                case ConnectionStatus.Closing:
                case ConnectionStatus.Closed:
                    _completion.Fail(new APIException($"Connection '{_connection.Id}' is closing or already closed."));
                    break;
                default:
                    throw new APIException($"Unknown connection '{_connection.Id}' state: '{_connection.Status}'");
            }
        }

        /// <summary>
        /// Starts one connect attempt: it raises the attempt count, restarts the phase clock, marks
        /// the connection Connecting and asks for a new transport. The handshake follows from the
        /// TransportOpened event.
        /// </summary>
        private void Connect()
        {
            _state = State.Connecting;
            _connectState = new ConnectState(_connectState.Attempts + 1,  _timeProvider.Get());
            
            _logger.Debug($"Connecting... Connection Id: '{_connection.Id:D}', Remote Endpoint: '{_connection.RemoteAddress}'");

            _connection.SetStatus(ConnectionStatus.Connecting);
            _commandBus.Send(new ConnectionConnect());
            _commandBus.Send(new TransportOpen());
        }

        /// <summary>
        /// Runs on each TimerTick, and only while the connection is Connecting or Reconnecting.
        /// </summary>
        private void Tick()
        {
            if (_connection.Status != ConnectionStatus.Connecting
                && _connection.Status != ConnectionStatus.Reconnecting)
            {
                return;
            }

            var currentTimestamp = _timeProvider.Get();
            
            if (_state == State.Connecting || _state == State.Handshaking)
            {
                // Cancellation is noticed only here, so it takes effect at the next tick rather
                // than at once.
                if (_cancellationToken.IsCancellationRequested) {
                    _completion?.Cancel();

                    _commandBus.Send(new ConnectionClose(CloseReason.ClosedByClient, "Connecting has been cancelled."));

                    return;
                }

                // Nothing more happens until ConnectTimeout has passed since the phase clock was
                // last reset. A retry therefore waits for the larger of ConnectTimeout and
                // ConnectAttemptDelay: with 5 s and 2 s, the next attempt starts 5 s after the
                // last one.
                if (currentTimestamp - _connectState.Timestamp < _settings.ConnectTimeout) {
                    return;
                }
            }

            if (_state == State.Connecting
                && currentTimestamp - _connectState.Timestamp >= _settings.ConnectAttemptDelay)
            {
                // Restarts the phase clock without counting an attempt; Connect() below does the
                // counting.
                _connectState = new ConnectState(_connectState.Attempts, currentTimestamp);

                // Zero means no retries: the first attempt, counted as 1, fails as soon as its
                // timeout passes.
                if (_settings.MaxConnectAttempts == 0)
                {
                    _logger.Debug($"Connect attempts are disabled in settings for Connection Id: '{_connection.Id:D}'. Max Connect Attempts: '{_settings.MaxConnectAttempts}'");
                    
                    var error = $"Failed to connect and connection retries are disabled in settings.";
                    
                    _completion?.Fail(new ConnectionFailedException(error));
                    _commandBus.Send(new ConnectionClose(CloseReason.FailedToConnect, error));
                } 
                else if (_settings.MaxConnectAttempts > 0 && _connectState.Attempts >= _settings.MaxConnectAttempts)
                {
                    // With MaxConnectAttempts 3, Connect() has raised Attempts to 1, 2 and 3; at 3
                    // the limit is met and no fourth attempt is made. A negative limit never
                    // reaches this branch, so retries go on without end.
                    _state = State.None;
                    
                    _logger.Debug($"Connect attempts limit reached for Connection Id: '{_connection.Id:D}'. Max Connect Attempts: '{_settings.MaxConnectAttempts}', Actual Connect Attempts: '{_connectState.Attempts}'");
                    
                    _completion?.Fail(new ConnectionFailedException(_settings.MaxConnectAttempts));
                    _commandBus.Send(new ConnectionClose(CloseReason.FailedToConnect, $"Failed to connect after {_settings.MaxConnectAttempts} attempts."));
                }
                else
                {
                    _logger.Debug($"Attempting to connect for Connection Id: '{_connection.Id:D}'. Max Connect Attempts: '{_settings.MaxConnectAttempts}', Actual Connect Attempts: '{_connectState.Attempts}'");
                    // Retries from the Connecting state, which TransportClosed restores when the
                    // transport of an earlier attempt drops.
                    Connect();
                }
            }

            // Reached only after ConnectTimeout has passed since TransportOpened reset the clock,
            // which means the handshake reply is overdue.
            if (_state == State.Handshaking)
            {
                var error = $"Connect timout reached. Timeout: '{_settings.ConnectTimeout}'.";
                HandleHandshakeError(error);
                _logger.Debug($"Connect timout reached. Connection Id: '{_connection.Id:D}', Timeout: '{_settings.ConnectTimeout}'.");
                _commandBus.Send(new ConnectionClose(CloseReason.ConnectTimeout, error));
            }
        }

        /// <summary>
        /// Once the transport is up, the phase clock restarts so that the handshake timeout counts
        /// from now. Reconnect attempts come through here too, because Reconnecting status is
        /// accepted.
        /// </summary>
        private void TransportOpened()
        {
            if (_connection.Status != ConnectionStatus.Connecting
                && _connection.Status != ConnectionStatus.Reconnecting)
            {
                return;
            }
            
            _connectState = new ConnectState(_connectState.Attempts, _timeProvider.Get());
            
            Handshake();
        }

        /// <summary>
        /// If the transport drops during a first connect or its handshake, the handler goes back to
        /// Connecting, so the first tick after the timeout retries. During a reconnect the status
        /// is Reconnecting and nothing changes here.
        /// </summary>
        private void TransportClosed()
        {
            if (_connection.Status == ConnectionStatus.Connecting)
            {
                _state = State.Connecting;
            }
        }

        /// <summary>
        /// Fails the caller's completion only if the close came before the connect finished.
        /// </summary>
        private void ConnectionClosed(CloseResult result)
        {
            if (_state == State.Connecting || _state == State.Handshaking)
            {
                _completion?.Fail(new ConnectionClosedException(result));
            }
        }

        /// <summary>
        /// Serializes the connect request with the version and a token. The token comes from the
        /// authentication token object when one is present and is null otherwise.
        /// </summary>
        private byte[] CreateHandshakePayload()
        {
            string token = null;
            
            if (_authenticationToken != null)
            {
                token = _authenticationToken.CreateToken();
            }

            var package = new Belretor.RENTEVAN.Protocol.Core.Dto.ConnectDtos.Connect(_version, token);
            
            return _serializer.Serialize(package, null);
        }

        /// <summary>
        /// Switches to Handshaking before sending, so that HandlePackage can match the reply.
        /// </summary>
        private void Handshake()
        {
            _state = State.Handshaking;
            
            _handshakeState = new HandshakeState(Guid.NewGuid());
            
            var package = new MessagePackage(ConnectMessageId, _handshakeState.HandshakeId, _handshakePayload);
            
            _commandBus.Send(new SendPackage(package));
        }

        /// <summary>
        /// Package-pipeline step. Outside the handshake every package passes to next; during it
        /// none do. Only CONNECT_ACCEPTED or CONNECT_ERROR carrying the current handshake's
        /// correlation id is acted on, and anything else is logged and dropped.
        /// </summary>
        public void HandlePackage(MessagePackage package, Action<MessagePackage> next)
        {
            if (_state == State.Handshaking)
            {
                if (package.MessageId == ConnectedMessageId || package.MessageId == ConnectFailedMessageId) {
                    if (_handshakeState.HandshakeId == package.CorrelationId) {

                        if (package.MessageId == ConnectFailedMessageId)
                        {
                            // The error reply is deserialized to report the server's reason and
                            // error text, after which the connect fails and the connection is
                            // closed.
                            var responsePackage = _serializer.Deserialize<ConnectError>(package.Data, out _);

                            var error = $"Connection rejected by the server. Reason:' {responsePackage.Reason}', Error: '{responsePackage.Error}'";
                            
                            HandleHandshakeError(error);
                            _commandBus.Send(new ConnectionClose(CloseReason.ConnectError, error));
                        }
                        else
                        {
                            var responsePackage = _serializer.Deserialize<ConnectConfirm>(package.Data, out _);
                            
                            // The server version from the accept reply becomes the connect result.
                            Connected(new ConnectResult(responsePackage.Version));
                        }
                    } else {
                        _logger.Debug($"IGNORED: Connect response received, but is not our response. Message Type '{package.MessageId}', Correlation Id: [{package.CorrelationId:D}].");
                    }
                } else {
                    _logger.Debug($"IGNORED: Package received during connect stage, but is not connect response. Message Type '{package.MessageId}', Correlation Id: [{package.CorrelationId:D}].");
                }
            }
            else
            {
                next(package);
            }
        }

        /// <summary>
        /// Resets the phase so that later ticks do no more timeout handling. During a reconnect the
        /// completion is null, so only the state changes.
        /// </summary>
        private void HandleHandshakeError(string error)
        {
            _state = State.None;
            
            if (_completion != null) {
                _completion.Fail(new ConnectionFailedException(error));
            }
        }

        /// <summary>
        /// Connecting status means the first connect, so the caller's completion is completed and
        /// then dropped. Any other status is a reconnect, which only restores Connected. Both paths
        /// publish ConnectionEstablished, which ReconnectHandler uses to reset its attempt count.
        /// </summary>
        private void Connected(ConnectResult result)
        {
            _state = State.Connected;

            if (_connection.Status == ConnectionStatus.Connecting)
            {
                _connection.SetStatus(ConnectionStatus.Connected);
                _eventBus.Publish(new ConnectionEstablished());
                
                if (_completion != null)
                {
                    _completion.Complete(result);
                    _completion = null;
                }
            }
            else
            {
                //reconnect scenario
                _connection.SetStatus(ConnectionStatus.Connected);
                _eventBus.Publish(new ConnectionEstablished());
            }
        }

        private class HandshakeState
        {
            public readonly Guid HandshakeId; 
            
            public HandshakeState(Guid handshakeId)
            {
                HandshakeId = handshakeId;
            }
        }

        /// <summary>
        /// Attempts counts connect attempts since construction; Timestamp is the time provider's
        /// reading when the current phase began.
        /// </summary>
        private class ConnectState
        {
            public readonly int Attempts;
            public readonly TimeSpan Timestamp;

            public ConnectState(int attempts, TimeSpan timestamp)
            {
                Attempts = attempts;
                Timestamp = timestamp;
            }
        }
    }
}
