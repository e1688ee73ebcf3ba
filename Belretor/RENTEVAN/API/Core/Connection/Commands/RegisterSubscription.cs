/*
 * Command carrying a subscription to be registered; it holds only the subscription reference.
 */
using Belretor.RENTEVAN.API.Core.Messaging.CommandBus;
using Belretor.RENTEVAN.API.Core.Subscriptions;

namespace Belretor.RENTEVAN.API.Core.Connection.Commands
{
    internal class RegisterSubscription : ICommand
    {
        public ISubscription Subscription { get; }

        public RegisterSubscription(ISubscription subscription)
        {
            Subscription = subscription;
        }
    }
}
