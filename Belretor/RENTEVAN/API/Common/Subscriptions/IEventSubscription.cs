/*
 * Non-generic view of a subscription, identified by Id and EventType, with both synchronous and
 * awaitable unsubscribe calls.
 */
using System;
using System.Threading.Tasks;

namespace Belretor.RENTEVAN.API.Common.Subscriptions
{
    public interface IEventSubscription
    {
        Guid Id { get; }
        Type EventType { get; }

        void RequestUnsubscribe();

        Task Unsubscribe();
    }
}
