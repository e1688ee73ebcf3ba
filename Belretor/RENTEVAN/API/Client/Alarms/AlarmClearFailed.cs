using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Alarms
{
    /// <summary>
    /// Represents event of an alarm being cleared on a particular device that failed.
    /// </summary>
    public class AlarmClearFailed : ApiMessageBase, IEvent
    {
        /// <summary>
        /// Device where failure occurred.
        /// </summary>
        public DeviceId DeviceId { get; }

        /// <summary>
        /// Reason of the failure.
        /// </summary>
        public AlarmClearFailedReason Reason { get; }

        /// <summary>
        /// Built only inside the library, from a failure reported by the device.
        /// </summary>
        internal AlarmClearFailed(DeviceId deviceId, AlarmClearFailedReason reason)
        {
            DeviceId = deviceId;
            Reason = reason;
        }
    }
}
