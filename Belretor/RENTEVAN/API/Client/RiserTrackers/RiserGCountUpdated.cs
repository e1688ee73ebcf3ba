/*
 * Event carrying a device id, the threshold and the resulting count; the count is a byte, so it
 * ranges from 0 to 255.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.RiserTrackers
{
    public class RiserGCountUpdated : ApiMessageBase, IEvent
    {
        public DeviceId DeviceId { get; }
        public int Threshold { get; }
        public byte AccelerationCount { get; }

        internal RiserGCountUpdated(DeviceId deviceId, int threshold, byte accelerationCount) : base()
        {
            DeviceId = deviceId;
            Threshold = threshold;
            AccelerationCount = accelerationCount;
        }
    }
}
