// Namespace imported by SubscriptionFormatter; no member of it is called.
namespace Belretor.RENTEVAN.API.Core.Subscriptions.Formatters
{
}
