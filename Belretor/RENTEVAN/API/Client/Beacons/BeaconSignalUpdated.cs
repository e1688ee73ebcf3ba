using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Beacons
{
    /// <summary>
    /// Represents event of a beacon updating its signal strength (RSSI) to an offset device.
    /// </summary>
    public class BeaconSignalUpdated : ApiMessageBase, IEvent
    {
        /// <summary>
        /// Identifier of a beacon, that updated its RSSI.
        /// </summary>
        public DeviceId Id { get; }

        /// <summary>
        /// Identifier of a registration parent, that the beacon is registered with.
        /// </summary>
        public DeviceId ParentId { get; }

        /// <summary>
        /// RSSI value in dBm.
        /// </summary>
        public sbyte Signal { get; }

        /// <summary>
        /// Events are created only inside the library; the three values are stored as received,
        /// with no validation.
        /// </summary>
        internal BeaconSignalUpdated(DeviceId id, DeviceId parentId, sbyte signal)
        {
            Id = id;
            ParentId = parentId;
            Signal = signal;
        }
    }
}
