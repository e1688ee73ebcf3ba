/*
 * Lets callers swap how a certificate is loaded from a path and password.
 */
using System.Security.Cryptography.X509Certificates;

namespace Belretor.RENTEVAN.Transport.Tcp
{
    public interface ICertificateProvider
    {
        X509Certificate2 Get(string path, string password);
    }
}
