/*
 * Request to switch one light of a device on, answered with a LightSwitchResult. Only the device
 * id is checked, through Ensure.NotDefault, and any light id byte is accepted.
 */
using System;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Client.Devices.Lights {
    public class SwitchLightOn : ApiMessageBase, IOutgoingRequest<LightSwitchResult> {
        public DeviceId DeviceId { get; }

        public byte LightId { get; }
        
        public TimeSpan Duration { get; }

        internal SwitchLightOn(DeviceId deviceId, byte lightId, Metadata metadata, TimeSpan duration = default) : base(metadata) {
            Ensure.NotDefault(deviceId, nameof(deviceId));

            DeviceId = deviceId;
            LightId = lightId;
            // Duration is stored as given: when omitted it is TimeSpan.Zero, and negative values
            // are not rejected.
            Duration = duration;
        }
    }
}
