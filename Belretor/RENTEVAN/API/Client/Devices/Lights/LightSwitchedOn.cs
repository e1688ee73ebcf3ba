/*
 * Event reporting that a light was switched on; it carries only the device and light ids, not the
 * duration held by the SwitchLightOn request.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Devices.Lights {
    public class LightSwitchedOn : ApiMessageBase, IEvent {
        public DeviceId DeviceId { get; }

        public byte LightId { get; }

        internal LightSwitchedOn(DeviceId deviceId, byte lightId) {
            DeviceId = deviceId;
            LightId = lightId;
        }
    }
}
