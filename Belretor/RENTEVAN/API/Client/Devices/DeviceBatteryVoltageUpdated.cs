/*
 * Event carrying a device identifier and its updated battery voltage as an int, unlike
 * DeviceBatteryUpdated, which reports a byte level.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Devices
{
    public class DeviceBatteryVoltageUpdated : ApiMessageBase, IEvent
    {
        public DeviceId Id { get; }

        public int BatteryVoltage { get; }

        internal DeviceBatteryVoltageUpdated(DeviceId id, int batteryVoltage)
        {
            Id = id;
            BatteryVoltage = batteryVoltage;
        }
    }
}
