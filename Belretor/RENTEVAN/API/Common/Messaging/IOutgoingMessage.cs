namespace Belretor.RENTEVAN.API.Common.Messaging
{
    /// <summary>
    /// Marks a message sent to the server without a reply.
    /// </summary>
    public interface IOutgoingMessage
    {
    }
}
