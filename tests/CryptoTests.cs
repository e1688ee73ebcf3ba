/*
 * Exercises the crypto utilities one test at a time: RC4 and the scrambler, TLS encryption layers
 * over loopback TCP, certificate validation, a plain SSL client context, OpenSSL-compatible salted
 * AES, hashes and checksums, the split stream, and salted password hashes. The TLS and certificate
 * tests share the server certificate loaded from PEM files under the output directory. Tests that
 * open OperationContextScope call OperationContext.Init with an AsyncLocal provider first, since
 * scopes need a provider.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using Utils.Crypto.Auth;
using Veltelio.Utils.CommonStd.OperationContext;
using Veltelio.Utils.Crypto;
using Veltelio.Utils.Crypto.Layers;
using Xunit;

namespace Veltelio.Tests
{
    public class CryptoTests
    {
        /// <summary>
        /// Resolved against AppContext.BaseDirectory, so the certs folder has to sit beside the
        /// test binaries.
        /// </summary>
        private static readonly string CertDir = Path.Combine(AppContext.BaseDirectory, "certs");

        /// <summary>
        /// Pairs server.crt with server.key so the certificate carries the private key that TLS
        /// server authentication needs; each call loads a new instance.
        /// </summary>
        private static X509Certificate2 ServerCertificate() =>
            X509Certificate2.CreateFromPemFile(Path.Combine(CertDir, "server.crt"), Path.Combine(CertDir, "server.key"));

        [Fact]
        public void Scrambled_and_rc4_encrypted_buffer_comes_back_with_the_same_key_only()
        {
            // RFC 6229 keystream of the 128-bit key 01..10
            var zeros = new byte[16];
            // With all-zero input the output is the bare keystream, so this checks Run on its own
            // before the scrambler is layered over it.
            Assert.Equal(Convert.FromHexString("9ac7cc9a609d1ef7b2932899cde41b97"),
                Crypt.RC4.Run(new Crypt.RC4.State(Enumerable.Range(1, 16).Select(v => (byte)v).ToArray()), zeros, 0, 16));

            var data = Encoding.ASCII.GetBytes("announce 1.2.3.4");
            // The handshake bytes seed every StateContainer below together with the passphrase.
            var handshake = Crypt.Scrambler.Scramble(Encoding.ASCII.GetBytes("AABBCCseedmagic."));
            var scrambled = Crypt.Scrambler.Scramble(data);
            Assert.False(scrambled.SequenceEqual(data));

            // Each call builds a fresh StateContainer, so the keystream restarts every time; as
            // RC4 is an XOR, applying Rc4 twice with the same passphrase gives the input back,
            // which is what the unscramble below relies on.
            byte[] Rc4(string passphrase, byte[] buffer) =>
                Crypt.RC4.Run(new Crypt.RC4.StateContainer(handshake, passphrase).TxState, buffer, 0, buffer.Length);

            var encrypted = Rc4("first key", scrambled);
            Assert.False(encrypted.SequenceEqual(scrambled));

            Assert.True(Crypt.Scrambler.UnScramble(Rc4("first key", encrypted), out var result));
            Assert.Equal(data.Take(14), result.Take(14)); // the last two bytes carry the checksums
            // A different passphrase gives a different keystream, so UnScramble receives garbage
            // and returns false.
            Assert.False(Crypt.Scrambler.UnScramble(Rc4("other key", encrypted), out _));
        }

        /// <summary>
        /// Test peer on an encrypted TCP context: it either echoes what it receives back to the
        /// sender or hands the first received text to Received.
        /// </summary>
        private class Peer : EncryptedTcpContext
        {
            /// <summary>
            /// RunContinuationsAsynchronously keeps the awaiting test from running inline on the
            /// thread that calls TrySetResult from the receive path.
            /// </summary>
            public readonly TaskCompletionSource<string> Received = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            public bool Echo;

            public Peer(TcpClient client) : base(client)
            {
            }

            protected override Task OnReceiveDataAsync(byte[] buffer, int offset, int count)
            {
                var text = Encoding.UTF8.GetString(buffer, offset, count);
                // The length is count + 5 because "echo " is five bytes; for "hello server" that
                // is 12 + 5 = 17 bytes.
                if (Echo) Send(Encoding.UTF8.GetBytes("echo " + text), 0, count + 5);
                else Received.TrySetResult(text);
                return Task.CompletedTask;
            }
        }

        [Fact]
        public async Task Tls_contexts_exchange_data_over_loopback_with_the_project_ca()
        {
            OperationContext.Init(new AsyncLocalOperationContextProvider("tests"));

            // Port 0 takes a free port, read back from LocalEndpoint for the client's connect.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Peer server, client;
            try
            {
                // The contexts are opened in a scope that has ended when the server answers.
                using (new OperationContextScope())
                {
                    var clientTcp = new TcpClient();
                    // Accepting is started before connecting so the server-side TcpClient is ready
                    // once ConnectAsync returns.
                    var accept = listener.AcceptTcpClientAsync();
                    await clientTcp.ConnectAsync(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
                    server = new Peer(await accept) { Echo = true };
                    client = new Peer(clientTcp);

                    var serverTls = new TlsCryptServer(ServerCertificate());
                    var clientTls = new TlsCryptClient("localhost",
                        (sender, cert, chain, errors) => Crypt.ValidateVeltelioCertificate("localhost", cert, chain, errors, null));
                    // Layers are added before BeginAsyncRead so the first bytes read already pass
                    // through TLS.
                    server.AddEncryptionLayer(serverTls);
                    client.AddEncryptionLayer(clientTls);
                    server.BeginAsyncRead();
                    client.BeginAsyncRead();

                    // Both Init calls run together because each handshake side waits on the other;
                    // the ten-second bound keeps a stalled handshake from hanging the test.
                    var started = await Task.WhenAll(serverTls.Init(), clientTls.Init()).WaitAsync(TimeSpan.FromSeconds(10));
                    Assert.Equal(new[] { true, true }, started);
                }
            }
            finally
            {
                // Stopping the listener ends accepting only; the accepted connection stays open
                // for the exchange below.
                listener.Stop();
            }

            using (new OperationContextScope())
            {
                // 12 is the byte length of "hello server" in UTF-8.
                client.Send(Encoding.UTF8.GetBytes("hello server"), 0, 12);
                Assert.Equal("echo hello server", await client.Received.Task.WaitAsync(TimeSpan.FromSeconds(10)));
                client.Dispose();
                server.Dispose();
            }
        }

        [Fact]
        public void Certificate_validation_refuses_a_foreign_ca_and_another_host()
        {
            var now = DateTimeOffset.UtcNow;
            using var foreignKey = RSA.Create(2048);
            var foreignCaRequest = new CertificateRequest("CN=veltelio_ca", foreignKey, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            // Marks the certificate as a CA (no path length limit), valid one day on either side
            // of now.
            foreignCaRequest.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
            using var foreignCa = foreignCaRequest.CreateSelfSigned(now.AddDays(-1), now.AddDays(1));
            using var leafKey = RSA.Create(2048);
            var leafRequest = new CertificateRequest("CN=localhost", leafKey, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            // The leaf for localhost is signed by that foreign CA.
            using var foreignLeaf = leafRequest.Create(foreignCa, now.AddDays(-1), now.AddDays(1), new byte[] { 1, 2, 3, 4 });

            Assert.False(Crypt.ValidateVeltelioCertificate("localhost", foreignLeaf, null, SslPolicyErrors.RemoteCertificateChainErrors, null));
            Assert.True(Crypt.ValidateVeltelioCertificate("localhost", foreignLeaf, null, SslPolicyErrors.RemoteCertificateChainErrors, new[] { foreignCa }));
            // The project's server certificate is refused when the expected host name differs.
            Assert.False(Crypt.ValidateVeltelioCertificate("other.host", ServerCertificate(), null, SslPolicyErrors.RemoteCertificateChainErrors, null));
        }

        [Fact]
        public async Task Simple_ssl_context_refuses_a_certificate_the_system_does_not_trust()
        {
            OperationContext.Init(new AsyncLocalOperationContextProvider("tests"));
            using var scope = new OperationContextScope();
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                var accept = listener.AcceptTcpClientAsync();
                // Completes on the first data that reaches the context's receive callback.
                var received = new TaskCompletionSource<bool>();
                using var context = new SimpleSslContext("localhost", ((IPEndPoint)listener.LocalEndpoint).Port,
                    (buffer, offset, count) => Task.FromResult(received.TrySetResult(true)));
                using var tcp = await accept;
                using var ssl = new SslStream(tcp.GetStream());
                await ssl.AuthenticateAsServerAsync(ServerCertificate()).WaitAsync(TimeSpan.FromSeconds(10));
                await ssl.WriteAsync(Encoding.UTF8.GetBytes("hello"));
                // The project CA is not trusted by the system: the context drops the session and gets nothing.
                Assert.NotSame(received.Task, await Task.WhenAny(received.Task, Task.Delay(500)));
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void OpenSsl_salted_aes_reads_openssl_output_and_round_trips()
        {
            // printf 'zone 7 door open' | openssl enc -aes-256-cbc -md sha256 -pass pass:peer-pass | base64
            var fromOpenSsl = Convert.FromBase64String("U2FsdGVkX1/O50IFPK1V2g+AqdbmY1Ulw7DRG51Ib/Z8+MtFydDzsO50a9zx1Ze1");
            Assert.Equal("zone 7 door open", OpenSslEncryption.OpenSslDecrypt(fromOpenSsl, "peer-pass"));

            var encrypted = OpenSslEncryption.OpenSslEncrypt("zone 7 door open", "peer-pass");
            // OpenSSL's salted format begins with the eight ASCII bytes "Salted__", followed by
            // the salt.
            Assert.Equal("Salted__", Encoding.ASCII.GetString(encrypted, 0, 8));
            Assert.Equal("zone 7 door open", OpenSslEncryption.OpenSslDecrypt(encrypted, "peer-pass"));

            string wrong = null;
            // A wrong passphrase either throws CryptographicException or decrypts to other text;
            // both pass the check below.
            try { wrong = OpenSslEncryption.OpenSslDecrypt(encrypted, "other-pass"); }
            catch (CryptographicException) { }
            Assert.NotEqual("zone 7 door open", wrong);
        }

        [Fact]
        public void Hashes_and_checksums()
        {
            var guid = Guid.Parse("0f8fad5b-d9cb-469f-a165-70867728950e");
            // The string overload hashes the UTF-8 bytes of the string.
            Assert.Equal(Encoding.UTF8.GetBytes("beacon").GetXxHash32Code(), "beacon".GetXxHash32Code());
            Assert.NotEqual("beacon".GetXxHash64Code(), "beacom".GetXxHash64Code());
            // A Guid hashes like its 32-digit lowercase hex form without hyphens.
            Assert.Equal("0f8fad5bd9cb469fa16570867728950e".GetXxHash64Code(), guid.GetXxHash64Code());

            // Reference value of Fletcher's checksum (modulo 255)
            Assert.Equal(0xC8F0u, Fletcher16.Hash("abcde"));
        }

        [Fact]
        public async Task Split_stream_passes_input_and_output_and_releases_a_reader_on_stop()
        {
            var written = new MemoryStream();
            // Writes go out through OutputDataHandler; reads are served from data pushed in with
            // WriteInput.
            var split = new SplitStream
            {
                OutputDataHandler = (buffer, offset, count) => written.WriteAsync(buffer, offset, count)
            };
            await split.WriteAsync(new byte[] { 1, 2, 3 }, 0, 3);
            Assert.Equal(new byte[] { 1, 2, 3 }, written.ToArray());

            var buffer = new byte[16];
            // The read is started before any input exists and completes once WriteInput supplies
            // two bytes.
            var pending = split.ReadAsync(buffer, 0, buffer.Length);
            split.WriteInput(new byte[] { 4, 5 }, 0, 2);
            Assert.Equal(2, await pending.WaitAsync(TimeSpan.FromSeconds(5)));
            Assert.Equal(new byte[] { 4, 5 }, buffer.Take(2));
            split.WriteInput(new byte[] { 6 }, 0, 1);
            // Input already buffered is returned by the APM pair at once.
            Assert.Equal(1, split.EndRead(split.BeginRead(buffer, 0, buffer.Length, null, null)));

            pending = split.ReadAsync(buffer, 0, buffer.Length);
            // Clearing Running releases a waiting reader with 0, as at end of stream.
            split.Running = false;
            Assert.Equal(0, await pending.WaitAsync(TimeSpan.FromSeconds(5)));
        }

        [Fact]
        public void Password_hash_verifies_the_right_password_only()
        {
            // The salt, pepper index and rounds come out with the hash, and all four are needed to
            // verify.
            var hash = Auth.Sha1PasswordGenerate("door-secret", out var salt, out var pepperIndex, out var rounds);
            Assert.True(Auth.Sha1PasswordVerify("door-secret", salt, pepperIndex, rounds, hash));
            // Changing the case of a single character is enough to fail verification.
            Assert.False(Auth.Sha1PasswordVerify("door-secreT", salt, pepperIndex, rounds, hash));
        }
    }
}
