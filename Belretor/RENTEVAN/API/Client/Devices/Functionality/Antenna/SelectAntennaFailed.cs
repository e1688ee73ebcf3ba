using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Devices.Functionality.Antenna
{
    /// <summary>
    /// Event indicating an attempt to change antenna failed.
    /// </summary>
    public class SelectAntennaFailed : ApiMessageBase, ISetDeviceFunctionalityFailed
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
        /// Reason why the request failed.
        /// </summary>
        public FailOperationReason Reason { get; }

        /// <summary>
        /// Create a new antenna set event.
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="antennaType"></param>
        /// <param name="reason"></param>
        internal SelectAntennaFailed(DeviceId deviceId, AntennaType antennaType, FailOperationReason reason)
        {
            // AntennaType holds the antenna that was requested, and Reason holds the shared
            // functionality failure reason.
            DeviceId = deviceId;
            AntennaType = antennaType;
            Reason = reason;
        }
    }
}
