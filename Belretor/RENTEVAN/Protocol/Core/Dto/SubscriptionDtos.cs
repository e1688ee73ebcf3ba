/*
 * Protobuf contracts for event subscriptions. Subscribe pairs a Guid given by the caller with a
 * ushort event id, Unsubscribe names only that Guid, and SubscriptionDropped carries a byte
 * reason. Each class holds readonly fields set by a public constructor and has a private
 * parameterless constructor for deserialization.
 */
using System;
using ProtoBuf;

namespace Belretor.RENTEVAN.Protocol.Core.Dto
{
    public static class SubscriptionDtos
    {
        [ProtoContract]
        public class Subscribe
        {
            [ProtoMember(1)]
            public readonly Guid SubscriptionId;

            [ProtoMember(2)]
            public readonly ushort EventId;

            private Subscribe()
            {
            }

            public Subscribe(Guid subscriptionId, ushort eventId)
            {
                SubscriptionId = subscriptionId;
                EventId = eventId;
            }
        }

        [ProtoContract]
        public class Unsubscribe
        {
            [ProtoMember(1)]
            public readonly Guid SubscriptionId;

            private Unsubscribe()
            {
            }

            public Unsubscribe(Guid subscriptionId)
            {
                SubscriptionId = subscriptionId;
            }
        }

        [ProtoContract]
        public class SubscriptionDropped
        {
            /// <summary>
            /// Byte-backed reason; Unsubscribed is 0, so a message without this field decodes to
            /// Unsubscribed.
            /// </summary>
            [ProtoContract]
            public enum SubscriptionDropReason : byte
            {
                Unsubscribed = 0,
                MessageNotSupported = 1,
                SubscriberMaxCountReached = 2
            }

            [ProtoMember(1)]
            public readonly SubscriptionDropReason Reason;

            private SubscriptionDropped()
            {
            }

            public SubscriptionDropped(SubscriptionDropReason reason)
            {
                Reason = reason;
            }
        }
    }
}
