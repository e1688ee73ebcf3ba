/*
 * Event carrying the same device id and threshold fields as GetRiserGCount, plus a
 * RiserGCountGetFailedReason; its constructor is internal.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.RiserTrackers
{
    public class RiserGCountGetFailed : ApiMessageBase, IEvent
    {
        public DeviceId DeviceId { get; }
        public int Threshold { get; }
        public RiserGCountGetFailedReason Reason { get; }

        internal RiserGCountGetFailed(DeviceId deviceId, int threshold, RiserGCountGetFailedReason reason) : base()
        {
            DeviceId = deviceId;
            Threshold = threshold;
            Reason = reason;
        }
    }
}
