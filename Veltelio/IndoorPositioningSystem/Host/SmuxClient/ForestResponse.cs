/*
 * Holds a list of device entries, each pairing a device MAC with its parent MAC and a type string.
 */
using System;
using System.Collections.Generic;

namespace Veltelio.IndoorPositioningSystem.Host.SmuxClient
{
    public class ForestResponse
    {
        /// <summary>
        /// Null unless assigned; nothing here creates the list.
        /// </summary>
        public List<NetworkDeviceDto> ForestList { get; set; }
    }

    public class NetworkDeviceDto
    {
        public string ParentMac { get; set; }
        public string DeviceMac { get; set; }
        public string Type { get; set;}
    }
}
