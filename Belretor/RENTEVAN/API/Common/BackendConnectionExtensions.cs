using System;
using System.Threading.Tasks;

using Belretor.RENTEVAN.API.Common.Exceptions;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.API.Common.Subscriptions;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Common {
    /// <summary>
    /// Extension methods providing an easy way to subscribe to events with <see langword="Action"/> delegates.
    /// The delegates will be called for every event of the specified event type (as the first argument)
    /// and the <see cref="EventSubscription{TEvent}"/> is passed as second argument, which can be used 
    /// to unsubscribe from the event subscription.
    /// </summary>
    public static class BackendConnectionExtensions {
        /// <summary>
        /// Subscribes to event. Use this method if you want to handle events with action delegate.
        /// </summary>
        /// <typeparam name="TEvent">Event type to subscribe to.</typeparam>
        /// <param name="connection"><see cref="IBackendConnection"/> instance to subscribe to.</param>
        /// <param name="onEvent">Event handler. This action is invoked for each received event.
        /// Invocation of the action is currently single threaded.</param>
        /// <param name="onSubscriptionDropped">Optional delegate, int e case the <see cref="EventSubscription{TEvent}"/>
        /// was force dropped by the client library</param>
        /// <returns>Instance of <see cref="EventSubscription{TEvent}"/> object</returns>
        public static Task<EventSubscription<TEvent>> SubscribeTo<TEvent>(this IBackendConnection connection, Action<TEvent, EventSubscription<TEvent>> onEvent, Action<EventSubscription<TEvent>, SubscriptionDropReason, APIException> onSubscriptionDropped = null) where TEvent : IEvent {
            // Only the event action is required; the drop callback may be null and is then
            // skipped.
            Ensure.NotNull(onEvent, nameof(onEvent));

            var eventHandler = new FuncEventHandler<TEvent>(onEvent, onSubscriptionDropped);
            // Connection is not null-checked here, so a null connection throws
            // NullReferenceException instead of a validation error.
            return connection.SubscribeTo<TEvent>(eventHandler);
        }
    }
}
