/*
 * Event giving two int day counts for one device, days active and then days wet, passed in that
 * order to the internal constructor.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.RiserTrackers
{
    public class RiserModeStatisticsUpdated : ApiMessageBase, IEvent
    {
        public DeviceId DeviceId { get; }
        public int DaysActive { get; }
        public int DaysWet { get; }

        internal RiserModeStatisticsUpdated(DeviceId deviceId, int daysActive, int daysWet) : base()
        {
            DeviceId = deviceId;
            DaysActive = daysActive;
            DaysWet = daysWet;
        }
    }
}
