using System;

using Belretor.RENTEVAN.API.Common.Exceptions;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Common.Subscriptions {
    /// <summary>
    /// Simple <see cref="ISubscriptionEventHandler{TEvent}"/> implementation that calls the handler function for each received event.
    /// This handler is used when using event handler functions instead of handlers for event subscriptions.
    /// </summary>
    /// <typeparam name="TEvent">Type of event handled by this instance.</typeparam>
    public class FuncEventHandler<TEvent> : ISubscriptionEventHandler<TEvent> where TEvent : IEvent {
        private readonly Action<TEvent, EventSubscription<TEvent>> _onEvent;
        private readonly Action<EventSubscription<TEvent>, SubscriptionDropReason, APIException> _onSubscriptionDropped;


        /// <summary>
        /// Initializes new instance of <see cref="FuncEventHandler{TEvent}"/>
        /// </summary>
        /// <param name="onEvent">Event handler action. Called on each event. Called sequentially for each event on internal thread.</param>
        /// <param name="onSubscriptionDropped">Optional subscription dropped delegate</param>
        public FuncEventHandler(Action<TEvent, EventSubscription<TEvent>> onEvent, Action<EventSubscription<TEvent>, SubscriptionDropReason, APIException> onSubscriptionDropped) {
            // No null check on onEvent here; the extension method checks it before constructing.
            this._onEvent = onEvent;
            this._onSubscriptionDropped = onSubscriptionDropped;
        }

        public void OnEvent(TEvent @event, EventSubscription<TEvent> subscription) {
            // Runs on the caller's thread; an exception from the action propagates to the caller.
            this._onEvent(@event, subscription);
        }
        public void OnSubscriptionDropped(EventSubscription<TEvent> subscription, SubscriptionDropReason reason, APIException exception = null) {
            // Drop notification is optional; with no delegate, the drop is silently ignored.
            this._onSubscriptionDropped?.Invoke(subscription, reason, exception);
        }
    }
}
