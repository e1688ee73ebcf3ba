/*
 * Distinguishes subscribe from unsubscribe, matching SubscriptionOperationResult's FinishSubscribe
 * and FinishUnsubscribe.
 */
namespace Belretor.RENTEVAN.API.Core.Subscriptions {

    internal enum SubscriptionOperationType {

        Subscribe,

        Unsubscribe
    }
}
