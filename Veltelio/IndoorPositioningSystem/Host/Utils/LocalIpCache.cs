/*
 * Caches the host's private IPv4 addresses, gathered from every network interface and refreshed
 * through AutoCache.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;
using Veltelio.Utils.CommonStd;

namespace Veltelio.IndoorPositioningSystem.Host.Utils
{

    public static class LocalIpCache
    {
        /// <summary>
        /// Range(16, 16) yields 16 to 31, giving prefixes "172.16." through "172.31."; together
        /// with 192.168., 10. and 127. they are matched as plain string prefixes.
        /// </summary>
        private static readonly string[] InternalIpRanges = Enumerable.Range(16, 16).Select(i => $"172.{i}.")
            .Concat(new[] { "192.168.", "10.", "127." }).ToArray();

        public static readonly AutoCache<IPAddress[]> LocalIps = new AutoCache<IPAddress[]>("LocalIps", () =>
        {
            var networkCards = NetworkInterface.GetAllNetworkInterfaces();
            var ipAddrLst = new List<IPAddress>();
            foreach (var networkCard in networkCards)
            {
                var addrs = networkCard.GetIPProperties().UnicastAddresses
                    .Where(x => IsPrivateIp(x.Address.ToString()));
                foreach (var ip in addrs)
                {
                    // Only IPv4 addresses are kept.
                    if (ip.Address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        ipAddrLst.Add(ip.Address);
                    }
                }
            }
            // The factory does no asynchronous work, so it wraps the finished array in a completed
            // task to fit AutoCache's task-returning delegate.
            return Task.FromResult(ipAddrLst.ToArray());
        },  System.TimeSpan.FromDays(1), 25);

        private static bool IsPrivateIp(string ipAddress)
        {
            return InternalIpRanges.Any(ipAddress.StartsWith);
        }
    }
}
