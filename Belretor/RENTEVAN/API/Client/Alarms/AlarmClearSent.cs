using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Alarms
{
    /// <summary>
    /// Represents event of an alarm clear being sent to a particular device. If device is not accepting commands/alarm clears then instead of RESULT EVENT this event will be sent instead.
    /// </summary>
    public class AlarmClearSent : ApiMessageBase, IEvent
    {
        /// <summary>
        /// Device that alarm will be cleared on.
        /// </summary>
        public DeviceId DeviceId { get; }

        /// <summary>
        /// Raised in place of a result when the device is not accepting commands at that moment.
        /// </summary>
        internal AlarmClearSent(DeviceId deviceId)
        {
            DeviceId = deviceId;
        }
    }
}
