namespace Belretor.RENTEVAN.API.Common.Messaging
{
    /// <summary>
    /// Marks an event the server pushes to a subscription.
    /// </summary>
    public interface IEvent
    {
    }
}
