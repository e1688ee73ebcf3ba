using System;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Alarms
{
    /// <summary>
    /// Represents event of an alarm being cleared on a particular device.
    /// </summary>
    public class AlarmCleared : ApiMessageBase, IEvent
    {
        /// <summary>
        /// Device that cleared its alarm.
        /// </summary>
        public DeviceId DeviceId { get; }

        /// <summary>
        /// Time of clearing. This value is a value of BTO when the clear command was received by target device.
        /// </summary>
        public DateTime Cleared { get; }

        /// <summary>
        /// Cleared is the device-side time when the clear command arrived, not the time the event
        /// was received here.
        /// </summary>
        internal AlarmCleared(DeviceId deviceId, DateTime cleared)
        {
            DeviceId = deviceId;
            Cleared = cleared;
        }
    }
}
