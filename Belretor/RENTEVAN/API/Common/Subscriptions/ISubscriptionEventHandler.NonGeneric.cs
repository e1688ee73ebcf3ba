namespace Belretor.RENTEVAN.API.Common.Subscriptions
{
    /// <summary>
    /// Common base of the typed subscription event handlers.
    /// </summary>
    public interface ISubscriptionEventHandler
    {
    }
}
