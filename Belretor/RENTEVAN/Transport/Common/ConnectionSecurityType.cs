namespace Belretor.RENTEVAN.Transport.Common
{
    /// <summary>
    /// What a connection is asked to be; the TCP connector takes TLS use from its settings.
    /// </summary>
    public enum ConnectionSecurityType
    {
        Encrypted
    }
}
