// Stands in for a Climax receiver (PWSR/PoE panel), the device the host's ClimaxServer and ClimaxDeviceAdmin talk to:
// - sends RF report datagrams "<seq>,<mac>,<body>\r\n" to the host's UDP 53076 (bodies from a packets file) and reads
//   the host's "<seq>,ACK" answer;
// - registers over TCP with "MAC:<mac>" (host 53077), keeps the link and answers the host's SNIFU/SNIFF settings "<OK>";
// - answers the admin's discovery broadcast (UDP 55030, bytes ~b ^ key) with its IP, MAC and versions;
// - serves POST srp.htm (server address for the TCP link) and POST firmware.htm (firmware upload), with Basic auth.
// It only ever talks to loopback addresses; what it receives is kept in Records and written to a log file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Logging;

namespace Stubs
{
    public sealed class ClimaxStandIn : IAsyncDisposable
    {
        // The receiver's copy of the discovery key; the same placeholder as in the host's ClimaxDeviceAdmin.
        private static readonly char[] BroadcastKey =
            "CLIMAX_BROADCAST_KEY_PLACEHOLDERCLIMAX_BROADCAST_KEY_PLACEHOLDER".ToCharArray();

        private readonly List<string> _records = new List<string>();
        private readonly CancellationTokenSource _stop = new CancellationTokenSource();
        private UdpClient _discovery;
        private WebApplication _web;
        private TcpClient _tcp;
        private StreamWriter _tcpWriter;
        private int _sequence;

        public IPAddress Address { get; set; } = IPAddress.Parse("127.0.0.2");
        public string Mac { get; set; } = "0011AABBCCDD";
        // The receiver's sign-in (the same placeholder as in the host's ClimaxDeviceAdmin), versions and discovery port.
        private const string User = "admin";
        private const string Password = "<CLIMAX_PASSWORD>";
        private const string HwVersion = "PWSR-2";
        private const string SwVersion = "1.0.7";
        private const int DiscoveryPort = 55030;
        public int HttpPort { get; set; } = 80;
        public string LogPath { get; set; }

        /// <summary>Where reports go (set by SNIFU) and where the TCP link goes (set by srp.htm).</summary>
        public IPEndPoint ReportTo { get; set; }
        public IPEndPoint RegisterTo { get; set; }
        private bool Sniffing { get; set; }
        public event Action Configured;

        private string MacWithColons => string.Join(":", Enumerable.Range(0, 6).Select(i => Mac.Substring(i * 2, 2)));

        public IReadOnlyList<string> Records
        {
            get { lock (_records) return _records.ToList(); }
        }

        public async Task StartAsync()
        {
            _discovery = new UdpClient(new IPEndPoint(Address, DiscoveryPort));
            _ = Task.Run(AnswerDiscoveryAsync);

            var builder = WebApplication.CreateBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseKestrel(o => o.Listen(Address, HttpPort));
            _web = builder.Build();
            _web.MapPost("/srp.htm", (Func<HttpContext, Task<IResult>>)SrpAsync);
            _web.MapPost("/firmware.htm", (Func<HttpContext, Task<IResult>>)FirmwareAsync);
            await _web.StartAsync();
            Record($"STARTED {Address} mac {MacWithColons} discovery {DiscoveryPort} http {HttpPort}");
        }

        /// <summary>Connects the TCP link to RegisterTo and sends "MAC:"; returns the host's answer line.</summary>
        public async Task<string> RegisterAsync()
        {
            CheckLoopback(RegisterTo.Address);
            _tcp?.Dispose();
            _tcp = new TcpClient(new IPEndPoint(Address, 0));
            await _tcp.ConnectAsync(RegisterTo.Address, RegisterTo.Port);
            var stream = _tcp.GetStream();
            _tcpWriter = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
            var reader = new StreamReader(stream, Encoding.ASCII);
            await _tcpWriter.WriteLineAsync($"MAC:{Mac}");
            var answer = await reader.ReadLineAsync().WaitAsync(TimeSpan.FromSeconds(10));
            Record($"TCP MAC:{Mac} -> {answer}");
            _ = Task.Run(() => ReadHostCommandsAsync(reader, _tcpWriter));
            return answer;
        }

        /// <summary>Sends one report "<seq>,<mac>,<body>" to ReportTo and waits for "<seq>,ACK"; true when acked.</summary>
        public async Task<bool> SendReportAsync(string body, TimeSpan wait)
        {
            CheckLoopback(ReportTo.Address);
            var sequence = Interlocked.Increment(ref _sequence).ToString("D4");
            using var udp = new UdpClient(new IPEndPoint(Address, 0));
            var datagram = Encoding.ASCII.GetBytes($"{sequence},{MacWithColons},{body}\r\n");
            await udp.SendAsync(datagram, datagram.Length, ReportTo);
            using var timeout = new CancellationTokenSource(wait);
            try
            {
                while (true)
                {
                    var answer = await udp.ReceiveAsync(timeout.Token);
                    var text = Encoding.ASCII.GetString(answer.Buffer).TrimEnd('\r', '\n');
                    if (text == $"{sequence},ACK")
                    {
                        Record($"UDP {sequence},{body} -> ACK");
                        return true;
                    }
                    Record($"UDP {sequence} unexpected answer '{text}'");
                }
            }
            catch (OperationCanceledException)
            {
                Record($"UDP {sequence},{body} -> no ACK");
                return false;
            }
        }

        /// <summary>Waits until a record starting with the prefix is there (for a caller that needs to see it).</summary>
        public async Task<string> WaitForRecordAsync(string prefix, TimeSpan timeout)
        {
            var end = DateTime.UtcNow + timeout;
            while (DateTime.UtcNow < end)
            {
                var found = Records.FirstOrDefault(r => r.StartsWith(prefix, StringComparison.Ordinal));
                if (found != null)
                    return found;
                await Task.Delay(50);
            }
            return null;
        }

        private static byte[] Encode(byte[] data)
        {
            // The discovery encoding is its own inverse: ~b ^ key both ways.
            return data.Select((b, i) => (byte)(~b ^ BroadcastKey[i % 64])).ToArray();
        }

        private async Task AnswerDiscoveryAsync()
        {
            while (!_stop.IsCancellationRequested)
            {
                UdpReceiveResult request;
                try
                {
                    request = await _discovery.ReceiveAsync(_stop.Token);
                }
                catch (Exception)
                {
                    return;
                }
                var text = Encoding.UTF8.GetString(Encode(request.Buffer)).TrimEnd('\r', '\n');
                Record($"DISCOVERY '{text}' from {request.RemoteEndPoint}");
                if (!text.StartsWith("SEARCH /panel", StringComparison.Ordinal) || !IPAddress.IsLoopback(request.RemoteEndPoint.Address))
                    continue;
                var answer = Encode(Encoding.UTF8.GetBytes(
                    $"IP: {Address}\r\nMAC: {MacWithColons}\r\nHWVer: {HwVersion}\r\nSWVer: {SwVersion}\r\n"));
                await _discovery.SendAsync(answer, answer.Length, request.RemoteEndPoint);
            }
        }

        private async Task ReadHostCommandsAsync(StreamReader reader, StreamWriter writer)
        {
            try
            {
                string line;
                while ((line = await reader.ReadLineAsync()) != null)
                {
                    Record($"TCP <- {line}");
                    var command = line.Split(':', 2);
                    if (command.Length < 2)
                        continue;
                    var args = command[1].Split(',');
                    switch (command[0])
                    {
                        case "SNIFU" when args.Length >= 3 && args[2].Contains('@'):
                            var target = IPEndPoint.Parse(args[2].Split('@')[1]);
                            CheckLoopback(target.Address);
                            ReportTo = target;
                            break;
                        case "SNIFF" when args.Length >= 3:
                            Sniffing = args[2] == "1";
                            if (Sniffing)
                                Configured?.Invoke();
                            break;
                    }
                    await writer.WriteLineAsync("<OK>");
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
            }
            Record("TCP link closed");
        }

        private async Task<IResult> SrpAsync(HttpContext context)
        {
            if (!Authorized(context))
                return Results.Unauthorized();
            var body = await new StreamReader(context.Request.Body).ReadToEndAsync();
            var form = QueryHelpers.ParseQuery(body);
            Record($"HTTP srp.htm {string.Join(" ", form.Select(f => $"{f.Key}={f.Value}"))}");
            if (form.TryGetValue("srp_en", out var enabled) && enabled == "1" && form.TryGetValue("srp_url", out var url))
            {
                // The receiver takes the new server at once: it registers there before it answers.
                RegisterTo = IPEndPoint.Parse(url);
                await RegisterAsync();
            }
            return Results.Content("<html><body>OK</body></html>", "text/html");
        }

        private async Task<IResult> FirmwareAsync(HttpContext context)
        {
            if (!Authorized(context))
                return Results.Unauthorized();
            var form = await context.Request.ReadFormAsync();
            var file = form.Files.GetFile("A");
            if (file == null)
                return Results.BadRequest();
            Record($"HTTP firmware.htm {file.FileName} {file.Length} bytes");
            return Results.Content("<html><body>Upgrading</body></html>", "text/html");
        }

        private bool Authorized(HttpContext context)
        {
            var expected = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes($"{User}:{Password}"));
            if (context.Request.Headers.Authorization == expected)
                return true;
            Record($"HTTP {context.Request.Path} refused: wrong credentials");
            return false;
        }

        private static void CheckLoopback(IPAddress address)
        {
            if (!IPAddress.IsLoopback(address))
                throw new InvalidOperationException($"The stand-in only talks to loopback addresses, not {address}");
        }

        private void Record(string line)
        {
            line = $"{DateTime.UtcNow:HH:mm:ss.fff} {line}";
            lock (_records)
            {
                _records.Add(line.Substring(13));
                if (LogPath != null)
                    File.AppendAllText(LogPath, line + Environment.NewLine);
            }
            Console.WriteLine("climax: " + line);
        }

        public async ValueTask DisposeAsync()
        {
            _stop.Cancel();
            _discovery?.Dispose();
            _tcp?.Dispose();
            if (_web != null)
                await _web.DisposeAsync();
        }

        /// <summary>
        /// climax [--address 127.0.0.2] [--mac 0011AABBCCDD] [--host 127.0.0.1] [--packets stubs/climax-packets.txt]
        ///        [--http-port 80] [--log climax-standin.log]
        /// With --host the receiver is already set to report there: it registers and sends its packets at once;
        /// without it waits for the admin's configuration (srp.htm, then SNIFU/SNIFF) before it sends them.
        /// </summary>
        public static async Task<int> RunAsync(string[] args)
        {
            string Arg(string name, string fallback) =>
                args.SkipWhile(a => a != name).Skip(1).FirstOrDefault() ?? fallback;

            var packets = File.ReadAllLines(Arg("--packets", Path.Combine(AppContext.BaseDirectory, "climax-packets.txt")))
                .Where(l => l.Trim().Length > 0 && !l.StartsWith("#")).ToList();
            var interval = TimeSpan.FromMilliseconds(int.Parse(Arg("--interval", "1000")));
            await using var device = new ClimaxStandIn
            {
                Address = IPAddress.Parse(Arg("--address", "127.0.0.2")),
                Mac = Arg("--mac", "0011AABBCCDD").Replace(":", "").ToUpperInvariant(),
                HttpPort = int.Parse(Arg("--http-port", "80")),
                LogPath = Arg("--log", "climax-standin.log")
            };
            var stop = new TaskCompletionSource();
            Console.CancelKeyPress += (_, e) => { e.Cancel = true; stop.TrySetResult(); };
            using var term = PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; stop.TrySetResult(); });
            var configured = new TaskCompletionSource();
            device.Configured += () => configured.TrySetResult();
            await device.StartAsync();

            var host = Arg("--host", null);
            if (host != null)
            {
                device.RegisterTo = new IPEndPoint(IPAddress.Parse(host), 53077);
                device.ReportTo = new IPEndPoint(IPAddress.Parse(host), 53076);
                await device.RegisterAsync();
            }
            else
            {
                Console.WriteLine("climax: waiting for the admin's configuration (srp.htm, SNIFU/SNIFF)...");
                if (await Task.WhenAny(configured.Task, stop.Task) == stop.Task)
                    return 0;
            }

            foreach (var body in packets)
            {
                await device.SendReportAsync(body, TimeSpan.FromSeconds(2));
                await Task.Delay(interval);
            }

            Console.WriteLine("climax: packets sent; still answering discovery and configuration. Ctrl+C stops.");
            await stop.Task;
            return 0;
        }
    }
}
