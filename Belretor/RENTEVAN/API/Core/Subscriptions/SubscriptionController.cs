/*
 * Tracks the subscriptions of one connection and drives their subscribe and unsubscribe requests.
 * Register and drop commands queue operations. Execute runs on each timer tick and after
 * scheduling; while the connection is connected it moves queued operations into the active set, up
 * to MaxConcurrentRequests, and sends their packages. Incoming packages are matched by correlation
 * id to a subscription or an active operation, and the result reported by the subscription decides
 * whether the operation finishes, is retried or is followed by an unsubscribe. Connection events
 * resubscribe, unsubscribe locally, or close and drop everything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belretor.RENTEVAN.API.Core.Connection;
using Belretor.RENTEVAN.API.Core.Connection.Commands;
using Belretor.RENTEVAN.API.Core.Connection.Events;
using Belretor.RENTEVAN.API.Core.Connection.Time;
using Belretor.RENTEVAN.API.Core.Messaging.CommandBus;
using Belretor.RENTEVAN.API.Core.Messaging.EventBus;
using Belretor.RENTEVAN.API.Core.PackageHandling;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Common.Extensions.Time;
using Belretor.RENTEVAN.Common.Logging;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Exceptions;
using Belretor.RENTEVAN.API.Common.Subscriptions;
using Belretor.RENTEVAN.Protocol.Core.Protocol;

namespace Belretor.RENTEVAN.API.Core.Subscriptions {
    internal class SubscriptionController : IPackageHandler, IDisposable {
        private readonly IConnectionAdapter _connection;
        private readonly ITimeProvider _timeProvider;
        private readonly ICommandBus _commandBus;
        private readonly IEventBus _eventBus;
        private readonly ILogger _logger;
        private readonly ConnectionSettings _settings;
        /// <summary>
        /// FIFO of operations not yet sent; Execute drains it in order.
        /// </summary>
        private readonly Queue<SubscriptionOperation> _pendingOperations;
        /// <summary>
        /// Sent operations awaiting a reply, keyed by operation id. That id is passed to the
        /// package builders and is looked up by the correlation id of incoming packages.
        /// </summary>
        private readonly Dictionary<Guid, SubscriptionOperation> _activeOperations;
        /// <summary>
        /// Every accepted subscription, keyed by its own id; HandlePackage also matches correlation
        /// ids against these keys.
        /// </summary>
        private readonly Dictionary<Guid, ISubscription> _subscriptions;
        /// <summary>
        /// Set once by Close and never reset; after that, new subscriptions are dropped at once and
        /// reconnects are ignored.
        /// </summary>
        private bool _closed;
        /// <summary>
        /// Zero means no timeout check has run yet; the first CheckTimeouts call only records the
        /// time.
        /// </summary>
        private TimeSpan _lastTimeoutTimestamp = TimeSpan.Zero;

        public SubscriptionController(IConnectionAdapter connection, ITimeProvider timeProvider, ICommandBus commandBus, IEventBus eventBus) {
            _connection = connection;
            _timeProvider = timeProvider;
            _commandBus = commandBus;
            _eventBus = eventBus;
            _settings = _connection.Settings;
            _logger = _settings.Log;
            _pendingOperations = new Queue<SubscriptionOperation>();
            _activeOperations = new Dictionary<Guid, SubscriptionOperation>();
            _subscriptions = new Dictionary<Guid, ISubscription>();

            // The controller has no timer of its own: commands and bus events feed its private
            // handlers, and TimerTick is what drives Execute, and through it the timeout checks.
            _commandBus.RegisterHandler<RegisterSubscription>(msg => ScheduleSubscribe(msg.Subscription));
            _commandBus.RegisterHandler<DropSubscription>(msg => ScheduleDrop(msg.Id, msg.Reason, msg.Exception));

            _eventBus.RegisterHandler<TimerTick>(msg => Execute());
            _eventBus.RegisterHandler<ConnectionEstablished>(msg => Subscribe());
            _eventBus.RegisterHandler<ConnectionDisconnected>(msg => Unsubscribe());
            _eventBus.RegisterHandler<ConnectionClosed>(msg => Close(new ConnectionClosedException(msg.Result)));
        }

        private void ScheduleSubscribe(ISubscription subscription) {
            // Checks run in this order: closed controller, disconnected or closed connection,
            // subscription limit, pending-queue limit. The first one that fails drops the
            // subscription, which is then never stored.
            if (_closed) {
                subscription.Drop(SubscriptionDropReason.ConnectionClosed);
                _logger.Debug($"Subscription '{subscription.Id}' failed to schedule subscribe operation due to closed connection.");
                return;
            }

            // Other statuses that are not Connected are accepted; the operation waits in the queue
            // until Execute runs while connected.
            if (_connection.Status == ConnectionStatus.Disconnected || _connection.Status == ConnectionStatus.Closed) {
                subscription.Drop(SubscriptionDropReason.ConnectionClosed, new NotConnectedException("Connection is not established."));
                return;
            }

            // The limit counts stored subscriptions, including ones still subscribing. For
            // example, with MaxSubscriptions 10 and 10 already stored, the 11th is dropped with
            // QueueFullException.
            if (_subscriptions.Count >= _settings.MaxSubscriptions) {
                var message = $"Failed to enqueue subscription. Maximum active subscriptions limit reached. Max Subscriptions: '{_settings.MaxSubscriptions}'";
                subscription.Drop(SubscriptionDropReason.SubscribingError, new QueueFullException(message));
                _logger.Error(message);
                return;
            }

            if (_pendingOperations.Count >= _settings.MaxPendingRequests) {
                var message = $"Failed to enqueue subscription. Pending subscription queue is full. Max Pending Operations: '{_settings.MaxPendingRequests}'";
                subscription.Drop(SubscriptionDropReason.SubscribingError, new LimitReachedException(message));
                _logger.Error(message);
                return;
            }

            // After queuing and storing, Execute tries to send at once, which does nothing unless
            // connected.
            EnqueueSubscribeOperation(subscription);
            _subscriptions.Add(subscription.Id, subscription);
            _logger.Debug($"Subscription '{subscription.Id}' Scheduled [{subscription}]");

            Execute();
        }

        private void ScheduleDrop(Guid subscriptionId, SubscriptionDropReason reason, APIException exception) {
            // Ids that are not stored are ignored.
            if (!_subscriptions.TryGetValue(subscriptionId, out var subscription)) {
                return;
            }

            // A closed controller has nothing to send on, so the subscription is dropped and
            // forgotten locally.
            if (_closed) {
                subscription.Drop(reason);
                RemoveSubscription(subscriptionId);
                _logger.Error($"Failed to schedule subscription '{subscription.Id}' unsubscribe operation due to closed connection. Subscription - [{subscription}]");
                return;
            }

            // The subscription stays stored until a FinishUnsubscribe reply removes it, so server
            // responses can still be matched to it.
            EnqueueUnsubscribeOperation(subscription);

            var message = $"Scheduled Subscription Drop for Subscription Id: '{subscriptionId:D}', Reason: '{reason}'";
            if (exception != null) {
                _logger.Error(message, exception);
            } else {
                _logger.Debug(message);
            }

            // The drop is applied after the unsubscribe is queued, passing along the caller's
            // exception, if any.
            subscription.Drop(reason, exception);

            Execute();
        }

        private void Execute() {
            // Nothing is sent and no timeouts are checked unless connected; queued operations wait
            // for a later tick or a reconnect.
            if (_connection.Status != ConnectionStatus.Connected) {
                return;
            }

            // Timeouts are processed first, so overdue operations leave the active set and retries
            // are re-queued before new sends fill the free slots.
            CheckTimeouts();

            // Example: with MaxConcurrentRequests 5, 3 active and 4 pending, two are sent and two
            // stay queued.
            while (_pendingOperations.Count > 0 && _activeOperations.Count < _settings.MaxConcurrentRequests) {
                var operation = _pendingOperations.Dequeue();
                // The timestamp is refreshed at send time, so the timeout is measured from the
                // last send and not from creation.
                operation.SetUpdated(DateTime.UtcNow);
                var subscription = operation.Subscription;
                var package = operation.CreatePackage();
                // A null package drops the subscription with SubscribingError; the operation is
                // discarded and the loop moves on.
                if (package == null) {
                    var message = $"Subscription '{subscription.Id}' produced null tcp package. Operation id '{operation.Id}', Subscription: [{subscription}]. Cannot execute request.";
                    subscription.Drop(SubscriptionDropReason.SubscribingError, new APIException(message));
                    _logger.Error(message);
                    continue;
                }

                // The operation becomes active before its package is sent, keyed by the id the
                // package was built with.
                _activeOperations.Add(operation.Id, operation);
                _commandBus.Send(new SendPackage(package));
            }
        }

        public void HandlePackage(MessagePackage package, Action<MessagePackage> next) {
            var correlationId = package.CorrelationId;

            // Subscription ids are checked first, then active operation ids; a package that
            // matches neither goes on to the next handler untouched.
            if (!_subscriptions.TryGetValue(correlationId, out var subscription)) {
                if (!_activeOperations.TryGetValue(correlationId, out var activeOperation)) {
                    next(package);
                    return;
                }

                subscription = activeOperation.Subscription;
            }

            // The subscription decides the outcome; the controller only updates its own
            // bookkeeping.
            var result = subscription.ProcessIncomingPackage(package);
            switch (result) {
                case SubscriptionOperationResult.FinishSubscribe:
                    RemoveActiveOperation(correlationId);
                    _logger.Debug($"Subscription '{subscription.Id}' subscribe operation completed.");
                    break;

                case SubscriptionOperationResult.FinishUnsubscribe:
                    RemoveActiveOperation(correlationId);
                    // Within this method, an unsubscribe completion is the only result that
                    // removes the subscription from the controller.
                    RemoveSubscription(subscription.Id);
                    _logger.Debug($"Subscription '{subscription.Id}' unsubscribe operation completed.");
                    break;

                case SubscriptionOperationResult.Drop:
                    // A new unsubscribe operation is queued but not sent until the next Execute;
                    // the active entry is left as it is.
                    EnqueueUnsubscribeOperation(subscription);
                    _logger.Debug($"Subscription '{subscription.Id}' unsubscribe scheduled.");
                    break;

                case SubscriptionOperationResult.Retry:
                    // The retry looks up an active operation by correlation id; a package matched
                    // only by subscription id finds none, and nothing is retried.
                    RetrySubscriptionOperation(correlationId);
                    _logger.Debug($"Subscription '{subscription.Id}' scheduled for retry.");
                    break;

                case SubscriptionOperationResult.Nothing:
                    // do nothing. expect further response, or call to drop
                    break;

                default:
                    // An unknown result value throws out of the package pipeline.
                    throw new ArgumentOutOfRangeException(nameof(SubscriptionOperationResult), result, "Enum value out of range.");
            }
        }

        private void Subscribe() {
            if (_closed) {
                _logger.Debug($"Can not re-connect subscriptions due to closed connection.");
                return;
            }

            // Runs on ConnectionEstablished: each stored subscription restarts, and only those
            // that then report Subscribing get a new subscribe operation before Execute sends
            // them.
            foreach (var subscription in _subscriptions.Values) {
                subscription.Subscribe();
                if (subscription.Status == SubscriptionStatus.Subscribing) {
                    EnqueueSubscribeOperation(subscription);
                }
            }

            Execute();
        }

        private void Unsubscribe() {
            // Runs on disconnect: each subscription is told to unsubscribe locally, no packages
            // are queued, and all collections are kept for resubscribing.
            foreach (var subscription in _subscriptions.Values) {
                subscription.Unsubscribe();
            }
        }

        private void Close(APIException exception) {
            // _closed makes repeat calls do nothing. The first call drops the subscriptions behind
            // every active and pending operation, then every stored subscription, all with the
            // given exception, and clears all three collections; a subscription found in more than
            // one collection receives Drop more than once.
            if (_closed) {
                return;
            }

            _closed = true;
            _logger.Debug($"Dropping all subscriptions. Connection was closed.");

            foreach (var activeOperation in _activeOperations.Values) {
                activeOperation.Subscription.Drop(SubscriptionDropReason.ConnectionClosed, exception);
            }
            _activeOperations.Clear();

            foreach (var pendingOperation in _pendingOperations) {
                pendingOperation.Subscription.Drop(SubscriptionDropReason.ConnectionClosed, exception);
            }
            _pendingOperations.Clear();

            foreach (var subscription in _subscriptions.Values) {
                subscription.Drop(SubscriptionDropReason.ConnectionClosed, exception);
            }
            _subscriptions.Clear();
        }

        public void Dispose() {
            // Disposal goes through the same Close path, with an ObjectDisposedException as the
            // inner exception.
            Close(new APIException("Connection is closed.", new ObjectDisposedException("SubscriptionController")));
        }

        private void CheckTimeouts() {
            var now = _timeProvider.Get();
            if (_lastTimeoutTimestamp == TimeSpan.Zero) {
                _lastTimeoutTimestamp = now;
                return;
            }

            // Scans run at most once per RequestTimeoutCheckPeriod. For example, with a 1 s period
            // and ticks every 200 ms, a scan happens on about every fifth tick.
            if (now - _lastTimeoutTimestamp < _settings.RequestTimeoutCheckPeriod) {
                return;
            }

            _lastTimeoutTimestamp = now;
            // Matches are collected and acted on after the loop, because removing entries from
            // _activeOperations while enumerating its Values would throw.
            var retryOperations = new List<SubscriptionOperation>();
            var dropOperations = new List<SubscriptionOperation>();

            foreach (var operation in _activeOperations.Values) {
                // Age is measured with DateTime.UtcNow against the send time set by Execute, while
                // the check period uses the time provider. With RequestTimeout at 5 s, an
                // operation sent at t is overdue only after t + 5 s.
                if (DateTime.UtcNow - operation.Updated > _settings.RequestTimeout) {
                    // FailOnNoServerResponse takes precedence over retries: the subscription is
                    // dropped on its first timeout.
                    if (_settings.FailOnNoServerResponse) {
                        var message = $"Subscription '{operation.Subscription.Id}' operation timed out. RequestTimeout: '{_settings.RequestTimeout}', " +
                                      $"FailOnNoServerResponse: '{_settings.FailOnNoServerResponse}', Subscription: [{operation}]";
                        operation.Subscription.Drop(SubscriptionDropReason.SubscribingError, new RequestTimeoutException(message));
                        _logger.Error(message);
                        dropOperations.Add(operation);
                        continue;
                    }

                    // Zero retries likewise drops the subscription on its first timeout.
                    if (_settings.MaxRequestRetries == 0) {
                        var message = $"Subscription '{operation.Subscription.Id}' operation timed out. Operation retries disabled." +
                                      $"RequestTimeout: '{_settings.RequestTimeout}', MaxRequestRetries: '{_settings.MaxRequestRetries}', Subscription: [{operation}]";
                        operation.Subscription.Drop(SubscriptionDropReason.SubscribingError, new RequestTimeoutException(message));
                        _logger.Error(message);
                        dropOperations.Add(operation);
                        continue;
                    }

                    // Any other overdue operation is retried, where the retry limit may still drop
                    // it.
                    retryOperations.Add(operation);
                }
            }

            // Dropped operations lose both their active entry and their subscription.
            foreach (var operation in dropOperations) {
                RemoveActiveOperation(operation.Id);
                RemoveSubscription(operation.Subscription.Id);
            }

            // Retries are re-queued oldest-created first, behind any operations already pending.
            foreach (var operation in retryOperations.OrderBy(o => o.Created)) {
                RetrySubscriptionOperation(operation);
            }
        }

        private void RemoveActiveOperation(Guid operationId) {
            _activeOperations.Remove(operationId);
        }

        private void RemoveSubscription(Guid subscriptionId) {
            _subscriptions.Remove(subscriptionId);
        }

        /// <summary>
        /// Operations are only queued here; sending waits for Execute.
        /// </summary>
        private void EnqueueSubscribeOperation(ISubscription subscription) {
            var operation = new SubscriptionOperation(SubscriptionOperationType.Subscribe, subscription);
            _pendingOperations.Enqueue(operation);
        }

        private void EnqueueUnsubscribeOperation(ISubscription subscription) {
            var operation = new SubscriptionOperation(SubscriptionOperationType.Unsubscribe, subscription);
            _pendingOperations.Enqueue(operation);
        }

        /// <summary>
        /// MaxRequestRetries of zero means no retry here either. CheckTimeouts handles zero before
        /// calling this, so the zero case only reaches here from a server Retry result.
        /// </summary>
        private void RetrySubscriptionOperation(SubscriptionOperation operation) {
            // The operation leaves the active set under its old id before Retry assigns a new one,
            // so a late reply to the earlier request no longer matches an active operation.
            RemoveActiveOperation(operation.Id);
            // A negative MaxRequestRetries disables the limit. With a limit of 3, timeouts at
            // RetryCount 0, 1 and 2 re-queue the operation, and the fourth timeout, at RetryCount
            // 3, drops the subscription.
            if (_settings.MaxRequestRetries >= 0 && operation.RetryCount >= _settings.MaxRequestRetries) {
                operation.Subscription.Drop(SubscriptionDropReason.SubscribingError, new RequestRetryLimitException(operation.ToString(), operation.RetryCount));
                RemoveSubscription(operation.Subscription.Id);
                _logger.Error($"Subscription '{operation.Subscription.Id}' operation [{operation}] timed out after '{operation.RetryCount}' retries.");
                return;
            }
            // The operation goes to the back of the pending queue, and Execute rebuilds its
            // package with the new id when it sends it.
            operation.Retry();
            _pendingOperations.Enqueue(operation);
        }

        private void RetrySubscriptionOperation(Guid operationId) {
            // Ids that are not in the active set are ignored.
            if (!_activeOperations.TryGetValue(operationId, out var operation)) {
                return;
            }

            RetrySubscriptionOperation(operation);
        }
    }
}
