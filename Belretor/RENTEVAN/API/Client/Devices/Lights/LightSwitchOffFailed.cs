/*
 * Event reporting that switching a light off failed. It names the device id, the light id and a
 * LightSwitchFailedReason, and it matches LightSwitchOnFailed field for field.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Devices.Lights {
    public class LightSwitchOffFailed : ApiMessageBase, IEvent {
        public DeviceId DeviceId { get; }

        public byte LightId { get; }

        public LightSwitchFailedReason Reason { get; }

        internal LightSwitchOffFailed(DeviceId deviceId, byte lightId, LightSwitchFailedReason reason) {
            DeviceId = deviceId;
            LightId = lightId;
            Reason = reason;
        }
    }
}
