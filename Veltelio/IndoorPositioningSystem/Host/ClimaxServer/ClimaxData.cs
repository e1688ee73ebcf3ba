/*
 * Holds device packet data as plain settable properties. LastReport keeps one device's last UDP
 * contact time, id, signal strength and firmware. ClimaxData keeps one packet's fields, with the
 * RF type, status and action both as nullable enums and as raw strings.
 */
using System;

namespace Veltelio.IndoorPositioningSystem.Host.ClimaxServer
{
    class LastReport
    {
        public DateTime LastContactUdp { get; set; }
        public Guid DeviceId { get; set; }
        public int? SignalStrength { get; set; }
        public string Firmware { get; set; }

    }


    /// <summary>
    /// Data class ,enable a user to set package from device, store in cash and access data later.
    /// </summary>
    class ClimaxData
    {
        public string Ip { get; set; }
        public int Port { get; set; }
        public string Mac { get; set; }
        public PacketType PacketType { get; set; }
        public string RfDeviceId { get; set; }

        public DeviceType? RfDeviceType { get; set; }
        public RfStatus? RfDeviceStatus { get; set; }
        public DeviceAction? RfDeviceAction { get; set; }
        public Antenna? Antenna { get; set; }

        public int? SignalStrength { get; set; }
        public int? Rssi { get; set; }
        public DateTime? TimestampGmt { get; set; }
        public string SequenceNumber { get; set; }

        public string RfDeviceTypeStatusAndAction { get; set; }
        public string DeviceType { get; set; }
        public string DeviceStatus { get; set; }
        public string DeviceAction { get; set; }
        /// <summary>
        /// The key is rebuilt on every read. A null RfDeviceId or combined string adds nothing, and
        /// a null Antenna adds an empty string rather than throwing, so packets that differ only in
        /// those fields share a key.
        /// </summary>
        public string CacheId => "RF-DATA" + RfDeviceId + RfDeviceTypeStatusAndAction + Antenna.ToString();
        public string Firmware { get; set; }

        public AntennaState? AntennaState { get; set; }
    }
}
