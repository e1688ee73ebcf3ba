/*
 * Typed subscription callbacks built on the non-generic interface. OnEvent gets each event with
 * its subscription, and OnSubscriptionDropped reports the end with a reason and an optional
 * APIException.
 */
using Belretor.RENTEVAN.API.Common.Exceptions; 
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Common.Subscriptions
{
    public interface ISubscriptionEventHandler<TEvent> : ISubscriptionEventHandler where TEvent : IEvent
    {
        void OnEvent(TEvent @event, EventSubscription<TEvent> subscription);

        void OnSubscriptionDropped(EventSubscription<TEvent> subscription, SubscriptionDropReason reason, APIException exception = null);
    }
}
