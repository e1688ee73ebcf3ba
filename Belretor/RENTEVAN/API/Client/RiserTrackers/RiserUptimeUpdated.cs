/*
 * Event giving a device id and a whole number of days since reset, built through an internal
 * constructor with no metadata argument.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.RiserTrackers
{
    public class RiserUptimeUpdated : ApiMessageBase, IEvent
    {
        public DeviceId DeviceId { get; }
        public int DaysSinceReset { get; }

        internal RiserUptimeUpdated(DeviceId deviceId, int daysSinceReset) : base()
        {
            DeviceId = deviceId;
            DaysSinceReset = daysSinceReset;
        }
    }
}
