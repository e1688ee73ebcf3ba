/*
 * Event reporting that a light on a device was switched off, identified by device id and light id,
 * with no metadata attached.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Devices.Lights {
    public class LightSwitchedOff : ApiMessageBase, IEvent {
        public DeviceId DeviceId { get; }

        public byte LightId { get; }

        internal LightSwitchedOff(DeviceId deviceId, byte lightId) {
            DeviceId = deviceId;
            LightId = lightId;
        }
    }
}
