/*
 * Reasons passed to OnSubscriptionDropped; values run from 0 to 6 in order, with Unknown set apart
 * at 100.
 */
namespace Belretor.RENTEVAN.API.Common.Subscriptions
{
    public enum SubscriptionDropReason : byte
    {
        UserInitiated = 0,
        NotAuthorized,
        SubscribingError,
        SubscriptionError,
        ServerError,
        ConnectionClosed,
        EventHandlerException,
        Unknown=100
    }
}
