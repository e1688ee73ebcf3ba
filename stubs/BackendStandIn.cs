// Stands in for the backend server (RENTEVAN protocol, TCP 9988): `dotnet run --project stubs --
// backend [--port N] [--store FILE] [--key KEY]` (or BACKEND_PORT, BACKEND_STORE, BELRETOR_KEY).
// It listens on 127.0.0.1 only. Commands on stdin: drop (close every connection), silent, talk,
// quit.
using System;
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
                    switch (line.Trim())
                    {
                        case "drop": server.DropConnections(); break;
                        case "silent": server.Silent = true; break;
                        case "talk": server.Silent = false; break;
                        case "quit": stop.TrySetResult(true); break;
                    }
                }

                await stop.Task;
            }

            return 0;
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
