/*
 * Request to switch one light of a device off, answered with a LightSwitchResult. The device id is
 * passed through Ensure.NotDefault, while any light id byte is accepted.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Client.Devices.Lights {
    public class SwitchLightOff : ApiMessageBase, IOutgoingRequest<LightSwitchResult> {
        public DeviceId DeviceId { get; }

        public byte LightId { get; }


        internal SwitchLightOff(DeviceId deviceId, byte lightId, Metadata metadata) : base(metadata) {
            Ensure.NotDefault(deviceId, nameof(deviceId));

            DeviceId = deviceId;
            LightId = lightId;
        }
    }
}
