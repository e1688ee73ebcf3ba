/*
 * Byte-backed reasons for a connection ending; the values run from 0 upward in declaration order.
 */
namespace Belretor.RENTEVAN.API.Common
{
    public enum CloseReason : byte
    {
        ConnectionError,
        ConnectTimeout,
        ConnectError,
        ConnectionTimeout,
        FailedToConnect,
        FailedToReconnect,
        ClosedByClient,
        ClosedByServer
    }
}
