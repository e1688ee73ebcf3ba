// Stands in for the backend server (device gateway, RENTEVAN protocol) that the RENTEVAN API client and the
// host's ClientWrapper talk to: the program's own TcpAcceptor on 127.0.0.1, framed packages
// (MessagePackage, protobuf DTOs), the session (connect key, heartbeats), subscriptions and the
// requests answered from a BackendStore.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Belretor.RENTEVAN.Common.Logging;
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.Protocol.Core.Dto;
using Belretor.RENTEVAN.Protocol.Core.Protocol;
using Belretor.RENTEVAN.Serialization.Protobuf;
using Belretor.RENTEVAN.Transport.Common;
using Belretor.RENTEVAN.Transport.Tcp;
using static Belretor.RENTEVAN.Protocol.Core.Dto.ConnectDtos;
using static Belretor.RENTEVAN.Protocol.Core.Dto.SubscriptionDtos;

namespace Stubs.Backend
{
    public class BackendServer : IDisposable
    {
        /// <summary>
        /// Answers a request of one message id: the response package, or null for no answer.
        /// </summary>
        public delegate MessagePackage RequestHandler(BackendSession session, MessagePackage request);

        private readonly Dictionary<ushort, RequestHandler> _handlers = new Dictionary<ushort, RequestHandler>();
        private readonly List<BackendSession> _sessions = new List<BackendSession>();
        private readonly Action<string> _log;
        private TcpAcceptor _acceptor;

        public BackendServer(BackendStore store, Action<string> log = null)
        {
            Store = store;
            _log = log ?? (_ => { });

            Handle(CoreMessageId.CONNECT, Connect);
            Handle(CoreMessageId.HEARTBEAT_REQUEST, (session, request) => new MessagePackage(CoreMessageId.HEARTBEAT_RESPONSE, request.CorrelationId));
            Handle(CoreMessageId.SUBSCRIBE, Subscribe);
            Handle(CoreMessageId.UNSUBSCRIBE, Unsubscribe);
            DeviceRequests.Register(this);
            ControlRequests.Register(this);
            InfoRequests.Register(this);
        }

        public BackendStore Store { get; }
        public ProtobufSerializer Serializer { get; } = new ProtobufSerializer();
        public int Port { get; private set; }

        /// <summary>
        /// While set, nothing received is answered (the connections stay open).
        /// </summary>
        public bool Silent { get; set; }

        public void Handle(ushort requestId, RequestHandler handler)
        {
            _handlers[requestId] = handler;
        }

        /// <summary>
        /// Listens on 127.0.0.1:port; port 0 takes a free one.
        /// </summary>
        public void Start(int port) => Start(port, IPAddress.Loopback);

        /// <summary>
        /// Listens on address:port, another loopback address when the port is a fixed one; port 0
        /// takes a free one.
        /// </summary>
        public void Start(int port, IPAddress address)
        {
            if (port == 0)
            {
                var probe = new TcpListener(address, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }

            Port = port;
            _acceptor = new TcpAcceptor(new IPEndPoint(address, port), new TcpSettings { BufferSize = 524288 },
                new TlsServerSettings(false, null, null), new LogLogger(_log));
            _acceptor.Start(Accept);
            _log($"backend: listening on {address}:{port}");
        }

        public void Stop()
        {
            _acceptor?.Stop();
            DropConnections();
        }

        public void Dispose()
        {
            Stop();
        }

        /// <summary>
        /// Closes every open connection, as a server that went away would.
        /// </summary>
        public void DropConnections()
        {
            foreach (var session in Sessions())
            {
                session.Connection.Close();
            }
        }

        public int ConnectedSessions => Sessions().Count(s => s.Authenticated);

        /// <summary>
        /// Sends the event to every subscription to eventId: the package carries messageId and the
        /// subscription id as correlation id. Returns how many subscriptions got it.
        /// </summary>
        public int Push<TDto>(ushort messageId, ushort eventId, TDto dto)
        {
            var data = Serializer.Serialize(dto);
            var sent = 0;
            foreach (var session in Sessions())
            {
                foreach (var subscriptionId in session.SubscriptionsTo(eventId))
                {
                    session.Send(new MessagePackage(messageId, subscriptionId, data));
                    sent++;
                }
            }

            _log($"backend: pushed event {eventId} (message {messageId}) to {sent} subscription(s)");
            return sent;
        }

        public int Push<TDto>(ushort messageId, SubscriptionEventType eventType, TDto dto)
        {
            return Push(messageId, (ushort)eventType, dto);
        }

        public T Read<T>(MessagePackage request)
        {
            return Serializer.Deserialize<T>(request.Data, out _);
        }

        public MessagePackage Reply<TDto>(MessagePackage request, ushort responseId, TDto dto)
        {
            return new MessagePackage(responseId, request.CorrelationId, Serializer.Serialize(dto));
        }

        public MessagePackage Error(MessagePackage request, string message, ushort messageId = CoreMessageId.ERROR)
        {
            return new MessagePackage(messageId, request.CorrelationId, Serializer.Serialize(new ErrorDto(message, null)));
        }

        private List<BackendSession> Sessions()
        {
            lock (_sessions)
            {
                return _sessions.ToList();
            }
        }

        private void Accept(ITransportConnection connection)
        {
            var session = new BackendSession(connection);
            lock (_sessions)
            {
                _sessions.Add(session);
            }

            connection.ConnectionClosed += (c, error, exception) =>
            {
                lock (_sessions)
                {
                    _sessions.Remove(session);
                }
            };
            _log($"backend: connection {connection.Id:D} accepted");
            connection.RegisterReceiveCallback((c, data) => Receive(session, data));
        }

        private void Receive(BackendSession session, ArraySegment<byte> data)
        {
            if (Silent)
                return;

            MessagePackage request;
            try
            {
                request = MessagePackage.FromArraySegment(data);
            }
            catch (Exception e)
            {
                _log($"backend: unreadable package ({e.Message}), connection closed");
                session.Connection.Close();
                return;
            }

            MessagePackage response;
            if (!session.Authenticated && request.MessageId != CoreMessageId.CONNECT && request.MessageId != CoreMessageId.HEARTBEAT_REQUEST)
            {
                response = Error(request, "Connect first.", CoreMessageId.NOT_AUTHORIZED);
            }
            else if (_handlers.TryGetValue(request.MessageId, out var handler))
            {
                try
                {
                    lock (Store)
                    {
                        response = handler(session, request);
                    }
                }
                catch (Exception e)
                {
                    response = Error(request, $"Request {request.MessageId} failed: {e.Message}");
                }
            }
            else
            {
                response = Error(request, $"Request {request.MessageId} is not supported.");
            }

            if (request.MessageId != CoreMessageId.HEARTBEAT_REQUEST)
                _log($"backend: {request.MessageId} -> {(response == null ? "-" : response.MessageId.ToString())}");

            if (response != null)
                session.Send(response);
        }

        private MessagePackage Connect(BackendSession session, MessagePackage request)
        {
            var connect = Serializer.Deserialize<Connect>(request.Data, out _);
            if (string.IsNullOrEmpty(connect.AuthenticationToken) || connect.AuthenticationToken != Store.Key)
            {
                var reason = string.IsNullOrEmpty(connect.AuthenticationToken) ? ConnectErrorReason.NotAuthenticated : ConnectErrorReason.AuthenticationFailed;
                return new MessagePackage(CoreMessageId.CONNECT_ERROR, request.CorrelationId,
                    Serializer.Serialize(new ConnectError(reason, "The connect key is not accepted.")));
            }

            session.Authenticated = true;
            return new MessagePackage(CoreMessageId.CONNECT_ACCEPTED, request.CorrelationId,
                Serializer.Serialize(new ConnectConfirm(Store.ServerVersion)));
        }

        private MessagePackage Subscribe(BackendSession session, MessagePackage request)
        {
            var subscribe = Serializer.Deserialize<Subscribe>(request.Data, out _);
            if (!Enum.IsDefined(typeof(SubscriptionEventType), subscribe.EventId))
            {
                return new MessagePackage(CoreMessageId.SUBSCRIPTION_DROPPED, request.CorrelationId,
                    Serializer.Serialize(new SubscriptionDropped(SubscriptionDropped.SubscriptionDropReason.MessageNotSupported)));
            }

            session.Subscribe(subscribe.SubscriptionId, subscribe.EventId);
            return new MessagePackage(CoreMessageId.SUBSCRIBED, request.CorrelationId);
        }

        private MessagePackage Unsubscribe(BackendSession session, MessagePackage request)
        {
            var unsubscribe = Serializer.Deserialize<Unsubscribe>(request.Data, out _);
            session.Unsubscribe(unsubscribe.SubscriptionId);
            return new MessagePackage(CoreMessageId.SUBSCRIPTION_DROPPED, request.CorrelationId,
                Serializer.Serialize(new SubscriptionDropped(SubscriptionDropped.SubscriptionDropReason.Unsubscribed)));
        }

        private class LogLogger : ILogger
        {
            private readonly Action<string> _log;

            public LogLogger(Action<string> log)
            {
                _log = log;
            }

            public void Debug(string message) => _log(message);
            public void Error(string message, Exception exception = null) => _log($"{message} {exception?.Message}");
            public void Warning(Exception exception) => _log(exception.Message);
        }
    }

    /// <summary>
    /// One client connection: whether it connected with the key, and its subscriptions.
    /// </summary>
    public class BackendSession
    {
        private readonly Dictionary<Guid, ushort> _subscriptions = new Dictionary<Guid, ushort>();

        public BackendSession(ITransportConnection connection)
        {
            Connection = connection;
        }

        public ITransportConnection Connection { get; }
        public bool Authenticated { get; set; }

        public void Send(MessagePackage package)
        {
            Connection.Send(package.ToArraySegment());
        }

        public void Subscribe(Guid subscriptionId, ushort eventId)
        {
            lock (_subscriptions)
            {
                _subscriptions[subscriptionId] = eventId;
            }
        }

        public void Unsubscribe(Guid subscriptionId)
        {
            lock (_subscriptions)
            {
                _subscriptions.Remove(subscriptionId);
            }
        }

        public List<Guid> SubscriptionsTo(ushort eventId)
        {
            lock (_subscriptions)
            {
                return _subscriptions.Where(s => s.Value == eventId).Select(s => s.Key).ToList();
            }
        }
    }
}
