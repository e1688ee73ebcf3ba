namespace Belretor.RENTEVAN.API.Common.Messaging
{
    /// <summary>
    /// Marks a message the server sends on its own, outside any subscription.
    /// </summary>
    public interface IIncomingMessage
    {
    }
}
