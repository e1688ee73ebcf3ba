// Namespace imported by the Core's SubscriptionController; no member of it is called.
namespace Belretor.RENTEVAN.Common.Extensions.Time
{
}
