/*
 * Holds client TLS options that cannot change after construction. They cover whether to use TLS,
 * the target host passed to the handshake, an optional client certificate and the
 * server-certificate validation callback. NoTls is a shared instance for plain connections.
 */
using System;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace Belretor.RENTEVAN.Transport.Tcp
{
    public class TlsClientSettings
    {
        public static readonly TlsClientSettings NoTls = new TlsClientSettings(false, null, null, null);

        public TlsClientSettings(
            bool useTlsConnection,
            string serverHostName,
            X509Certificate2 clientCertificate,
            RemoteCertificateValidationCallback serverCertificateValidationCallback)
        {

            // A validation callback is required only when TLS is on. With TLS off every argument
            // may be null, as NoTls shows.
            if (useTlsConnection && serverCertificateValidationCallback == null)
                throw new ArgumentNullException(nameof(serverCertificateValidationCallback));
            
            UseTlsConnection = useTlsConnection;
            ServerHostName = serverHostName;
            ClientCertificate = clientCertificate;
            ServerCertificateValidationCallback = serverCertificateValidationCallback;
        }

        public bool UseTlsConnection { get; }
        public string ServerHostName { get; }
        public X509Certificate2 ClientCertificate { get; }
        public RemoteCertificateValidationCallback ServerCertificateValidationCallback { get; }
    }
}
