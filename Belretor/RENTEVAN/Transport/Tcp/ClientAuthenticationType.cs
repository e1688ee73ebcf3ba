/*
 * Names the modes for authenticating clients: none, or by certificate authority.
 */
namespace Belretor.RENTEVAN.Transport.Tcp
{
    public enum ClientAuthenticationType
    {
        None,
        CertificateAuthority
    }
}
