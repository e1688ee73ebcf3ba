/*
 * Plain data holder for a beacon record: string identifiers, mode, versions, parent and gateway
 * Ids, and a LastActive time. ScanWindow and BatteryLevel are bytes, so they range only from 0 to
 * 255.
 */
using System;

namespace Veltelio.IndoorPositioning.BelretorClient
{
    public class BelretorBeacon
    {
        public string Id { get; set; }
        public string Mode { get; set; }
        public byte ScanWindow { get; set; }
        public byte BatteryLevel { get; set; }
        public string FirmwareVersion { get; set; }
        public string HardwareVersion { get; set; }
        public DateTime LastActive { get; set; }
        public string ParentId { get; set; }
        public string GatewayId { get; set; }
    }
}
