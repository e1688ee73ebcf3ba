/*
 * Event carrying a device identifier and its updated battery level as a byte, created through an
 * internal constructor.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Devices
{
    public class DeviceBatteryUpdated : ApiMessageBase, IEvent
    {
        public DeviceId Id { get; }

        public byte BatteryLevel { get; }

        internal DeviceBatteryUpdated(DeviceId id, byte batteryLevel)
        {
            Id = id;
            BatteryLevel = batteryLevel;
        }
    }
}
