using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Devices.Functionality.Antenna
{
    /// <summary>
    /// Event indicating that the antenna for a given device has been set in the gateway.
    /// </summary>
    public class SelectAntennaSucceed : ApiMessageBase, ISetDeviceFunctionalitySucceed
    {
        /// <summary>
        /// The ID of the node having its antenna set.
        /// </summary>
        public DeviceId DeviceId { get; }

        /// <summary>
        /// The actual antenna state.
        /// </summary>
        public AntennaType AntennaType { get; }

        /// <summary>
        /// Create a new antenna set event.
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="antennaType"></param>
        internal SelectAntennaSucceed(DeviceId deviceId, AntennaType antennaType)
        {
            // This is raised once the gateway has applied the antenna, so it comes after
            // SelectAntennaSent.
            DeviceId = deviceId;
            AntennaType = antennaType;
        }
    }
}
