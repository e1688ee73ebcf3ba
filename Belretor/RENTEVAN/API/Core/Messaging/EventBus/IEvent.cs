namespace Belretor.RENTEVAN.API.Core.Messaging.EventBus
{
    /// <summary>
    /// Marks an event published on the connection's EventBus (not a server event).
    /// </summary>
    internal interface IEvent
    {
    }
}
