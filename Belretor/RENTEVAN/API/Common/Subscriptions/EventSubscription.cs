using System;
using System.Threading;
using System.Threading.Tasks;

using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common.Threading;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Common.Subscriptions {
    /// <summary>
    /// Event subscription proxy object. This object controls whether the subscription is active or cancelled.
    /// Returned by the <see cref="IBackendConnection.SubscribeTo{TEvent}(ISubscriptionEventHandler{TEvent})"/>.
    /// </summary>
    /// <typeparam name="TEvent">Event type. Only events of this type are delivered to the subscription.</typeparam>
    public class EventSubscription<TEvent> : IEventSubscription where TEvent : IEvent {
        /// <summary>
        /// _unsubscribed is a 0/1 flag changed only by Interlocked, and the completion is created
        /// once in the constructor and shared by every caller.
        /// </summary>
        private readonly Action<TaskCompletion<VoidResult>> _unsubscribe;
        private int _unsubscribed;
        private volatile TaskCompletion<VoidResult> _unsubscribeCompletion;

        /// <summary>
        /// Gets unique subscription identifier.
        /// </summary>
        public Guid Id { get; }
        /// <summary>
        /// Gets event type to subscribe to.
        /// </summary>
        public Type EventType { get { return typeof(TEvent); } }

        private EventSubscription(Guid id, Action<TaskCompletion<VoidResult>> unsubscribe) {
            this.Id = id;
            this._unsubscribe = unsubscribe;
            this._unsubscribeCompletion = new TaskCompletion<VoidResult>();
        }
        public static EventSubscription<TEvent> CreateSubscription(Guid id, Action<TaskCompletion<VoidResult>> unsubscribe) {
            // An empty identifier is rejected so each subscription is distinguishable.
            Ensure.NotEmptyGuid(id, nameof(id));
            Ensure.NotNull(unsubscribe, nameof(unsubscribe));

            return new EventSubscription<TEvent>(id, unsubscribe);
        }

        /// <summary>
        /// Unsubscribes from currently active subscription, without waiting confirmation from the server. You can still receive some 
        /// events after this method returns.
        /// Internally this is a forwarding function to <see cref="Unsubscribe()"/> method.
        /// </summary>
        public void RequestUnsubscribe() {
            // The returned task is discarded, so callers do not wait for server confirmation.
            this.Unsubscribe();
        }

        /// <summary>
        /// Sends request to the server to unsubscribe from target subscription. The returned task completes when confirmation of unsubscription
        /// is returned from the server.
        /// </summary>
        /// <returns></returns>
        public Task Unsubscribe() {
            // Only the first caller runs the unsubscribe action; repeat or concurrent calls get
            // the same task without sending again.
            if (Interlocked.CompareExchange(ref this._unsubscribed, 1, 0) == 0) {
                this._unsubscribe(this._unsubscribeCompletion);
            }

            return this._unsubscribeCompletion.Task;
        }
    }
}
