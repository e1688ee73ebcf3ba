using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Beacons
{
    /// <summary>
    /// Event indicating beacon battery level update.
    /// </summary>
    public class BeaconBatteryUpdated :
        ApiMessageBase,
        IEvent
    {
        /// <summary>
        /// The ID of the Beacon.
        /// </summary>
        public DeviceId Id { get; }

        /// <summary>
        /// The battery level of the Beacon.
        /// </summary>
        public byte BatteryLevel { get; }

        /// <summary>
        /// The battery level is a raw byte with no range check, so it can be anything from 0 to
        /// 255.
        /// </summary>
        internal BeaconBatteryUpdated(DeviceId id, byte batteryLevel)
        {
            Id = id;
            BatteryLevel = batteryLevel;
        }
    }
}
