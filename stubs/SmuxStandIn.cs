// Stands in for the Smux servers the host links to: the traffic server (TrafficServerClient) and the
// controller's Smux link (ControllerClient). It speaks the transport's own framing (SmuxFrame) on
// 127.0.0.1, plain or TLS (told apart by the first byte, SmuxTcpConstants.TlsClientHello; the
// certificate is certs/server.crt), accepts the "connect" frame (checks the token, and the
// secret, when it was given them), records every message it receives in a readable log (console and
// file), and sends a given message to the connected clients (zone_event_request / zone_event_sync).
//
// dotnet run --project stubs -- smux [port] [token]   (or SMUX_PORT, SMUX_TOKEN, SMUX_SECRET, SMUX_LOG)
// stdin: a message line is sent to every client ("verb {json}" is sent as "verb <base64 of the json>"),
// "close [DisconnectReason]" drops the clients, "quit" stops.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Veltelio.SmuxClient.Contracts;
using Veltelio.SmuxClient.Implementation;
using Veltelio.Utils.CommonStd.OperationContext;
using Veltelio.Utils.CommonStd.Tasks;
using Veltelio.Utils.Crypto;
using Veltelio.Utils.Crypto.Layers;

namespace Stubs
{
    public class SmuxRecord
    {
        public DateTime TimeUtc { get; set; }
        public string Client { get; set; }
        public string OperationId { get; set; }
        /// <summary>The first word of the message; "connect", "refused" and "closed" for the link itself.</summary>
        public string Verb { get; set; }
        public string Message { get; set; }
        /// <summary>The message with each base64 JSON word shown as its JSON.</summary>
        public string Decoded { get; set; }
        /// <summary>The first base64 JSON word of the message, decoded.</summary>
        public string Json { get; set; }

        public override string ToString() =>
            $"{TimeUtc:yyyy-MM-ddTHH:mm:ss.fffZ} {Client} op={OperationId ?? "-"} {Decoded}";
    }

    public class SmuxStandIn : IDisposable
    {
        public static async Task<int> RunAsync(string[] args)
        {
            OperationContext.Init(new AsyncLocalOperationContextProvider("smux-standin"));
            var port = int.Parse(args.ElementAtOrDefault(0) ?? Environment.GetEnvironmentVariable("SMUX_PORT") ?? "7075");
            var token = args.ElementAtOrDefault(1) ?? Environment.GetEnvironmentVariable("SMUX_TOKEN");
            var log = Environment.GetEnvironmentVariable("SMUX_LOG") ?? "smux-standin.log";

            using var standIn = new SmuxStandIn(token, Environment.GetEnvironmentVariable("SMUX_SECRET"), log, Console.Out);
            standIn.Start(port);
            Console.WriteLine($"smux stand-in on 127.0.0.1:{standIn.Port}, token {token ?? "(any)"}, log {Path.GetFullPath(log)}");
            Console.WriteLine("type a message to send it to the clients (e.g. zone_event_sync), 'close [reason]', 'quit'");

            string line;
            while ((line = await Console.In.ReadLineAsync()) != null)
            {
                line = line.Trim();
                if (line == "quit") return 0;
                if (line.Length == 0) continue;
                if (line == "close" || line.StartsWith("close "))
                {
                    if (!Enum.TryParse<DisconnectReason>(line.Substring(5).Trim(), true, out var reason) && line.Length > 5)
                    {
                        Console.WriteLine("reasons: " + string.Join(", ", Enum.GetNames<DisconnectReason>()));
                        continue;
                    }

                    standIn.CloseClients(line.Length > 5 ? reason : null);
                    continue;
                }

                Console.WriteLine($"sent to {standIn.Send(line)} client(s)");
            }

            // No more input (started in the background): run until stopped.
            await Task.Delay(-1);
            return 0;
        }

        private readonly string _token;
        private readonly string _secret;
        private readonly string _logPath;
        private readonly TextWriter _console;
        private readonly ConcurrentDictionary<Peer, bool> _peers = new ConcurrentDictionary<Peer, bool>();
        private readonly List<SmuxRecord> _records = new List<SmuxRecord>();
        private TcpListener _listener;

        public SmuxStandIn(string token = null, string secret = null, string logPath = null, TextWriter console = null)
        {
            _token = token;
            _secret = secret;
            _logPath = logPath;
            _console = console;
        }

        public int Port { get; private set; }

        public List<SmuxRecord> Records
        {
            get
            {
                lock (_records) return _records.ToList();
            }
        }

        /// <summary>Listens on 127.0.0.1 (or another loopback address); port 0 takes a free port (see Port).</summary>
        public void Start(int port = 0, IPAddress address = null)
        {
            _listener = new TcpListener(address ?? IPAddress.Loopback, port);
            _listener.Start();
            Port = ((IPEndPoint) _listener.LocalEndpoint).Port;
            _ = Task.Run(AcceptLoop);
        }

        private async Task AcceptLoop()
        {
            while (true)
            {
                TcpClient tcp;
                try
                {
                    tcp = await _listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }

                Peer peer = null;
                peer = new Peer(tcp, frame => OnFrame(peer, frame));
                _peers[peer] = true;
                _ = Task.Run(async () =>
                {
                    await peer.AsyncReadAwaitable();
                    _peers.TryRemove(peer, out _);
                    Record(peer, new SmuxMessage {Message = "closed"});
                });
            }
        }

        /// <summary>Sends the message to every accepted client; returns how many.</summary>
        public int Send(string message, string operationId = null)
        {
            var words = message.Split(' ', 2);
            if (words.Length == 2 && words[1].StartsWith("{"))
            {
                message = words[0] + " " + Convert.ToBase64String(Encoding.UTF8.GetBytes(words[1]));
            }

            var sent = 0;
            foreach (var peer in _peers.Keys.Where(p => p.Accepted))
            {
                using (new OperationContextScope(operationId))
                {
                    peer.Send(new SmuxMessage {OperationId = OperationContext.OperationId, Message = message});
                }

                sent++;
            }

            return sent;
        }

        /// <summary>Closes every client link, telling the reason first when one is given.</summary>
        public void CloseClients(DisconnectReason? reason = null)
        {
            foreach (var peer in _peers.Keys)
            {
                using (new OperationContextScope())
                {
                    if (reason != null)
                    {
                        peer.Refuse(new SmuxMessage {Message = SmuxTransportClient.DisconnectVerb + " " + reason});
                    }

                    peer.Dispose();
                }
            }
        }

        public void Stop()
        {
            NoExceptions.Run(() => _listener?.Stop());
            CloseClients();
        }

        public void Dispose() => Stop();

        /// <summary>Waits until a record matches; null when none did in time.</summary>
        public async Task<SmuxRecord> WaitForAsync(Func<SmuxRecord, bool> match, TimeSpan timeout)
        {
            var until = DateTime.UtcNow + timeout;
            while (true)
            {
                var found = Records.FirstOrDefault(match);
                if (found != null || DateTime.UtcNow > until) return found;
                await Task.Delay(20);
            }
        }

        private async Task OnFrame(Peer peer, SmuxFrame frame)
        {
            var message = frame.Message;
            if (peer.Accepted)
            {
                Record(peer, message);
                return;
            }

            // The first frame must be the connect.
            var words = message.Message.Split(' ');
            JObject connect = null;
            if (words[0] == SmuxTransportClient.ConnectVerb)
            {
                connect = JObject.Parse(Decode(words.ElementAtOrDefault(1)) ?? "{}");
            }

            var ok = connect != null
                     && (_token == null || (string) connect["Token"] == _token)
                     && (_secret == null || (string) connect["Secret"] == _secret);
            if (connect?["Secret"]?.Type == JTokenType.String) connect["Secret"] = "***";
            Record(peer, new SmuxMessage
            {
                OperationId = message.OperationId,
                Message = (ok ? "connect " : "refused ") + (peer.Tls ? "tls " : "plain ") +
                          (connect?.ToString(Formatting.None) ?? message.Message)
            });

            using (new OperationContextScope(message.OperationId))
            {
                if (ok)
                {
                    peer.Accepted = true;
                    peer.Send(new SmuxMessage {OperationId = message.OperationId, Message = SmuxTransportClient.ConnectedVerb});
                    return;
                }

                var reason = connect == null ? DisconnectReason.Other : DisconnectReason.TokenInvalid;
                peer.Refuse(new SmuxMessage {OperationId = message.OperationId, Message = SmuxTransportClient.DisconnectVerb + " " + reason});
                peer.Dispose();
            }
        }

        private void Record(Peer peer, SmuxMessage message)
        {
            var words = message.Message.Split(' ');
            var json = words.Skip(1).Select(Decode).FirstOrDefault(j => j != null);
            var record = new SmuxRecord
            {
                TimeUtc = DateTime.UtcNow,
                Client = peer.Name,
                OperationId = message.OperationId,
                Verb = words[0],
                Message = message.Message,
                Decoded = string.Join(" ", words.Select(w => Decode(w) ?? w)),
                Json = json,
            };
            lock (_records)
            {
                _records.Add(record);
                _console?.WriteLine(record);
                if (_logPath != null) File.AppendAllText(_logPath, record + Environment.NewLine);
            }
        }

        /// <summary>The JSON in a base64 word, or null when the word is not one.</summary>
        private static string Decode(string word)
        {
            if (string.IsNullOrEmpty(word) || word.Length % 4 != 0) return null;
            try
            {
                var text = Encoding.UTF8.GetString(Convert.FromBase64String(word)).Trim();
                return text.StartsWith("{") || text.StartsWith("[") ? text : null;
            }
            catch (FormatException)
            {
                return null;
            }
        }

        /// <summary>The stand-ins' server certificate (certs/server.crt, signed by the project's veltelio_ca).</summary>
        private static readonly Lazy<X509Certificate2> Certificate = new Lazy<X509Certificate2>(() => X509Certificate2.CreateFromPemFile(
            Path.Combine(AppContext.BaseDirectory, "certs", "server.crt"), Path.Combine(AppContext.BaseDirectory, "certs", "server.key")));

        private class Peer : SmuxTcpContext
        {
            private bool _first = true;

            public Peer(TcpClient client, Func<SmuxFrame, Task> onFrame) : base(client, onFrame)
            {
                Name = client.Client.RemoteEndPoint?.ToString();
            }

            public string Name { get; }
            public bool Tls { get; private set; }
            public bool Accepted { get; set; }

            /// <summary>Sends the message framed as a refusal (MessageBeginError).</summary>
            public void Refuse(SmuxMessage message)
            {
                var frame = SmuxFrame.Encode(message);
                frame[0] = SmuxTcpConstants.MessageBeginError;
                SendReference(frame);
            }

            protected override async Task OnReceiveDataAsync(byte[] buffer, int offset, int count)
            {
                if (_first && count > 0)
                {
                    _first = false;
                    if (buffer[offset] == SmuxTcpConstants.TlsClientHello)
                    {
                        var tls = new TlsCryptServer(Certificate.Value);
                        AddEncryptionLayer(tls);
                        Tls = true;
                        await tls.DecryptAsync(buffer, offset, count);
                        _ = Task.Run(async () =>
                        {
                            using (new OperationContextScope())
                            {
                                if (!await tls.Init()) Dispose();
                            }
                        });
                        return;
                    }
                }

                await base.OnReceiveDataAsync(buffer, offset, count);
            }
        }
    }
}
