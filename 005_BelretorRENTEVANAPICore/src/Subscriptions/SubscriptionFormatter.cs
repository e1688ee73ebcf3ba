using Belretor.RENTEVAN.API.Core.Formatters;
using Belretor.RENTEVAN.API.Core.Subscriptions.Formatters;
using Belretor.RENTEVAN.Common.Utils;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.API.Common.Subscriptions;

namespace Belretor.RENTEVAN.API.Core.Subscriptions {
    /// <summary>
    /// Base for formatters that turn a subscription payload of type TData into a TEvent. It carries
    /// the message id used to subscribe and the id of the event messages.
    /// </summary>
    public abstract class SubscriptionFormatter<TEvent, TData> : ISubscriptionFormatter<TEvent>
        where TEvent : IEvent {
        public ushort SubscriptionMessageId { get; }
        public ushort EventId { get; }

        protected SubscriptionFormatter(ushort subscriptionMessageId, ushort eventId) {
            SubscriptionMessageId = subscriptionMessageId;
            EventId = eventId;
        }

        /// <summary>
        /// Builds the public event from the decoded payload.
        /// </summary>
        protected abstract TEvent CreateEvent(TData dto);
    }
}
