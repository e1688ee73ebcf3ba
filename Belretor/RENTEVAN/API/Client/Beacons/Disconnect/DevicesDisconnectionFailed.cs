using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.Beacons.Disconnect
{
    /// <summary>
    /// Represenst an event of disconnecting a a number of connect devices from a beacon that failed.
    /// </summary>
    public class DevicesDisconnectionFailed : ApiMessageBase, IEvent
    {
        /// <summary>
        /// Byte-backed, so the values 0 and 1 match the wire encoding and must not be renumbered.
        /// </summary>
        public enum ResultCode : byte
        {
            /// <summary>
            /// The operation timed out
            /// </summary>
            Timeout = 0,

            /// <summary>
            /// An error
            /// </summary>
            Error = 1
        }

        /// <summary>
        /// Identifier of a beacon.
        /// </summary>
        public DeviceId BeaconId { get; }

        /// <summary>
        /// Reason of failure.
        /// </summary>
        public ResultCode Reason { get; }

        /// <summary>
        /// Passes null metadata; only the beacon and the reason are carried.
        /// </summary>
        internal DevicesDisconnectionFailed(DeviceId beaconId, ResultCode reason) : base(default(Metadata))
        {
            BeaconId = beaconId;
            Reason = reason;
        }
    }
}
