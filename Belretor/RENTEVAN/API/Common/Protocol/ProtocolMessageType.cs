namespace Belretor.RENTEVAN.API.Common.Protocol
{
    /// <summary>
    /// Session-level message ids (CoreMessageId's HEARTBEAT_REQUEST, HEARTBEAT_RESPONSE, ERROR);
    /// an ERROR with no correlation id closes the connection.
    /// </summary>
    public enum ProtocolMessageType : ushort
    {
        Ping = 240,
        Pong = 241,
        CloseConnection
    }
}
