/*
 * Event reporting that switching a light on failed, with the device id, light id and
 * LightSwitchFailedReason; the duration from SwitchLightOn is not included.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Devices.Lights {
    public class LightSwitchOnFailed : ApiMessageBase, IEvent {
        public DeviceId DeviceId { get; }

        public byte LightId { get; }

        public LightSwitchFailedReason Reason { get; }
        
        internal LightSwitchOnFailed(DeviceId deviceId, byte lightId, LightSwitchFailedReason reason) {
            DeviceId = deviceId;
            LightId = lightId;
            Reason = reason;
        }
    }
}
