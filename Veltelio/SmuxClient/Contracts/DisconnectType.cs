/*
 * Categories of disconnection, passed as the first argument to OnDisconnected.
 */
namespace Veltelio.SmuxClient.Contracts
{
    public enum DisconnectType
    {
        Permanent = 0,
        Transient = 1,
        Graceful = 2
    }
}
