/*
 * Event reporting a device's RiserModes value; it has the same device and mode fields as
 * RiserModeUpdateFailed, but no reason.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.RiserTrackers
{
    public class RiserModeUpdated : ApiMessageBase, IEvent
    {
        public DeviceId DeviceId { get; }
        public RiserModes RiserMode { get; }

        internal RiserModeUpdated(DeviceId deviceId, RiserModes mode) : base()
        {
            DeviceId = deviceId;
            RiserMode = mode;
        }
    }
}
