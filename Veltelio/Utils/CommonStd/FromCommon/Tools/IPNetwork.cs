using System;
using System.Net;
using System.Net.Sockets;

namespace Veltelio.Utils.CommonStd.FromCommon.Tools
{
    public class IPNetwork
    {
        private readonly IPAddress _ipAddress;
        private readonly int _subnet;

        /// <summary>
        /// Initializes a new instance of the <see cref="IPNetwork"/> class.
        /// </summary>
        /// <param name="cidr"> The cidr notation. </param>
        public IPNetwork(string cidr)
        {
            var split = cidr.Split('/');
            if (split.Length > 2)
            {
                throw new Exception("Invalid CIDR notation");
            }
            _ipAddress = IPAddress.Parse(split[0]);
            // Without a "/n" suffix the network is a single host: /32 for IPv4, /128 for IPv6. A
            // suffix that is not a number throws FormatException.
            _subnet = split.Length == 2 ? int.Parse(split[1]) :
                _ipAddress.AddressFamily == AddressFamily.InterNetwork ? 32 : 128;
            Validate();
        }

        /// <summary>
        /// The address is taken as given; bits past the prefix are ignored by Contains, so a
        /// non-network address works too.
        /// </summary>
        public IPNetwork(IPAddress ipAddress, int subnet)
        {
            _ipAddress = ipAddress;
            _subnet = subnet;
            Validate();
        }

        /// <summary>
        /// Tries to parse the given cidr notation into an IPNetwork
        /// </summary>
        public static bool TryParse(string cidr, out IPNetwork ipNetwork)
        {
            try
            {
                ipNetwork = new IPNetwork(cidr);
                return true;
            }
            catch
            {
                ipNetwork = null;
                return false;
            }
        }

        /// <summary>
        /// Validate the IPNetwork member for validity
        /// </summary>
        /// <remarks>
        /// The valid ranges are: 
        /// 0-32 for an IPv4 address 
        /// 0-128 for an IPv6 address 
        /// </remarks>
        private void Validate()
        {
            switch (_ipAddress.AddressFamily)
            {
                case AddressFamily.InterNetwork:
                    if (_subnet < 0 || _subnet > 32)
                    {
                        throw new Exception(string.Format("Invalid subnet for IPv4 address: {0}", _subnet));
                    }
                    break;
                case AddressFamily.InterNetworkV6:
                    if (_subnet < 0 || _subnet > 128)
                    {
                        throw new
                        Exception(string.Format("Invalid subnet for IPv6 address: {0}", _subnet));
                    }
                    break;
                default:
                    throw new Exception("Invalid addressfamily for IPNetwork");
            }
        }

        /// <summary>
        /// Test if a given IP address is in this IPNetwork
        /// </summary>
        /// <param name="ipAddress">The IP address to test.</param>
        /// <returns>Returns <c>true</c> if the IP address is in this IPNetwork; otherwise, <c>false</c>.</returns>
        public bool Contains(string ipAddress)
        {
            return Contains(IPAddress.Parse(ipAddress));
        }

        /// <summary>
        /// Test if a given IP address is in this IPNetwork
        /// </summary>
        /// <param name="ipAddress">The IP address to test.</param>
        /// <returns>
        /// Returns <c>true</c> if the IP address is in this IPNetwork; otherwise, <c>false</c>.
        /// </returns>
        public bool Contains(IPAddress ipAddress)
        {
            // IPv4 never matches IPv6, including IPv4-mapped IPv6 addresses.
            if (_ipAddress.AddressFamily != ipAddress.AddressFamily)
            {
                return false;
            }

            var networkBits = _ipAddress.ToBitArray();
            var addressBits = ipAddress.ToBitArray();
            for (var i = 0; i < _subnet; i++)
            {
                if (networkBits[i] != addressBits[i]) return false;
            }
            return true;
        }
    }
}
