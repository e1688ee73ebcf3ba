/*
 * Bundles Base64 and hash helpers, certificate checking, an RC4 keystream, a 16-byte reversible
 * scrambler and a TLS wrapper that runs over caller-supplied byte handlers. RC4.StateContainer
 * reads a seed and magic from handshake bytes 6–13 through Scrambler, builds a passphrase-mixed
 * key plate, scrambles it and derives separate RX and TX RC4 states from it. TlsBase stacks an
 * SslStream on a SplitStream. Peer bytes enter through DataFromPeer, decrypted bytes leave through
 * InputDataHandler from a background read loop, and plaintext given to DataToPeer is held by
 * TlsWriter until the handshake ends and then written out through OutputDataHandler. StartAsync
 * must run before data flows, and StopAsync ends it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using HashDepot;
using Veltelio.Utils.Crypto.Properties;
using Veltelio.Utils.CommonStd.Classes;
using Veltelio.Utils.CommonStd.Localization;
using Veltelio.Utils.CommonStd.Strings;
using Veltelio.Utils.CommonStd.Tasks;
using Veltelio.Utils.CommonStd;

namespace Veltelio.Utils.Crypto
{

    public static class Crypt
    {
        /// <summary>
        /// Shared by both Random overloads, which lock on it because System.Random is not safe for
        /// concurrent use.
        /// </summary>
        private static readonly Random RandomGenerator = new Random();

        /// <summary>
        /// Returns 0..max-1, and Random(0) returns 0; a negative max makes Random.Next throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static int Random(int max)
        {
            lock (RandomGenerator)
            {
                return RandomGenerator.Next(max);
            }
        }

        /// <summary>
        /// The lower bound is inclusive and the upper exclusive, so Random(1, 7) yields 1..6; min
        /// greater than max throws.
        /// </summary>
        public static int Random(int min, int max)
        {
            lock (RandomGenerator)
            {
                return RandomGenerator.Next(min, max);
            }
        }

        public static string Base64Encode(string s)
        {
            // The text is encoded as UTF-8 first; a null string throws from GetBytes.
            return Base64Encode(Encoding.UTF8.GetBytes(s));
        }

        public static string Base64Encode(byte[] data)
        {
            return Convert.ToBase64String(data);
        }

        public static string Base64Encode(byte[] data, int offset, int count)
        {
            // Encodes only data[offset..offset+count-1].
            return Convert.ToBase64String(data, offset, count);
        }

        public static byte[] Base64Decode(string s)
        {
            // Null is treated as empty input, which decodes to an empty array.
            var chars = (s ?? "").ToCharArray();

            // Per RFC4648 Section 5
            for (var i = 0; i < chars.Length; ++i)
            {
                // Maps URL-safe characters back to the standard alphabet, so "-_,," becomes "+/=="
                // before decoding; any other invalid character still makes Convert throw
                // FormatException.
                switch (chars[i])
                {
                    case '-':
                        chars[i] = '+';
                        break;
                    case '_':
                        chars[i] = '/';
                        break;
                    case ',':
                        chars[i] = '=';
                        break;
                }
            }

            return Convert.FromBase64CharArray(chars, 0, chars.Length);
        }

        public static string Base64DecodeString(string s)
        {
            // Accepts standard or URL-safe Base64 and reads the resulting bytes as UTF-8.
            var b = Base64Decode(s);
            return Encoding.UTF8.GetString(b, 0, b.Length);
        }

        public static string Base64Decode1252String(string s)
        {
            var b = Base64Decode(s);
            // Uses the same decoding, but turns the bytes into text with
            // Translation.VeltelioEncoding instead of UTF-8.
            return Translation.VeltelioEncoding.GetString(b, 0, b.Length);
        }

        public static string Sha1Sum(byte[] data)
        {
            using (var algo = SHA1.Create())
            {
                // BitConverter.ToString gives "AB-CD" style text, and removing the dashes and
                // lowercasing gives "abcd". Every digest here is therefore lowercase hex, 40
                // characters for SHA-1.
                return BitConverter.ToString(algo.ComputeHash(data)).Replace("-", String.Empty).ToLowerInvariant();
            }
        }

        public static string Md5Hash(Stream stream)
        {
            using (var algo = MD5.Create())
            {
                // Hashes from the stream's current position to its end; the stream is neither
                // rewound nor disposed here.
                return BitConverter.ToString(algo.ComputeHash(stream)).Replace("-", String.Empty).ToLowerInvariant();
            }
        }

        public static string Md5Sum(byte[] data)
        {
            using (var algo = MD5.Create())
            {
                // Yields 32 lowercase hex characters.
                return BitConverter.ToString(algo.ComputeHash(data)).Replace("-", String.Empty).ToLowerInvariant();
            }
        }

        public static string Md5SumUtf8(string s)
        {
            return Md5Sum(Encoding.UTF8.GetBytes(s));
        }

        public static string Sha1SumUtf8(string s)
        {
            return Sha1Sum(Encoding.UTF8.GetBytes(s));
        }

        public static bool Sha1Verify(byte[] data, string hash)
        {
            // Equals is an ordinal, case-sensitive comparison, so the expected hash must be
            // lowercase hex with no separators; "ABCD" fails where "abcd" matches.
            return Sha1Sum(data).Equals(hash);
        }

        public static string Sha256Sum(byte[] data)
        {
            using (var algo = SHA256.Create())
            {
                // Yields 64 lowercase hex characters.
                return BitConverter.ToString(algo.ComputeHash(data)).Replace("-", String.Empty).ToLowerInvariant();
            }
        }

        public static string Sha256SumUtf8(string s)
        {
            return Sha256Sum(Encoding.UTF8.GetBytes(s));
        }

        public static bool Sha256Verify(byte[] data, string hash)
        {
            // The same comparison rule as Sha1Verify applies.
            return Sha256Sum(data).Equals(hash);
        }

        /// <summary>
        /// Filled on the first read of VeltelioCertificateAuthorities and reused on every later
        /// read.
        /// </summary>
        private static X509Certificate2[] _certCache;

        /// <summary>
        /// Three CA certificates loaded from assembly resources form the base set of roots that
        /// ValidateVeltelioCertificate accepts.
        /// </summary>
        public static X509Certificate2[] VeltelioCertificateAuthorities
        {
            get
            {
                // The certificate authorities are included as resources in this assembly.
                return _certCache ?? (_certCache = new[]
                {
                    new X509Certificate2(Resources.century),
                    new X509Certificate2(Resources.veltelio_ca),
                    new X509Certificate2(Resources.unity_ca),
                });
            }
        }

        /// <summary>
        /// Judges the certificate from a chain it builds itself, ignoring inputChain. The host must
        /// match the leaf's simple name or a SAN entry, and the chain must end at a known CA with
        /// no error other than an untrusted root.
        /// </summary>
        public static bool ValidateVeltelioCertificate(string host, X509Certificate cert, X509Chain inputChain, SslPolicyErrors sslPolicyErrors, X509Certificate2[] additionalCAs)
        {
            // Revocation is not checked and no verification flags are relaxed, so problems show up
            // in ChainStatus, for example UntrustedRoot for roots known only through ExtraStore.
            var chain = new X509Chain
            {
                ChainPolicy = {RevocationMode = X509RevocationMode.NoCheck, VerificationFlags = X509VerificationFlags.NoFlag}
            };
            try
            {
                var allCAs = VeltelioCertificateAuthorities.ToList();
                // Caller-supplied CAs, when not null, are appended to the three built-in ones.
                if (additionalCAs != null) additionalCAs.SelectAction(allCAs.AddRange);

                chain.ChainPolicy.ExtraStore.AddRange(allCAs.ToArray());
                // Build's return value is ignored; the outcome is judged below from ChainElements
                // and ChainStatus.
                chain.Build(new X509Certificate2(cert));

                // Element 0 is the certificate under test, and its simple name is the first
                // candidate host name.
                var mainCert = chain.ChainElements[0].Certificate;
                var nameList = new List<string> {mainCert.GetNameInfo(X509NameType.SimpleName, false)};

                var en = mainCert.Extensions.GetEnumerator();
                while (en.MoveNext())
                {
                    var ext = en.Current;
                    if (ext.Oid.Value != "2.5.29.17") continue;
                    var e = new AsnEncodedData(ext.Oid, ext.RawData);
                    // Multi-line formatting gives one entry per line, such as "DNS
                    // Name=api.example.com"; the text after the first '=' is kept, here
                    // "api.example.com".
                    nameList.AddRange(e.Format(true).SplitNoEmpty('\r', '\n').Select(name => name.OrdFromFirstIndexEndOf("=")));
                }

                // Rejects when no candidate name matches the host, however valid the chain is.
                if (nameList.All(name => !WildcardMatch(host, name))) return false;
                // When the platform's only reported error is a name mismatch, the name check above
                // overrides it and the certificate is accepted without the root check below.
                if (sslPolicyErrors == SslPolicyErrors.RemoteCertificateNameMismatch) return true;

                // The last chain element is the root the chain ended at.
                var rootCert = chain.ChainElements[chain.ChainElements.Count - 1].Certificate;
                // The root's thumbprint must be one of allCAs. After that, every status must be
                // UntrustedRoot, which is expected for roots supplied only through ExtraStore. An
                // empty status list also passes, because All over an empty sequence is true.
                return allCAs.All(v => v.Thumbprint != rootCert.Thumbprint)
                    ? false
                    : chain.ChainStatus.All(v => v.Status == X509ChainStatusFlags.UntrustedRoot);
            }
            finally
            {
                // Runs on every path, including exceptions from Build or from extension parsing.
                chain.Reset();
            }
        }

        private static bool WildcardMatch(string host, string name)
        {
            // Accepts an exact match or a one-label wildcard. For host "a.example.com" and name
            // "*.example.com", the host's tail from its first '.' and the name without '*' must
            // both be ".example.com". Host "example.com" yields ".com" and fails, and
            // "x.a.example.com" yields ".a.example.com" and fails.
            return (name == host
                || (host.OrdContains(".")
                && name.OrdStartsWith("*.")
                && host.OrdFromFirstIndexOf(".") == name.Substring(1)));
        }

        /// <summary>
        /// Pure managed code implementation of RC4
        /// </summary>
        public class RC4
        {
            /// <summary>
            /// Magic string
            /// </summary>
            public const string KeyWord = "cstart io123";
            /// <summary>
            /// Length of the key plate; State reads key[I &amp; 0xF], so only 16 key bytes are ever
            /// used.
            /// </summary>
            private const int KeyLength = 16;

            /// <summary>
            /// Managed implementation of RC4
            /// </summary>
            /// <param name="s"><see cref="RC4.State"/></param>
            /// <param name="data">Input data</param>
            /// <param name="offset">Offset of <paramref name="data"/> where crypt starts at</param>
            /// <param name="count">Number of <paramref name="data"/> bytes to process</param>
            /// <returns>Result of the operation as <see cref="Array"/> of <see cref="byte"/></returns>
            public static byte[] Run(State s, byte[] data, int offset, int count)
            {
                // Locking the state makes concurrent calls on one state consume keystream bytes in
                // sequence.
                lock (s)
                {
                    // Returns a new array of count bytes and leaves data untouched. XOR with the
                    // keystream is its own inverse, so the same call encrypts and decrypts while
                    // both sides keep their states in step; passing zeros only advances the
                    // keystream.
                    return data.Skip(offset).Take(count).Select(b =>
                    {
                        // + binds tighter than &, so this is (I + 1) & 0xff, and 255 wraps to 0.
                        s.I = s.I + 1 & 0xff;
                        s.J = s.J + s.Bytes[s.I] & 0xff;
                        s.Swap();
                        // Each output byte is the input XOR S[(S[I] + S[J]) & 0xff], read after
                        // the swap.
                        return (byte)(b ^ s.Bytes[(s.Bytes[s.I] + s.Bytes[s.J]) & 0xff]);
                    }).ToArray();
                }
            }

            /// <summary>
            /// Managed implementation of VeltelioRC4 Inflight/Middle-Mile decryption.
            /// </summary>
            public class StateContainer
            {
                /// <summary>
                /// Seed and Magic are read from these bytes, so the array needs at least 14 bytes.
                /// </summary>
                private readonly byte[] _handshake;
                /// <summary>
                /// Encoded as ASCII for the key; an empty passphrase makes Key throw
                /// IndexOutOfRangeException at p[0].
                /// </summary>
                private readonly string _passphrase;

                /// <summary>
                /// Create a <see cref="StateContainer"/> to decode Inflight/Middle-Mile streams
                /// </summary>
                /// <param name="handshake">Handshake as <see cref="Array"/> of <see cref="byte"/></param>
                /// <param name="passphrase">MiddleMile/Inflight passphrase</param>
                public StateContainer(byte[] handshake, string passphrase)
                {
                    _handshake = handshake;
                    _passphrase = passphrase;
                }

                /// <summary>
                /// Seed taken from the handshake
                /// </summary>
                internal ulong Seed => Scrambler.GetSeed(_handshake);

                /// <summary>
                /// Magic taken from the handshake
                /// </summary>
                private ulong Magic => Scrambler.GetMagic(_handshake);

                /// <summary>
                /// 4-byte challenge for RC4 key
                /// </summary>
                private byte[] Challenge
                {
                    get
                    {
                        // Keeps the low 32 bits of Seed XOR Magic, least significant byte first,
                        // so 0x04030201 gives {1,2,3,4}.
                        var chal = Seed ^ Magic;
                        var ret = new byte[4];
                        for (var i = 0; i < ret.Length; i++) ret[i] = (byte)(chal >> (i * 8));
                        return ret;
                    }
                }

                /// <summary>
                /// Sum of challenge bytes, modulo 16
                /// </summary>
                private int Skip => Challenge.Sum(v => v) & 0xf;

                /// <summary>
                /// Computed once on first use and reused afterwards.
                /// </summary>
                private byte[] _key;

                /// <summary>
                /// 16 bytes, fixed plate xor-ed with passphrase and challenge, then scrambled
                /// </summary>
                private byte[] Key
                {
                    get
                    {
                        if (_key == null)
                        {
                            var challenge = Challenge;
                            var plate = new byte[KeyLength];
                            // The plate starts as 'A' + i, that is bytes 65..80.
                            for (var i = 0; i < plate.Length; i++) plate[i] = (byte)(i + Encoding.ASCII.GetBytes("A")[0]);

                            var p = Encoding.ASCII.GetBytes(_passphrase);
                            // j cycles through the passphrase, so a 5-byte passphrase repeats
                            // every 5 positions while challenge bytes repeat every 4.
                            var j = 0;
                            for (var i = 0; i < plate.Length; i++)
                            {
                                // challenge.Length - 1 is 3, so i & 3 picks challenge byte i mod
                                // 4.
                                plate[i] ^= (byte)(p[j++] ^ challenge[i & (challenge.Length - 1)]);
                                if (j == p.Length) j = 0;
                            }

                            // Scramble overwrites plate bytes 14 and 15 with its checksums before
                            // mixing.
                            _key = Scrambler.Scramble(plate);
                        }

                        return _key;
                    }
                }

                /// <summary>
                /// Built once under the container lock and shared by every RX caller.
                /// </summary>
                private State _rxState;

                /// <summary>
                /// <see cref="RC4.State"/> encapsulating all RX Inflight/Middle-Mile decoding state 
                /// </summary>
                public State RxState
                {
                    get
                    {
                        lock (this)
                        {
                            // Later calls return the same object, whose keystream position keeps
                            // advancing with each Run.
                            if (_rxState != null) return _rxState;
                            var state = new State(Key);
                            // Encrypts Skip + 1 zero bytes to discard keystream. Skip is the
                            // challenge byte sum mod 16, so {1,2,3,4} gives 10, and RX discards 11
                            // bytes.
                            RC4.Run(state, new byte[Skip + 1], 0, Skip + 1);
                            _rxState = state;
                            return _rxState;
                        }
                    }
                }

                private State _txState;

                /// <summary>
                /// <see cref="RC4.State"/> encapsulating all TX Inflight/Middle-Mile decoding state 
                /// </summary>
                public State TxState
                {
                    get
                    {
                        lock (this)
                        {
                            if (_txState != null) return _txState;
                            var state = new State(Key);
                            // Discards Skip bytes, 10 in the example above, which is one fewer
                            // than RxState from the same key.
                            RC4.Run(state, new byte[Skip], 0, Skip);
                            _txState = state;
                            return _txState;
                        }
                    }
                }
            }

            /// <summary>
            /// Holds the RC4 permutation and its two indices; Run steps it in place.
            /// </summary>
            public class State
            {
                /// <summary>
                /// A permutation of 0..255.
                /// </summary>
                public byte[] Bytes;
                public int I;
                public int J;

                public State(IList<byte> key)
                {
                    // Key scheduling starts from the identity permutation and swaps by key bytes;
                    // the key must have at least 16 elements.
                    Bytes = Enumerable.Range(0, 256).Select(v => (byte)v).ToArray();
                    while (I < Bytes.Length)
                    {
                        J = J + Bytes[I] + key[I & 0xF] & 0xff;
                        Swap();

                        ++I;
                    }

                    // The indices are reset so Run starts generating from I = J = 0.
                    I = 0;
                    J = 0;
                }

                public void Swap()
                {
                    // Used both by key scheduling and by Run.
                    var s = Bytes[I];
                    Bytes[I] = Bytes[J];
                    Bytes[J] = s;
                }
            }
        }

        /// <summary>
        /// Provides a reversible 16-byte mixing with a two-byte checksum, plus readers for the MAC,
        /// seed and magic fields of handshake arrays.
        /// </summary>
        public static class Scrambler
        {
            /// <summary>
            /// Length of input and output arrays
            /// </summary>
            public const int ByteArraySize = 16;

            /// <summary>
            /// Required length of string input for reverse function (<see cref="UnScramble(string,out byte[])"/>)
            /// </summary>
            public const int HexStringLength = 32;

            /// <summary>
            /// Convert hexadecimal string to data bytes, and unscramble
            /// </summary>
            /// <param name="dataString">String of hexadecimal bytes</param>
            /// <param name="result">Output from <see cref="Scramble"/></param>
            /// <returns>True if the parity check was valid</returns>
            public static bool UnScramble(string dataString, out byte[] result)
            {
                // Needs exactly 32 characters; a null string throws NullReferenceException here.
                if (dataString.Length != HexStringLength)
                {
                    throw new InvalidDataException($"Scrambled string must be {HexStringLength} characters long");
                }

                var data = new byte[ByteArraySize];
                for (var i = 0; i < data.Length; i++)
                {
                    // ByteArraySize, which is 16, is passed as the radix, so each two-character
                    // pair is read as hex, e.g. "1f" gives 31; non-hex characters throw
                    // FormatException.
                    data[i] = Convert.ToByte(dataString.Substring(i * 2, 2), ByteArraySize);
                }

                return UnScramble(data, out result);
            }

            /// <summary>
            /// Crude complex scrambling algorithm, which runs the input through 16 XOR stages of PLFSR.
            /// Also adds a checksum byte and a parity byte
            /// </summary>
            /// <param name="data">Data to scramble. Needs to be <see cref="ByteArraySize"/> bytes long; the last two bytes are replaced by the checksums</param>
            /// <returns>Result, as <see cref="byte"/> array</returns>
            public static byte[] Scramble(byte[] data)
            {
                if (data.Length != ByteArraySize)
                {
                    throw new InvalidDataException($"Data to scramble must be {ByteArraySize} bytes long");
                }

                var result = new byte[data.Length];
                // Works on a copy, so the caller's array is unchanged.
                data.CopyTo(result, 0);

                int signedSum = 0;
                int signedXor = 0;
                // The checksums cover only bytes 0..13; input bytes 14 and 15 are ignored and
                // replaced.
                for (var i = 0; i < 14; i++)
                {
                    signedSum += result[i];
                    signedXor ^= result[i];
                }

                // Stores the low bytes of the sum and the XOR. Fourteen bytes of 0x10 give a sum
                // of 224 (0xE0) and an XOR of 0.
                result[14] = BitConverter.GetBytes(signedSum)[0];
                result[15] = BitConverter.GetBytes(signedXor)[0];

                // Round i seeds a register from result[i] and XORs its successive low bytes into
                // every other byte. result[i] is not changed in its own round, so UnScramble can
                // rebuild the same seed when it undoes the rounds in reverse.
                for (var i = 0; i < ByteArraySize; ++i)
                {
                    var plfsr = 9984 + result[i];
                    for (var j = 0; j < ByteArraySize; ++j)
                    {
                        if (i == j) continue;
                        if (plfsr == 21845) plfsr--;
                        // Shifts left one bit per step and adds a feedback bit from bits 15, 1 and
                        // 0, inverted. The int grows leftwards, but only its low byte is used.
                        plfsr = (plfsr << 1) + (((plfsr >> 15) ^ (plfsr >> 1) ^ plfsr ^ 1) & 1);
                        // On little-endian platforms, byte 0 of GetBytes is the register's low
                        // byte.
                        result[j] ^= BitConverter.GetBytes(plfsr)[0];
                    }
                }

                // Runs only under a debugger: round-trips the result and throws if the checksum
                // fails or bytes 0..13 differ.
                if (Debugger.IsAttached)
                {
                    byte[] unscrambled;
                    if (!UnScramble(result, out unscrambled))
                    {
                        throw new Exception("Scrambler is broken - checksum error");
                    }

                    for (var i = 0; i < 14; i++)
                    {
                        if (unscrambled[i] != data[i])
                        {
                            throw new Exception("Scrambler is broken - data error");
                        }
                    }
                }

                return result;
            }

            /// <summary>
            /// Reverse of <see cref="Scramble"/>
            /// </summary>
            /// <param name="data">Input, as output from <see cref="Scramble"/></param>
            /// <param name="result">Output, as input from <see cref="Scramble"/></param>
            /// <returns>True if the parity check was valid</returns>
            public static bool UnScramble(byte[] data, out byte[] result)
            {
                if (data.Length != ByteArraySize)
                {
                    throw new InvalidDataException($"Scrambled data must be {ByteArraySize} bytes long");
                }

                // Works on a copy; result is assigned even when the check later fails.
                result = new byte[data.Length];
                data.CopyTo(result, 0);

                // Rounds run from 15 down to 0. Undoing rounds 15..i+1 first restores result[i] to
                // the value Scramble seeded round i with, so the same register sequence is
                // regenerated and its XORs cancel.
                for (var i = ByteArraySize - 1; i >= 0; --i)
                {
                    var plfsr = 9984 + result[i];
                    for (var j = 0; j < ByteArraySize; ++j)
                    {
                        if (i == j) continue;
                        if (plfsr == 21845) plfsr--;
                        plfsr = (plfsr << 1) + (((plfsr >> 15) ^ (plfsr >> 1) ^ plfsr ^ 1) & 1);
                        result[j] ^= BitConverter.GetBytes(plfsr)[0];
                    }
                }

                // Recomputes the checksums over the recovered bytes 0..13 and compares them with
                // recovered bytes 14 and 15. False means corrupt data or input that did not come
                // from Scramble, and result still holds the recovered bytes.
                int signedSum = 0;
                int signedXor = 0;
                for (var i = 0; i < 14; i++)
                {
                    signedSum += result[i];
                    signedXor ^= result[i];
                }

                return BitConverter.GetBytes(signedSum)[0] == result[14] && BitConverter.GetBytes(signedXor)[0] == result[15];
            }

            /// <summary>
            /// Function for u8 output
            /// </summary>
            /// <param name="nOnce">nOnce value</param>
            /// <param name="passphrase">Access point passphrase as <see cref="string"/></param>
            /// <returns>Channel and <see cref="Scramble(byte[])"/> key</returns>
            public static (int channel, byte[] key) UnscrambleBroadcast(long nOnce, string passphrase)
            {
                // Only the first four bytes are used, through i & 3.
                var intArray = BitConverter.GetBytes(nOnce);
                var result = new byte[ByteArraySize];

                for (var i = 0; i < ByteArraySize; i++)
                {
                    // Starts from the same 'A' + i plate as StateContainer.Key.
                    result[i] = (byte)(i + 'A');
                }

                for (var i = 0; i < ByteArraySize; i++)
                {
                    // Each passphrase character is XORed in and narrowed to a byte; an empty
                    // passphrase throws DivideByZeroException from the modulo.
                    result[i] ^= (byte)(passphrase[i % passphrase.Length] ^ intArray[i & 3]);
                }

                int signedSum = 0;
                int signedXor = 0;
                for (var i = 0; i < 14; i++)
                {
                    signedSum += result[i];
                    signedXor ^= result[i];
                }

                // Computes the same checksum bytes as Scramble, written as masked casts.
                result[14] = (byte)(signedSum & 0xff);
                result[15] = (byte)(signedXor & 0xff);

                // Repeats Scramble's rounds, but keeps the register to 16 bits at each step.
                for (var i = 0; i < ByteArraySize; ++i)
                {
                    int plfsr = 9984 + result[i];
                    for (var j = 0; j < ByteArraySize; ++j)
                    {
                        if (i == j) continue;
                        if ((plfsr & 0xffff) == 21845) plfsr--;
                        plfsr = (plfsr << 1) + (((plfsr >> 15) ^ (plfsr >> 1) ^ plfsr ^ 1) & 1) & 0xffff;
                        result[j] = (byte)(result[j] ^ plfsr);
                    }
                }

                // The channel is the sum of nOnce's first four bytes mod 16, in 0..15. On a
                // little-endian machine, nOnce 0x04030201 gives bytes 1,2,3,4, a sum of 10 and
                // channel 10. The key is returned already scrambled.
                return ((intArray[0] + intArray[1] + intArray[2] + intArray[3]) & 0xf, result);
            }

            public static string GetMac(byte[] data)
            {
                // Formats bytes 0..5 as colon-separated uppercase hex, e.g. "0A:1B:2C:3D:4E:5F";
                // data needs at least 6 bytes.
                return $"{data[0]:x2}:{data[1]:x2}:{data[2]:x2}:{data[3]:x2}:{data[4]:x2}:{data[5]:x2}".ToUpperInvariant();
            }

            public static ulong GetSeed(byte[] data)
            {
                // Reads bytes 6..9 little-endian, so 01 02 03 04 gives 0x04030201.
                return (ulong)data[6] | ((ulong)data[7] << 8) | ((ulong)data[8] << 16) | ((ulong)data[9] << 24);
            }

            public static ulong GetMagic(byte[] data)
            {
                // Reads bytes 10..13 in the same order as GetSeed.
                return (ulong)data[10] | ((ulong)data[11] << 8) | ((ulong)data[12] << 16) | ((ulong)data[13] << 24);
            }
        }


        /// <summary>
        /// Simple TLS stream wrapper which uses pooled memory
        /// Enet is a crazy sneaky protocol, and you cannot have a blocking TLS stream.
        /// </summary>
        public class TlsServer : TlsBase
        {
            /// <summary>
            /// Presented during the server handshake, so it must carry a private key.
            /// </summary>
            private readonly X509Certificate2 _cert;

            public TlsServer(X509Certificate2 cert) : base(null)
            {
                _cert = cert;
            }

            protected override async Task Authenticate(SslStream stream, System.Security.Authentication.SslProtocols enabledSslProtocols)
            {
                // Requests no client certificate and does no revocation check; only the protocols
                // passed by StartAsync are allowed.
                await stream.AuthenticateAsServerAsync(_cert, false, enabledSslProtocols, false);
            }
        }

        /// <summary>
        /// Simple TLS stream wrapper which uses pooled memory
        /// Enet is a crazy sneaky protocol, and you cannot have a blocking TLS stream.
        /// </summary>
        public class TlsClient : TlsBase
        {
            private readonly string _targetHost;

            public TlsClient(string targetHost, RemoteCertificateValidationCallback callback) : base(callback)
            {
                // Sent to the server during the handshake and handed to the validation callback.
                _targetHost = targetHost;
            }

            protected override async Task Authenticate(SslStream stream, System.Security.Authentication.SslProtocols enabledSslProtocols)
            {
                // Offers no client certificates; the server certificate is judged by the callback
                // given to the constructor.
                await stream.AuthenticateAsClientAsync(_targetHost, null, enabledSslProtocols, false);
            }
        }

        /// <summary>
        /// Owns one SslStream per instance; subclasses only choose the server or client handshake.
        /// </summary>
        public abstract class TlsBase
        {
            /// <summary>
            /// Data going to peer/enet output
            /// </summary>
            public Layers.CryptBase.DataHandler OutputDataHandler;

            /// <summary>
            /// Data coming from peer/enet input
            /// </summary>
            public Layers.CryptBase.DataHandler InputDataHandler;

            private readonly SslStream _sslStream;
            private readonly TlsWriter _writer;
            private readonly SplitStream _splitStream;

            protected TlsBase(RemoteCertificateValidationCallback callback)
            {
                // The lambda reads OutputDataHandler at call time, so the handler can be set or
                // replaced after construction.
                _splitStream = new SplitStream {OutputDataHandler = (buffer, offset, count) => OutputDataHandler?.Invoke(buffer, offset, count)};
                // With leaveInnerStreamOpen false, disposing the SslStream also disposes the
                // SplitStream.
                _sslStream = new SslStream(_splitStream, false, callback, null, EncryptionPolicy.RequireEncryption);
                // Holds plaintext until OnAuthComplete is called.
                _writer = new TlsWriter(_sslStream);
            }

            protected abstract Task Authenticate(SslStream stream, System.Security.Authentication.SslProtocols enabledSslProtocols);

            /// <summary>
            /// Optional bytes written to the split stream before the handshake, outside TLS; the
            /// setter is public and the getter private.
            /// </summary>
            public byte[] GoAhead { private get; set; }

            private readonly System.Threading.CancellationTokenSource _cancel = new System.Threading.CancellationTokenSource();

            public async Task StopAsync()
            {
                // Cancels first, so DataToPeer drops new data and the read loop ends. The writer
                // then drains and disposes the SslStream before the split stream is marked as not
                // running.
                _cancel.Cancel();
                await _writer.DisposeAsync();
                _splitStream.Running = false;
            }

            public async Task<bool> StartAsync()
            {
                var failed = false;
                try
                {
                    if (GoAhead != null)
                    {
                        // Sent before any handshake bytes.
                        await _splitStream.WriteAsync(GoAhead, 0, GoAhead.Length);
                    }

                    // Allows only TLS 1.0, 1.1 and 1.2.
                    await Authenticate(_sslStream, System.Security.Authentication.SslProtocols.Tls | System.Security.Authentication.SslProtocols.Tls11 | System.Security.Authentication.SslProtocols.Tls12);


                    // Returns false without stopping the instance.
                    if (!_sslStream.IsAuthenticated) return false;

                    // Releases any plaintext buffered before the handshake.
                    _writer.OnAuthComplete();
                    // The read loop keeps running after StartAsync has returned true.
                    AsyncHelper.RunBackgroundTaskPreserveScope(async () =>
                    {
                        // Its own operation context: the caller's scope ends before this loop does, and StopAsync needs one.
                        using var scope = new Veltelio.Utils.CommonStd.OperationContext.OperationContextScope();
                        using (var poolItem = BufferPool.Get())
                        {
                            var buffer = poolItem.Value;
                            // Ends on cancellation or when the stream can no longer read.
                            while (!_cancel.IsCancellationRequested && (_sslStream?.CanRead ?? false))
                            {
                                try
                                {
                                    // The token lets StopAsync abort a pending read.
                                    var count = await _sslStream.ReadAsync(buffer, 0, buffer.Length, _cancel.Token);
                                    if (count > 0)
                                    {
                                        // The buffer is reused for the next read, so the handler
                                        // must copy anything it keeps; each call delivers at most
                                        // 2048 bytes.
                                        InputDataHandler?.Invoke(buffer, 0, count);
                                    }
                                    else
                                    {
                                        // A zero-byte read means the peer closed TLS.
                                        await StopAsync();
                                    }
                                }
                                catch
                                {
                                    // Any read error, including the cancellation raised by
                                    // StopAsync, stops the instance; the loop then exits because
                                    // cancellation was requested.
                                    await StopAsync();
                                }
                            }
                        }
                    });
                }
                catch
                {
                    // A failed GoAhead write or handshake stops the instance and reports false.
                    await StopAsync();
                    failed = true;
                }

                return !failed;
            }

            public void DataFromPeer(byte[] buffer, int offset, int count)
            {
                // Ciphertext from the peer, for the SslStream to read.
                _splitStream.WriteInput(buffer, offset, count);
            }

            public void DataToPeer(byte[] buffer, int offset, int count)
            {
                // Data is silently dropped once StopAsync has cancelled.
                if (_cancel.IsCancellationRequested) return;
                _writer.Write(buffer, offset, count);
            }

            /// <summary>
            /// Shared by all instances; each read loop takes one 2048-byte buffer and returns it
            /// when the loop ends.
            /// </summary>
            private static readonly ObjectPool<byte[]> BufferPool = new ObjectPool<byte[]>(() => new byte[2048]);

            /// <summary>
            /// Buffers outgoing data until authentication is complete, then writes it to the TLS stream in the background.
            /// </summary>
            private class TlsWriter
            {
                public delegate void WriteErrorHandler();

                /// <summary>
                /// Raised by WriteFunc when a write fails; the constructor subscribes
                /// DisposeChildren to it.
                /// </summary>
                public event WriteErrorHandler WriteError;

                private readonly Veltelio.Utils.CommonStd.Classes.PoolMemoryStream _buffer = new Veltelio.Utils.CommonStd.Classes.PoolMemoryStream();

                /// <summary>
                /// Holds the writer only through a WeakReference, so the write task does not keep
                /// it alive.
                /// </summary>
                private readonly DoubleAsyncTask<WeakReference<TlsWriter>> _writeTask;
                private readonly SslStream _stream;

                /// <summary>
                /// Volatile because OnAuthComplete sets it while WriteFunc reads it.
                /// </summary>
                private volatile bool _authComplete;

                public TlsWriter(SslStream stream)
                {
                    _stream = stream;
                    _writeTask = new DoubleAsyncTask<WeakReference<TlsWriter>>(WriteFunc, new WeakReference<TlsWriter>(this));
                    WriteError += DisposeChildren;
                }

                private static async Task WriteFunc(WeakReference<TlsWriter> weak)
                {
                    // Does nothing once the writer has been collected.
                    if (!weak.TryGetTarget(out var writer)) return;
                    try
                    {
                        if (writer._authComplete)
                        {
                            // Takes everything buffered at once, so each pass sends all data
                            // written since the previous pass in one write.
                            var bytes = writer._buffer.FlushToArray();
                            if (bytes.Length > 0)
                            {
                                await writer._stream.WriteAsync(bytes, 0, bytes.Length);
                                await writer._stream.FlushAsync();
                            }
                        }

                        // The flag is set by DisposeAsync, so disposal follows the last write.
                        if (writer._disposeChildrenWhenDone) writer.DisposeChildren();
                    }
                    catch
                    {
                        // A failed write disposes the stream through WriteError and
                        // DisposeChildren; the exception is not rethrown.
                        writer.WriteError?.Invoke();
                    }
                }

                private volatile bool _disposeChildrenWhenDone;

                public async Task DisposeAsync()
                {
                    // Waits for a write pass to finish, then sets the flag and pokes again so the
                    // next pass disposes the stream.
                    await _writeTask.PokeAndWait();
                    _disposeChildrenWhenDone = true;
                    _writeTask.Poke();
                }

                public void OnAuthComplete()
                {
                    _authComplete = true;
                    // Pokes only when data is waiting.
                    if (_buffer.Size > 0) _writeTask.Poke();
                }

                /// <summary>
                /// Flushes, closes and disposes the stream, ignoring any exceptions.
                /// </summary>
                private void DisposeChildren()
                {
                    // Each step runs separately, so a failed Flush does not skip Close or Dispose.
                    NoExceptions.Run(() => _stream.Flush());
                    NoExceptions.Run(() => _stream.Close());
                    NoExceptions.Run(() => _stream.Dispose());
                }

                public void Write(byte[] buffer, int offset, int count)
                {
                    _buffer.Add(buffer, offset, count);
                    // Before authentication, data only accumulates in the buffer.
                    if (!_authComplete) return;
                    _writeTask.Poke();
                }
            }
        }
    }
}
