// Stands in for the backend server (RENTEVAN protocol, TCP 9988): `dotnet run --project stubs --
// backend [--port N] [--store FILE] [--key KEY]` (or BACKEND_PORT, BACKEND_STORE, BELRETOR_KEY).
// It listens on 127.0.0.1 only. Commands on stdin: drop (close every connection), silent, talk,
// what a device reports: alarm ID, signal ID RSSI, battery ID LEVEL, button ID BUTTON,
// reading ID temperature|humidity|pressure VALUE, gateway ID up|down; quit. IDs are decimal or
// 0x-hex.
using System;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Stubs.Backend;

namespace Stubs
{
    public static class BackendStandIn
    {
        public static async Task<int> RunAsync(string[] args)
        {
            var port = int.Parse(Option(args, "--port", "BACKEND_PORT") ?? "9988");
            var storePath = Option(args, "--store", "BACKEND_STORE") ?? Path.Combine(AppContext.BaseDirectory, "backend-store.json");
            var store = BackendStore.Load(storePath);
            store.Key = Option(args, "--key", "BELRETOR_KEY") ?? store.Key;

            using (var server = new BackendServer(store, line => Console.WriteLine(line)))
            {
                server.Start(port);

                var stop = new TaskCompletionSource<bool>();
                Console.CancelKeyPress += (s, e) =>
                {
                    e.Cancel = true;
                    stop.TrySetResult(true);
                };

                string line;
                while (!stop.Task.IsCompleted && (line = await Task.Run(Console.In.ReadLineAsync)) != null)
                {
                    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    try
                    {
                        switch (words.Length > 0 ? words[0] : "")
                        {
                            case "drop": server.DropConnections(); break;
                            case "silent": server.Silent = true; break;
                            case "talk": server.Silent = false; break;
                            case "alarm": DeviceRequests.RaiseAlarm(server, Id(words[1])); break;
                            case "signal": DeviceRequests.ReportSignal(server, Id(words[1]), sbyte.Parse(words[2])); break;
                            case "battery": DeviceRequests.ReportBattery(server, Id(words[1]), byte.Parse(words[2])); break;
                            case "button": DeviceRequests.ReportButton(server, Id(words[1]), byte.Parse(words[2])); break;
                            case "reading": InfoRequests.ReportReading(server, Id(words[1]), words[2], double.Parse(words[3], CultureInfo.InvariantCulture)); break;
                            case "gateway": InfoRequests.SetGatewayConnected(server, Id(words[1]), words[2] == "up"); break;
                            case "quit": stop.TrySetResult(true); break;
                        }
                    }
                    catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is OverflowException)
                    {
                        Console.WriteLine($"backend: cannot read '{line}'");
                    }
                }

                await stop.Task;
            }

            return 0;
        }

        private static ulong Id(string text)
        {
            return text.StartsWith("0x") ? Convert.ToUInt64(text.Substring(2), 16) : ulong.Parse(text);
        }

        private static string Option(string[] args, string name, string environment)
        {
            var index = Array.IndexOf(args, name);
            if (index >= 0 && index + 1 < args.Length)
                return args[index + 1];

            return Environment.GetEnvironmentVariable(environment);
        }
    }
}
