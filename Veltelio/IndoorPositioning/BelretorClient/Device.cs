/*
 * Plain data holder for a device record. ModelNumber is nullable, so an absent model stays null
 * rather than becoming zero.
 */
using System;

namespace Veltelio.IndoorPositioning.BelretorClient
{
    public class Device
    {
        public string Id { get; set; }
        public DateTime LastActive { get; set; }
        public string FirmwareVersion { get; set; }
        public string HardwareVersion { get; set; }
        public byte BatteryLevel { get; set; }
        public string Mode { get; set; }
        public int? ModelNumber { get; set; }
    }
}
