/*
 * Authentication modes a connection request can pick through its Type property.
 */
namespace Veltelio.SmuxClient.Contracts
{
    public enum AuthType
    {
        None = 0,
        Ips = 1
    }
}
