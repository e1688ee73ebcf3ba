/*
 * Event for a failed mode change, carrying the device id, a RiserModes value and a reason; the
 * constructor's mode parameter is stored in RiserMode.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.RiserTrackers
{
    public class RiserModeUpdateFailed : ApiMessageBase, IEvent
    {
        public DeviceId DeviceId { get; }
        public RiserModes RiserMode { get; }
        public RiserModeUpdateFailedReason Reason { get; }

        internal RiserModeUpdateFailed(DeviceId deviceId, RiserModes mode, RiserModeUpdateFailedReason reason) : base()
        {
            DeviceId = deviceId;
            RiserMode = mode;
            Reason = reason;
        }
    }
}
