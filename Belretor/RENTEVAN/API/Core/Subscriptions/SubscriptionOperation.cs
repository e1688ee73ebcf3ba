/*
 * Represents one subscribe or unsubscribe request for a single subscription, as queued and tracked
 * by the controller. Its Id is also the request id passed to the subscription's package builders.
 * Retry replaces that id and counts the attempt, while Created stays fixed for ordering retries
 * and Updated is reset at each send to measure timeouts.
 */
using System;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Common.Validation;
using Belretor.RENTEVAN.Protocol.Core.Protocol;

namespace Belretor.RENTEVAN.API.Core.Subscriptions {
    internal class SubscriptionOperation {
        public Guid Id { get; private set; } // Subscription operation is treated as a request
        public SubscriptionOperationType Type { get; }
        public ISubscription Subscription { get; }
        public int RetryCount { get; private set; }
        public DateTime Created { get; }
        public DateTime Updated { get; private set; }

        public SubscriptionOperation(SubscriptionOperationType type, ISubscription subscription) {
            Ensure.NotNull(subscription, nameof(subscription));
            Id = Guid.NewGuid();
            Type = type;
            Subscription = subscription;
            // Both timestamps start equal, in UTC; only SetUpdated moves Updated afterwards.
            Created = Updated = DateTime.UtcNow;
            RetryCount = 0;
        }

        public void SetUpdated(DateTime updated) => Updated = updated;

        public void Retry() {
            // A fresh id means replies to the earlier attempt no longer match this operation.
            Id = Guid.NewGuid();
            RetryCount++;
        }

        public override string ToString() => $"Id: '{Id:D}', Subscription: [{Subscription}], Type: '{Type}', Retry Count: '{RetryCount}', Created: '{Created:HH:mm:ss.fff}', Updated: '{Updated:HH:mm:ss.fff}'";

        public MessagePackage CreatePackage() {
            switch (Type) {
                case SubscriptionOperationType.Subscribe:
                    // The current Id goes into the package, so a retried operation's package
                    // carries its new id.
                    return Subscription.CreateSubscribePackage(Id);
                case SubscriptionOperationType.Unsubscribe:
                    return Subscription.CreateUnsubscribePackage(Id);
                default:
                    throw new ArgumentOutOfRangeException(nameof(SubscriptionOperationType), Type, "Enum value out of range.");
            }
        }
    }
}
