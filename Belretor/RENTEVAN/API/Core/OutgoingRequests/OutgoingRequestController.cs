/*
 * Schedules request operations that expect a response, sends their packages over the command bus,
 * and matches incoming packages back to them by correlation id. Requests wait in a FIFO queue and,
 * once sent, move into an active dictionary keyed by the envelope Id, with at most
 * MaxConcurrentRequests active. Execute runs on each new request, each TimerTick and on
 * ConnectionEstablished; it checks timeouts first and then fills free slots. HandlePackage lets
 * the owning operation decide whether a reply finishes it or needs a retry, and passes other
 * packages to the next handler. Retries re-queue the envelope under a new Id, and closing fails
 * everything pending or active.
 */
namespace Belretor.RENTEVAN.API.Core.OutgoingRequests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Common.Exceptions;
    using Belretor.RENTEVAN.Common.Logging;
    using Belretor.RENTEVAN.Common.Validation;
    using Connection;
    using Connection.Commands;
    using Connection.Events;
    using Connection.Time;
    using Messaging.CommandBus;
    using Messaging.EventBus;
    using PackageHandling;
    using Protocol.Core.Protocol;

    internal class OutgoingRequestController : IPackageHandler, IDisposable
    {
        #region Fields

        private readonly IConnectionAdapter _connection;

        private readonly ITimeProvider _timeProvider;

        private readonly ICommandBus _commandBus;

        private readonly IEventBus _eventBus;

        /// <summary>
        /// Envelopes waiting for a free concurrency slot; SendRequest bounds it by
        /// MaxPendingRequests, while RetryOperation re-enqueues without checking that count.
        /// </summary>
        private readonly Queue<RequestOperationEnvelope> _pendingOperations = new Queue<RequestOperationEnvelope>();

        /// <summary>
        /// Sent requests keyed by the envelope Id that went out as the package correlation id.
        /// </summary>
        private readonly Dictionary<Guid, RequestOperationEnvelope> _activeOperations = new Dictionary<Guid, RequestOperationEnvelope>();

        private readonly ILogger _logger;

        private readonly Common.ConnectionSettings _settings;

        /// <summary>
        /// Time-provider reading of the last timeout scan; Zero means no baseline has been taken
        /// yet.
        /// </summary>
        private TimeSpan _lastTimeoutTimestamp = TimeSpan.Zero;

        private volatile bool _closed;

        #endregion

        #region Constructor

        public OutgoingRequestController(IConnectionAdapter connection, ITimeProvider timeProvider, ICommandBus commandBus, IEventBus eventBus)
        {
            _connection = connection;
            _timeProvider = timeProvider;
            _commandBus = commandBus;
            _eventBus = eventBus;
            _settings = _connection.Settings;
            _logger = _settings.Log;

            _commandBus.RegisterHandler<SendRequest>(msg => SendRequest(msg.RequestOperation));
            // Timer ticks drive Execute, so timeouts are checked and re-queued retries are sent
            // even when no new request arrives.
            _eventBus.RegisterHandler<TimerTick>(msg => Execute());
            _eventBus.RegisterHandler<ConnectionEstablished>(msg => Execute());
            _eventBus.RegisterHandler<ConnectionClosed>(msg => Close(new ConnectionClosedException(msg.Result)));
        }

        #endregion

        #region Methods

        #region Public

        public void HandlePackage(MessagePackage package, Action<MessagePackage> next)
        {
            var correlationId = package.CorrelationId;
            // Unknown correlation ids, including late replies to an attempt since retried under a
            // new Id, go down the handler chain.
            if (!_activeOperations.TryGetValue(correlationId, out var envelope))
            {
                next(package);

                return;
            }

            // The operation consumes the package and reports Finish or Retry; any other value
            // throws.
            var operationResult = envelope.Operation.ProcessIncomingPackage(package);
            switch (operationResult)
            {
                case OperationResult.Finish:
                    RemoveActiveOperation(package.CorrelationId);
                    _logger.Debug($"Request '{envelope.Operation.Id}' completed.");
                    return;
                case OperationResult.Retry:
                    // The envelope either fails at the retry limit or goes back to the queue, to
                    // be sent on a later Execute.
                    RetryOperation(package.CorrelationId);
                    _logger.Debug($"Request '{envelope.Operation.Id}' scheduled for retry.");

                    return;
                default:
                    throw new ArgumentOutOfRangeException(nameof(OperationResult), operationResult, "Enum value out of range.");
            }
        }

        private void Close(APIException exception)
        {
            if(_closed)
                return;

            _closed = true;

            _logger.Debug("Droping all requests. Connection was closed.");
            // Active operations fail before pending ones; each collection is cleared only after
            // its loop, since changing it during foreach would throw.
            foreach (var envelope in _activeOperations.Values)
            {
                envelope.Operation.Fail(exception);
            }

            _activeOperations.Clear();

            foreach (var envelope in _pendingOperations)
            {
                envelope.Operation.Fail(exception);
            }

            _pendingOperations.Clear();
        }

        public void Dispose()
        {
            Close(new APIException("Connection is closed.", new ObjectDisposedException(nameof(OutgoingRequestController))));
        }
        #endregion

        #region Internal

        private void SendRequest(IOutgoingRequestOperation request)
        {
            if (_closed)
            {
                request.Fail(new APIException("Connection is closed.", new ObjectDisposedException(nameof(OutgoingRequestController))));
                _logger.Debug($"Failed to schedule request '{request.Id}' due to closed connection. [{request}]");

                return;
            }

            // Requests are refused outright while Disconnected or Closed; in other states that are
            // not Connected they queue until Execute finds the connection Connected.
            if (_connection.Status == ConnectionStatus.Disconnected || _connection.Status == ConnectionStatus.Closed)
            {
                request.Fail(new NotConnectedException("Connection is not established."));

                return;
            }

            // Only the pending queue is counted; active operations do not count toward
            // MaxPendingRequests.
            if (_pendingOperations.Count >= _settings.MaxPendingRequests)
            {
                var message = $"Failed to schedule request '{request.Id}'. Pending request queue is full. Max Pending Requests: '{_settings.MaxPendingRequests}'";
                request.Fail(new QueueFullException(message));
                _logger.Error(message);

                return;
            }

            _pendingOperations.Enqueue(new RequestOperationEnvelope(request));

            _logger.Debug($"Scheduled request '{request.Id}'. [{request}]");

            Execute();
        }

        private void Execute()
        {
            if (_connection.Status != ConnectionStatus.Connected)
                return;

            CheckTimeouts();

            // Fills slots in queue order: with MaxConcurrentRequests 10, 8 active and 5 pending,
            // two are sent and three stay queued.
            while (_pendingOperations.Count > 0 && _activeOperations.Count < _settings.MaxConcurrentRequests)
            {
                var envelope = _pendingOperations.Dequeue();
                // Restarts the timeout clock at send time, so time spent queued or in an earlier
                // attempt does not count toward RequestTimeout.
                envelope.SetUpdated(DateTime.UtcNow);

                var request = envelope.Operation;
                try
                {
                    // The envelope Id becomes the correlation id, which is how HandlePackage finds
                    // this envelope again.
                    var tcpPackage = request.CreateRequestPackage(envelope.Id);
                    if (tcpPackage == null)
                    {
                        var errorMsg = $"Request '{request.Id}' produced null tcp package. Correlation Id: '{envelope.Id:D}'. Cannot execute request.";
                        request.Fail(new APIException(errorMsg));
                        _logger.Error(errorMsg);
                        continue;
                    }

                    _activeOperations.Add(envelope.Id, envelope);
                    _commandBus.Send(new SendPackage(tcpPackage));
                }
                catch (Exception exception)
                {
                    // A failure here fails only this request, which has already left the queue and
                    // is not retried.
                    var errorMsg = $"Error occured while sending request '{request.Id}'.";
                    _logger.Error(errorMsg, exception);
                    request.Fail(new APIException(errorMsg, exception));
                }
            }
        }

        private void CheckTimeouts()
        {
            var now = _timeProvider.Get();
            // The first call only records the baseline; scanning starts once
            // RequestTimeoutCheckPeriod has passed after it.
            if (_lastTimeoutTimestamp == TimeSpan.Zero)
            {
                _lastTimeoutTimestamp = now;
                return;
            }

            // Throttles the scan: with a 1 s period and ticks every 100 ms, about one tick in ten
            // scans.
            if (now - _lastTimeoutTimestamp < _settings.RequestTimeoutCheckPeriod)
                return;

            _lastTimeoutTimestamp = now;

            // Collected into lists because removing from _activeOperations while enumerating its
            // Values would throw.
            var timedoutEnvelopes = new List<RequestOperationEnvelope>();
            var discardedOperationEnvelopes = new List<RequestOperationEnvelope>();

            foreach (var envelope in _activeOperations.Values)
            {
                // Age runs from the last send; a request exactly RequestTimeout old still counts
                // as in time.
                if (DateTime.UtcNow - envelope.Updated <= _settings.RequestTimeout)
                    continue;

                // FailOnNoServerResponse takes precedence, so the request fails at its first
                // timeout whatever the retry settings.
                if (_settings.FailOnNoServerResponse)
                {
                    var timeoutMessage = $"Request '{envelope.Operation.Id}' timed out. RequestTimeout: '{_settings.RequestTimeout}', FailOnNoServerResponse: '{_settings.FailOnNoServerResponse}', Operation: [{envelope}]";

                    envelope.Operation.Fail(new RequestTimeoutException(timeoutMessage));
                    _logger.Error(timeoutMessage);

                    discardedOperationEnvelopes.Add(envelope);
                }
                else if (_settings.MaxRequestRetries == 0)
                {
                    // A MaxRequestRetries of zero fails the request at its first timeout instead
                    // of retrying.
                    var message = $"Request '{envelope.Operation.Id}' operation timed out. Operation retries disabled. RequestTimeout: '{_settings.RequestTimeout}', MaxRequestRetries: '{_settings.MaxRequestRetries}', Operation: [{envelope}]";

                    envelope.Operation.Fail(new RequestTimeoutException(message));
                    _logger.Error(message);

                    discardedOperationEnvelopes.Add(envelope);
                }
                else
                {
                    timedoutEnvelopes.Add(envelope);
                }
            }

            foreach (var envelope in discardedOperationEnvelopes)
                RemoveActiveOperation(envelope.Id);

            // Timed-out requests are re-queued oldest-created first, behind anything already
            // pending.
            foreach (var envelope in timedoutEnvelopes.OrderBy(o => o.Created))
                RetryOperation(envelope.Id);
        }

        private void RetryOperation(Guid operationId)
        {
            // Ids no longer active, such as ones already finished, are ignored.
            if(!_activeOperations.TryGetValue(operationId, out var envelope))
                return;

            RemoveActiveOperation(operationId);

            // A negative MaxRequestRetries means no limit. With a limit of 3, the envelope fails
            // once RetryCount is 3, that is after the first send plus three retries.
            if (_settings.MaxRequestRetries >= 0 && envelope.RetryCount >= _settings.MaxRequestRetries)
            {
                _logger.Error($"Request '{envelope.Operation.Id}' operation [{envelope}] timed out after '{envelope.RetryCount}' retries.");
                envelope.Operation.Fail(new RequestRetryLimitException(envelope.ToString(), envelope.RetryCount));

                return;
            }

            // The new Id stops late replies to the old attempt from matching.
            envelope.Retry();
            _pendingOperations.Enqueue(envelope);
        }

        private void RemoveActiveOperation(Guid operationId)
        {
            _activeOperations.Remove(operationId);
        }

        #endregion

        #endregion
    }
}
