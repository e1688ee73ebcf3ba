using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Devices.Functionality.Antenna
{
    /// <summary>
    /// Event indicating that the antenna for a given device has arrived in gateway.
    /// </summary>
    public class SelectAntennaSent : ApiMessageBase, ISetDeviceFunctionalitySent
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
        internal SelectAntennaSent(DeviceId deviceId, AntennaType antennaType)
        {
            // This is sent when the request reaches the gateway, before it has been applied.
            DeviceId = deviceId;
            AntennaType = antennaType;
        }
    }
}
