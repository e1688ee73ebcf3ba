/*
 * Adds regex-based message routing on top of a transport client. Connect passes the caller's
 * settings to the transport but sets the incoming-message callback to the client's own dispatcher.
 * The dispatcher sends each message to the handlers registered through AddMessageListener.
 * Sending, connection queries and shutdown are passed straight to the transport. The transport's
 * connected event is raised again as this client's own event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Veltelio.SmuxClient.Contracts;
using Veltelio.Utils.CommonStd.Logging;
using Veltelio.Utils.CommonStd.Threading;

namespace Veltelio.SmuxClient.Implementation
{
    public class SmuxMessageClient : ISmuxMessageClient
    {
        private readonly ISmuxTransportClient _transportClient;
        private readonly SlimLockable<List<MessageListenerContainer>> _incomingListeners = new SlimLockable<List<MessageListenerContainer>>(new List<MessageListenerContainer>());

        public SmuxMessageClient(ISmuxTransportClient transportClient)
        {
            _transportClient = transportClient;

            // Subscribed once per instance; the null-conditional call means a connect with no
            // subscribers does nothing here.
            _transportClient.OnConnected += () =>
            {
                OnConnected?.Invoke();
            };
        }

        private async Task IncomingMessageListener(SmuxMessage message)
        {
            // The read lock is held only while the matching listeners are copied, so handlers run
            // without it and listeners added meanwhile do not wait for the dispatch.
            List<MessageListenerContainer> listeners;
            using (_incomingListeners.GetReadLock())
            {
                listeners = _incomingListeners.Value.Where(x => x.MessageRegex.IsMatch(message.Message)).ToList();
            }
            // Matching handlers are awaited one at a time in registration order. For example, with
            // "^ping" added before ".*", a "ping" message runs the first handler and then the
            // second. A message that matches no regex is dropped.
            foreach (var listener in listeners)
            {
                try
                {
                    await listener.MessageHandler.Invoke(message);
                }
                catch (Exception e)
                {
                    // Logging the error here lets the remaining handlers still run after one
                    // fails.
                    Logger.Error($"Fails handling message:" +
                                 $" {message.Message} Handler: {listener.MessageRegex} Error: {e.Message} OperationId: {message.OperationId} StackTrace: {e.StackTrace}");
                }

            }
        }

        public Task<bool> SendMessage(SmuxMessage message)
        {
            return _transportClient.SendMessage(message);
        }

        public Task<ConnectedResponse> GetCurrentConnection()
        {
            return _transportClient.GetCurrentConnection();
        }

        public bool IsConnected => _transportClient.IsConnected;

        public Task Shutdown()
        {
            return _transportClient.Shutdown();
        }

        public event ConnectedHandler OnConnected;

        public Task Connect(ConnectRequest request)
        {
            // The caller's own OnConnected and OnDisconnected callbacks go to the transport
            // unchanged, apart from the event raised above.
            return _transportClient.Connect(new ConnectTransportRequest
            {
                Type = request.Type,
                Host = request.Host,
                OnConnected = request.OnConnected,
                OnDisconnected = request.OnDisconnected,
                Port = request.Port,
                Secret = request.Secret,
                Token = request.Token,
                ProjectId = request.ProjectId,
                OnMessage = IncomingMessageListener
            });
        }

        /// <summary>
        /// Duplicates are not checked, so registering the same pair twice runs the handler twice. A
        /// dispatch that has already copied the list does not see the new listener.
        /// </summary>
        public Task AddMessageListener(Regex messageRegex, Func<SmuxMessage, Task> messageHandler)
        {
            using (_incomingListeners.GetWriteLock())
            {
                _incomingListeners.Value.Add(new MessageListenerContainer(messageRegex, messageHandler));
            }

            return Task.CompletedTask;
        }


        /// <summary>
        /// Holds the regex and its handler, which cannot be changed after construction.
        /// </summary>
        private class MessageListenerContainer
        {
            public MessageListenerContainer(Regex messageRegex, Func<SmuxMessage, Task> messageHandler)
            {
                MessageHandler = messageHandler;
                MessageRegex = messageRegex;
            }

            internal Regex MessageRegex { get;  }
            internal Func<SmuxMessage, Task> MessageHandler { get; }
        }
    }
}
