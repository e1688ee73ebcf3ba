/*
 * Base class for formatters that turn a subscription's event package into a typed event. The
 * package data is deserialized into the TData shape, and the subclass's CreateEvent maps that DTO
 * to the event. The two message ids are only stored and exposed, for callers that match packages
 * against them.
 */
using Belretor.RENTEVAN.API.Core.Formatters;
using Belretor.RENTEVAN.API.Core.Subscriptions.Formatters;
using Belretor.RENTEVAN.Common.Utils;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.API.Common.Subscriptions;
using Belretor.RENTEVAN.Common.Serialization;
using Belretor.RENTEVAN.Protocol.Core.Protocol;

namespace Belretor.RENTEVAN.API.Core.Subscriptions {
    public abstract class SubscriptionFormatter<TEvent, TData> : ISubscriptionFormatter<TEvent>
        where TEvent : IEvent {
        public ushort SubscriptionMessageId { get; }
        public ushort EventId { get; }

        protected SubscriptionFormatter(ushort subscriptionMessageId, ushort eventId) {
            SubscriptionMessageId = subscriptionMessageId;
            EventId = eventId;
        }

        /// <summary>
        /// Decodes the event payload (TData, then optional metadata) and builds the event.
        /// </summary>
        public TEvent CreateEventFromPackage(MessagePackage package, ISerializer<byte[]> serializer) {
            // The out value from Deserialize is discarded.
            var dto = serializer.Deserialize<TData>(package.Data, out _);
            return CreateEvent(dto);
        }

        protected abstract TEvent CreateEvent(TData dto);
    }
}
