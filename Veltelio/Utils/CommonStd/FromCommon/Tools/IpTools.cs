using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Veltelio.Utils.CommonStd.FromCommon.Tools
{
    public static class IpTools
    {
        /// <summary>
        /// Check to see if an IP address is within any of the given ranges
        /// </summary>
        public static bool IsIpInRange(IPAddress ipAddress, IEnumerable<IPNetwork> allowedRanges)
        {
            // False for an empty range list; ranges are tried in order until one matches.
            return allowedRanges.Any(range => range.Contains(ipAddress));
        }

        /// <summary>
        /// Check to see if an IP address is within any of the given ranges
        /// CIDR notation comes from http://www.cidr-report.org/cgi-bin/as-report?as=NNNN&view=2.0
        /// </summary>
        public static bool IsIpInRange(IPAddress ipAddress, IEnumerable<string> allowedRangesCidrNotation)
        {
            // Every string is parsed lazily, so an invalid entry throws only if earlier ranges did
            // not already match.
            return IsIpInRange(ipAddress, allowedRangesCidrNotation.Select(range => new IPNetwork(range)));
        }

        /// <summary>
        /// Check to see if an IP address is within any of the given ranges
        /// CIDR notation comes from http://www.cidr-report.org/cgi-bin/as-report?as=NNNN&view=2.0
        /// </summary>
        public static bool IsIpInRange(string ipAddressString, IEnumerable<string> allowedRangesCidrNotation)
        {
            // Throws FormatException on an invalid address, unlike IPNetwork.TryParse.
            return IsIpInRange(IPAddress.Parse(ipAddressString), allowedRangesCidrNotation);
        }
    }
}
