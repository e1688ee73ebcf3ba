namespace Belretor.RENTEVAN.API.Common.Messaging
{
    /// <summary>
    /// Marks a request the server answers with a TResponse.
    /// </summary>
    public interface IOutgoingRequest<TResponse>
    {
    }
}
