/*
 * Tracks one event subscription through the states Subscribing, Subscribed, Unsubscribing,
 * Unsubscribed and Dropped, and turns incoming message packages into state changes, queued events
 * or drops. ProcessIncomingPackage is where packages come in: control replies move the state,
 * event packages are decoded by the formatter and pushed into a bounded queue, and error replies
 * end in Drop. Queued events reach the application handler through a thread-pool queue processor.
 * A drop that starts from the handler, a full queue or the user's unsubscribe is not applied in
 * place but sent back as a DropSubscription command through the connection marshaller and command
 * bus.
 */
using System;
using System.Text;
using System.Threading;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Exceptions;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.API.Common.Subscriptions;
using Belretor.RENTEVAN.API.Core.Connection.Commands;
using Belretor.RENTEVAN.API.Core.Messaging.CommandBus;
using Belretor.RENTEVAN.API.Core.Messaging.Marshaller;
using Belretor.RENTEVAN.Common.Collections;
using Belretor.RENTEVAN.Common.Logging;
using Belretor.RENTEVAN.Common.Serialization;
using Belretor.RENTEVAN.Common.Threading;
using Belretor.RENTEVAN.Common.Utils;
using Belretor.RENTEVAN.Protocol.Core;
using Belretor.RENTEVAN.Protocol.Core.Dto;
using static Belretor.RENTEVAN.Protocol.Core.Dto.SubscriptionDtos;
using Belretor.RENTEVAN.Protocol.Core.Protocol;

namespace Belretor.RENTEVAN.API.Core.Subscriptions
{
  internal class Subscription<TEvent> : ISubscription where TEvent : IEvent
  {
    public Guid Id { get; }
    public ISubscriptionFormatter Formatter { get { return _formatter; } }
    public SubscriptionStatus Status { get { return _status; } }

    private readonly ISubscriptionEventHandler<TEvent> _eventHandler;
    /// <summary>
    /// Completed with the EventSubscription when SUBSCRIBED is accepted, or failed by Drop while
    /// the state is still Subscribing.
    /// </summary>
    private readonly TaskCompletion<EventSubscription<TEvent>> _subscribeCompletion;
    private readonly ISerializer<byte[]> _serializer;
    private readonly ISubscriptionFormatter<TEvent> _formatter;
    
    private readonly IConnectionMarshaller _connectionMarshaller;
    private readonly ICommandBus _commandBus;
    
    private readonly ILogger _logger;

    /// <summary>
    /// Upper bound on pending events; OnEventReceived drops the subscription once the queue holds
    /// this many.
    /// </summary>
    private readonly int _maxQueueEvents;
    private readonly IQueue<TEvent> _queue;
    private readonly IQueueProcessor<TEvent> _eventQueue;

    private SubscriptionStatus _status;
    /// <summary>
    /// Created on the first accepted SUBSCRIBED reply and reused afterwards; it is passed to every
    /// handler callback, so OnSubscriptionDropped raises nothing while it is null.
    /// </summary>
    private EventSubscription<TEvent> _subscriptionResult;
    /// <summary>
    /// Set by the EventSubscription unsubscribe callback and completed by Drop when the state
    /// reaches Dropped; it stays null when the drop came from anywhere else.
    /// </summary>
    private TaskCompletion<VoidResult> _unsubscribeCompletion;

    public Subscription(
      ISubscriptionEventHandler<TEvent> eventHandler,
      ISubscriptionFormatter<TEvent> formatter,
      TaskCompletion<EventSubscription<TEvent>> subscribeCompletion,
      IConnectionMarshaller connectionMarshaller,
      ICommandBus commandBus,
      ISerializer<byte[]> serializer,
      API.Common.ConnectionSettings settings)
    {
      // A fresh id per instance, carried in the subscribe and unsubscribe packages and in every
      // DropSubscription command this class sends.
      Id = Guid.NewGuid();

      _eventHandler = eventHandler;
      _subscribeCompletion = subscribeCompletion;

      _connectionMarshaller = connectionMarshaller;
      _commandBus = commandBus;

      _formatter = formatter;
      _serializer = serializer;

      _logger = settings.Log;

      _maxQueueEvents = settings.MaxSubscriptionQueueCapacity;
      // Capacity is rounded up to a power of two, e.g. a setting of 1000 gives 1024 slots, while
      // OnEventReceived stops accepting at 1000 pending events.
      _queue = new SpscQueue<TEvent>(Numerical.NextPowerOfTwo(_maxQueueEvents));
      // The processor takes events from _queue and calls DispatchEvent for each one.
      _eventQueue = new ThreadPoolQueueProcessor<TEvent>(_queue, DispatchEvent);
    }

    /// <summary>
    /// Only sets Subscribing, which is the state in which a later SUBSCRIBED reply is accepted; the
    /// package for the server comes from CreateSubscribePackage.
    /// </summary>
    public void Subscribe()
    {
      if (_status == SubscriptionStatus.Subscribed)
      {
        return;
      }

      _status = SubscriptionStatus.Subscribing;
    }

    /// <summary>
    /// Only a Subscribed subscription moves to Unsubscribed; a later Drop from that state raises
    /// the dropped callback and completes the pending unsubscribe in one step.
    /// </summary>
    public void Unsubscribe()
    {
      if (_status != SubscriptionStatus.Subscribed)
      {
        return;
      }

      _status = SubscriptionStatus.Unsubscribed;
    }

    public MessagePackage CreateSubscribePackage(Guid operationId)
    {
      // The formatter's EventId tells the server which event type this subscription wants.
      var dto = new Subscribe(Id, _formatter.EventId);
      var data = _serializer.Serialize(dto);
      return new MessagePackage(CoreMessageId.SUBSCRIBE,
        MessageFlags.NONE, operationId, data);
    }

    public MessagePackage CreateUnsubscribePackage(Guid operationId)
    {
      var dto = new Unsubscribe(Id);
      var data = _serializer.Serialize(dto);
      return new MessagePackage(CoreMessageId.UNSUBSCRIBE,
        MessageFlags.NONE, operationId, data);
    }

    public SubscriptionOperationResult ProcessIncomingPackage(MessagePackage package)
    {
      try
      {
        // Once Dropped, every later package is ignored, error replies included.
        if (_status == SubscriptionStatus.Dropped)
        {
          return SubscriptionOperationResult.Nothing;
        }

        //Control messages
        if (package.MessageId == CoreMessageId.SUBSCRIBED)
        {
          // SUBSCRIBED counts only while a subscribe is pending; a duplicate or late reply is
          // ignored.
          if (_status == SubscriptionStatus.Subscribing)
          {
            return ProcessSubscribed(package);
          }
          return SubscriptionOperationResult.Nothing;
        }
        if (package.MessageId == CoreMessageId.SUBSCRIPTION_DROPPED)
        {
          // The server's drop notice is handled only after this side is Unsubscribing, which Drop
          // sets from Subscribing or Subscribed.
          if (_status == SubscriptionStatus.Unsubscribing)
          {
            return ProcessUnsubscribed(package);
          }
          return SubscriptionOperationResult.Nothing;
        }

        //Work messages
        if (package.MessageId == _formatter.SubscriptionMessageId)
        {
          // Events arriving before SUBSCRIBED or after a drop has begun are discarded.
          if (_status == SubscriptionStatus.Subscribed)
          {
            return ProcessEvent(package);
          }
          return SubscriptionOperationResult.Nothing;
        }

        //Response messages (error)
        switch (package.MessageId)
        {
          // Error replies are handled in any state other than Dropped, and each ends in Drop
          // except a NOT_HANDLED reply asking for a retry.
          case CoreMessageId.ERROR:
            return ProcessBadRequest(package);
          case CoreMessageId.NOT_HANDLED:
            return ProcessNotHandled(package);
          case CoreMessageId.NOT_AUTHORIZED:
            return ProcessNotAuthorized(package);
          default:
            // Any other message id is treated as a protocol error and drops the subscription.
            return ProcessUnexpectedPackage(package);
        }
      }
      catch (APIException ex)
      {
        // Serializer or formatter failures surface as APIException and become a SubscriptionError
        // drop; other exception types propagate to the caller.
        Drop(SubscriptionDropReason.SubscriptionError, ex);
        return SubscriptionOperationResult.Drop;
      }
    }

    public void Drop(SubscriptionDropReason reason, APIException exception = null)
    {
      // Stopping the event queue is requested first, in every state, before the state is
      // inspected.
      _eventQueue.RequestStop();

      // Dropped matches none of the branches below, so a repeated Drop only completes a pending
      // unsubscribe.
      if (_status == SubscriptionStatus.Dropped)
      {
        _unsubscribeCompletion?.Complete(default(VoidResult));
      }
      // While still Subscribing the subscribe caller receives the failure, and the state waits in
      // Unsubscribing for the server's drop notice; no dropped callback is raised here.
      if (_status == SubscriptionStatus.Subscribing)
      {
        _status = SubscriptionStatus.Unsubscribing;

        // With no exception given, the failure reads e.g. Subscription dropped reason:
        // 'ServerError'.
        var ex = exception ?? new APIException($"Subscription dropped reason: '{reason}'");
        _subscribeCompletion.Fail(ex);
      }
      else if (_status == SubscriptionStatus.Subscribed)
      {
        // From Subscribed the handler hears of the drop now; the server's SUBSCRIPTION_DROPPED
        // later calls Drop again, which finds Unsubscribing and reaches Dropped.
        _status = SubscriptionStatus.Unsubscribing;

        OnSubscriptionDropped(reason, exception);
      }
      else if (_status == SubscriptionStatus.Unsubscribing)
      {
        // Second step of the two-step path: the server has confirmed, so the state ends and a
        // pending user unsubscribe completes.
        _status = SubscriptionStatus.Dropped;
        _unsubscribeCompletion?.Complete(default(VoidResult));
      }
      else if (_status == SubscriptionStatus.Unsubscribed)
      {
        // After Unsubscribe a single Drop reaches Dropped, raising the dropped callback and
        // completing the unsubscribe together.
        _status = SubscriptionStatus.Dropped;

        OnSubscriptionDropped(reason, exception);

        _unsubscribeCompletion?.Complete(default(VoidResult));
      }
    }

    /// <summary>
    /// Also embedded in the diagnostic text built by ProcessUnexpectedPackage.
    /// </summary>
    public override string ToString()
    {
      return $"Subscription Id: '{Id:D}'"
        + $", Event Type: '{typeof(TEvent).Name}'"
        + $", Message Formatter: '{_formatter}'"
        + $", Status: '{_status}'";
    }

    private void OnEventReceived(TEvent @event)
    {
      // Count is checked before enqueueing, so with a limit of 100 the event that finds 100
      // pending triggers the drop and is itself discarded.
      if (_eventQueue.Count >= _maxQueueEvents)
      {
        _eventQueue.RequestStop();
        _logger.Error($"Subscription id '{Id}' events queue is full. Subscription will be dropped.");

        var ex = new QueueFullException("Subscription event queue is full");
        // The state is not changed here; a DropSubscription command is handed to the connection
        // marshaller, and the drop arrives through the command bus.
        _connectionMarshaller.Marshal(
          () => _commandBus.Send(new DropSubscription(Id, SubscriptionDropReason.SubscriptionError, ex))
        );
      }
      else
      {
        _eventQueue.TryEnqueue(@event);
      }
    }

    private void OnSubscriptionDropped(SubscriptionDropReason reason, APIException exception = null)
    {
      // Without an EventSubscription there is nothing to pass to the application, so no callback
      // is raised.
      if (_subscriptionResult != null)
      {
        // Running the callback on the thread pool keeps the application code off the caller of
        // Drop; its exceptions are logged and swallowed.
        ThreadPoolDispatch.ExecuteAction(() =>
        {
          try
          {
            _eventHandler.OnSubscriptionDropped(_subscriptionResult, reason, exception);
          }
          catch (Exception ex)
          {
            _logger.Error($"Subscription id '{Id}' error in application OnSubscriptionDropped callback.", ex);
            return;
          }
        });
      }
    }

    /// <summary>
    /// Runs on the queue processor's thread; a throwing handler stops the queue and drops the
    /// subscription as EventHandlerException.
    /// </summary>
    private void DispatchEvent(TEvent @event)
    {
      try
      {
        _eventHandler.OnEvent(@event, _subscriptionResult);
      }
      catch (Exception ex)
      {
        _eventQueue.RequestStop();
        _logger.Error($"Subscription id '{Id}' error while processing event in OnEventAppeared callback.", ex);
        var exception = new APIException("Unhandled exception in event handler", ex);
        // Like a full queue, a handler failure goes back as a command instead of calling Drop from
        // the processor's thread.
        _connectionMarshaller.Marshal(
          () => _commandBus.Send(new DropSubscription(Id, SubscriptionDropReason.EventHandlerException, exception))
        );
      }
    }

    private SubscriptionOperationResult ProcessSubscribed(MessagePackage package)
    {
      // A repeated call while Subscribed leaves the state and the completion untouched but still
      // reports FinishSubscribe.
      if (_status != SubscriptionStatus.Subscribed)
      {
        _status = SubscriptionStatus.Subscribed;
        if (_subscriptionResult == null)
        {
          // The unsubscribe callback stores the caller's completion with Interlocked.Exchange and
          // then requests a UserInitiated drop; Drop completes that completion once the state
          // reaches Dropped.
          _subscriptionResult = EventSubscription<TEvent>.CreateSubscription(Id,
            completion =>
            {
              Interlocked.Exchange(ref _unsubscribeCompletion, completion);
              _connectionMarshaller.Marshal(() => _commandBus.Send(
                new DropSubscription(Id, SubscriptionDropReason.UserInitiated, null))
              );
            });
        }
        _subscribeCompletion.Complete(_subscriptionResult);
      }
      return SubscriptionOperationResult.FinishSubscribe;
    }

    private SubscriptionOperationResult ProcessUnsubscribed(MessagePackage package)
    {
      // Each server reason is mapped to a local drop reason and passed to Drop, which from
      // Unsubscribing finishes the subscription.
      var dto = _serializer.Deserialize<SubscriptionDropped>(package.Data, out MetadataDto metadata);
      switch (dto.Reason)
      {
        case SubscriptionDropped.SubscriptionDropReason.Unsubscribed:
          Drop(SubscriptionDropReason.UserInitiated);
          break;
        case SubscriptionDropped.SubscriptionDropReason.MessageNotSupported:
          Drop(SubscriptionDropReason.ServerError, new APIException($"Event type '{typeof(TEvent).Name}' is not supported as subscription target by the server."));
          break;
        case SubscriptionDropped.SubscriptionDropReason.SubscriberMaxCountReached:
          Drop(SubscriptionDropReason.ServerError, new APIException("Server cannot accept anymore subscriptions."));
          break;
        default:
          // ArgumentOutOfRangeException is not caught by the APIException handler in
          // ProcessIncomingPackage.
          throw new ArgumentOutOfRangeException(nameof(SubscriptionDropped.SubscriptionDropReason), dto.Reason, "Enum value out of range.");
      }
      return SubscriptionOperationResult.FinishUnsubscribe;
    }

    private SubscriptionOperationResult ProcessEvent(MessagePackage package)
    {
      try
      {
        // A formatter failure is turned into an unexpected-package drop that keeps the original
        // exception as its inner cause, instead of reaching the outer catch.
        var @event = _formatter.CreateEventFromPackage(package, _serializer);
        OnEventReceived(@event);
        return SubscriptionOperationResult.Nothing;
      }
      catch (APIException ex)
      {
        return ProcessUnexpectedPackage(package, ex);
      }
    }

    private SubscriptionOperationResult ProcessNotAuthorized(MessagePackage package)
    {
      var dto = _serializer.Deserialize<ErrorDto>(package.Data, out MetadataDto metadata);
      if (!string.IsNullOrEmpty(dto.Message))
      {
        // Example: message 'denied' with code 7 gives Authentication error: 'denied'. Code '7';
        // without a code the text ends after the message.
        var message = $"Authentication error: '{dto.Message}'. " + ((dto.Code.HasValue) ? $"Code '{dto.Code}'" : "");
        Drop(SubscriptionDropReason.NotAuthorized, new NotAuthorizedException(message));
      }
      else
      {
        Drop(SubscriptionDropReason.NotAuthorized, new NotAuthorizedException());
      }
      return SubscriptionOperationResult.Drop;
    }

    private SubscriptionOperationResult ProcessBadRequest(MessagePackage package)
    {
      // Same shape as the not-authorized case, but the drop reason is ServerError and the
      // exception a ServerErrorException.
      var dto = _serializer.Deserialize<ErrorDto>(package.Data, out MetadataDto metadata);
      if (!string.IsNullOrEmpty(dto.Message))
      {
        var message = $"Server error: '{dto.Message}'. " + ((dto.Code.HasValue) ? $"Code '{dto.Code}'" : "");
        Drop(SubscriptionDropReason.ServerError, new ServerErrorException(message));
      }
      else
      {
        Drop(SubscriptionDropReason.ServerError, new ServerErrorException());
      }
      return SubscriptionOperationResult.Drop;
    }

    private SubscriptionOperationResult ProcessNotHandled(MessagePackage package)
    {
      var dto = _serializer.Deserialize<NotHandledDto>(package.Data, out MetadataDto metadata);
      switch (dto.Reason)
      {
        // NotReady and Busy leave the state as it is and tell the caller to retry the operation.
        case NotHandledDto.NotHandledReason.NotReady:
        case NotHandledDto.NotHandledReason.Busy:
          return SubscriptionOperationResult.Retry;
        default:
          // Any other reason is named in the message, with the server's text appended when
          // present, and drops the subscription.
          var message = $"Unknown NotHandledReason: '{dto.Reason}'. "
            + ((!string.IsNullOrEmpty(dto.Message)) ? $"Message: '{dto.Message}'" : "");
          Drop(SubscriptionDropReason.ServerError, new NotHandledException(message));
          return SubscriptionOperationResult.Drop;
      }
    }

    private SubscriptionOperationResult ProcessUnexpectedPackage(MessagePackage package, APIException exception = null)
    {
      // Collects the expected and received message ids, this subscription's ToString, the package
      // flags and correlation id, and a dump of the payload into one multi-line report.
      var sb = new StringBuilder();
      sb.AppendLine($"Unexpected message received. Expected: '{_formatter.SubscriptionMessageId}', Received: '{package.MessageId}'.");
      sb.AppendLine($"Subscription - [{this}]");
      sb.AppendLine($"Network Package - Flags: '{package.Flags}', CorrelationId: '{package.CorrelationId}'");
      sb.AppendLine("Data dump:");
      sb.AppendLine(Binary.DumpToString(package.Data));

      Drop(SubscriptionDropReason.SubscriptionError, new UnexpectedMessageException(sb.ToString(), exception));
      return SubscriptionOperationResult.Drop;
    }
  }
}
