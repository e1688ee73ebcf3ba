// Stands in for the controller: announces itself the way the host's ControllerDiscovery listens for (a scrambled
// "discovery" datagram on the discovery group, port 19656: one nonce byte, then the text RC4-encrypted with the
// state that Crypt.Scrambler.UnscrambleBroadcast gives for that nonce). The group is a setting: in runs and
// tests it is this machine (127.0.0.1), never the real multicast group. Then it plays the controller's Smux server
// (the smux stand-in): it takes the host's controller link and sends it zone_event_request / zone_event_sync.
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Veltelio.Utils.CommonStd.OperationContext;
using Veltelio.Utils.Crypto;

namespace Stubs
{
    public static class ControllerStandIn
    {
        // The controller's copy of the scramble passphrase; the same placeholder as in the host's ControllerDiscovery.
        private const string Passphrase = "<broadcast-scramble-key>";
        private const ulong KeyBase = 1787376543UL;

        /// <summary>
        /// The announcement "sxcast 1 discovery &lt;name&gt; &lt;count&gt; &lt;base64 JSON&gt;" with CtrlIP, SxcastPriority
        /// and SpuxBuild in the JSON, scrambled for the nonce byte that leads the datagram.
        /// </summary>
        private static byte[] Announcement(string controllerIp, int priority, string build, int count, byte nonce)
        {
            var json = JsonConvert.SerializeObject(new { CtrlIP = controllerIp, SxcastPriority = priority, SpuxBuild = build });
            var text = $"sxcast 1 discovery controller-standin {count} {Convert.ToBase64String(Encoding.ASCII.GetBytes(json))}\n";
            var (skip, key) = Crypt.Scrambler.UnscrambleBroadcast((long)(KeyBase + nonce), Passphrase);
            var state = new Crypt.RC4.State(key);
            Crypt.RC4.Run(state, new byte[skip], 0, skip);
            var body = Crypt.RC4.Run(state, Encoding.ASCII.GetBytes(text), 0, text.Length);
            return new[] { nonce }.Concat(body).ToArray();
        }

        public static async Task AnnounceAsync(IPEndPoint group, string controllerIp, int priority, string build, int count = 1)
        {
            if (!IPAddress.IsLoopback(group.Address))
                throw new InvalidOperationException($"The stand-in only announces to this machine, not {group.Address}");
            using var udp = new UdpClient();
            var datagram = Announcement(controllerIp, priority, build, count, (byte)Random.Shared.Next(256));
            await udp.SendAsync(datagram, datagram.Length, group);
        }

        /// <summary>
        /// controller [--group 127.0.0.1] [--port 19656] [--ip 127.0.0.1] [--priority 10] [--build 5.4.1] [--every 5000]
        ///            [--smux-port 7076]
        /// Plays the controller: its Smux server (the smux stand-in on --ip:--smux-port, log controller-standin.log) takes the
        /// host's link, and it is announced at --ip to the discovery group on this machine every --every ms. Each stdin
        /// line goes to the host: zone_event_sync, or zone_event_request {"ZoneId":...,"SequenceNumberForAck":"7"}.
        /// </summary>
        public static async Task<int> RunAsync(string[] args)
        {
            string Arg(string name, string fallback) =>
                args.SkipWhile(a => a != name).Skip(1).FirstOrDefault() ?? fallback;

            var group = new IPEndPoint(IPAddress.Parse(Arg("--group", "127.0.0.1")), int.Parse(Arg("--port", "19656")));
            var ip = Arg("--ip", "127.0.0.1");
            var priority = int.Parse(Arg("--priority", "10"));
            var build = Arg("--build", "5.4.1");
            var every = TimeSpan.FromMilliseconds(int.Parse(Arg("--every", "5000")));

            OperationContext.Init(new AsyncLocalOperationContextProvider("controller-standin"));
            using var smux = new SmuxStandIn(logPath: "controller-standin.log", console: Console.Out);
            if (!IPAddress.IsLoopback(IPAddress.Parse(ip)))
                throw new InvalidOperationException($"The stand-in only plays a controller on this machine, not {ip}");
            smux.Start(int.Parse(Arg("--smux-port", "7076")), IPAddress.Parse(ip));
            Console.WriteLine($"controller: Smux on {ip}:{smux.Port}; type zone_event_sync or zone_event_request {{json}}");

            _ = Task.Run(async () =>
            {
                for (var count = 1; ; count++)
                {
                    await AnnounceAsync(group, ip, priority, build, count);
                    Console.WriteLine($"controller: announced {ip} priority {priority} build {build} to {group}");
                    await Task.Delay(every);
                }
            });

            string line;
            while ((line = await Console.In.ReadLineAsync()) != null)
            {
                if (line.Trim().Length > 0)
                    Console.WriteLine($"controller: sent to {smux.Send(line.Trim())} client(s)");
            }

            await Task.Delay(-1);
            return 0;
        }
    }
}
