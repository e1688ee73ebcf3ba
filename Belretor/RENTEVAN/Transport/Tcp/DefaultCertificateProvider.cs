/*
 * Loads a certificate by building an X509Certificate2 straight from the file path and password,
 * with no caching.
 */
using System.Security.Cryptography.X509Certificates;

namespace Belretor.RENTEVAN.Transport.Tcp
{
    public class DefaultCertificateProvider : ICertificateProvider
    {
        public X509Certificate2 Get(string path, string password)
        {
            return new X509Certificate2(path, password);
        }
    }
}
