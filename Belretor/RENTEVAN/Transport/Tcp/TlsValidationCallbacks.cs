/*
 * Provides a certificate validation callback that accepts a peer only when SslStream reports no
 * policy errors.
 */
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace Belretor.RENTEVAN.Transport.Tcp
{
    public static class TlsValidationCallbacks
    {
        public static bool Default(
            object sender,
            X509Certificate cert,
            X509Chain chain,
            SslPolicyErrors policyErrors)
        {
            // Any name mismatch, chain error or missing certificate fails the handshake.
            return policyErrors == SslPolicyErrors.None;
        }
    }
}
