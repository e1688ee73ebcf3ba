/*
 * Reasons passed as the second argument to a request's OnDisconnected callback.
 */
namespace Veltelio.SmuxClient.Contracts
{
    public enum DisconnectReason
    {
        TokenInvalid = 0,
        YouToldMeTo = 1,
        Redirect = 2,
        Other = 3,
        RemoteClientDisconnected = 4
    }
}
