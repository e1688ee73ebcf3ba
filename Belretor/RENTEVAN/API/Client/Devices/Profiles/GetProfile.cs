/*
 * Request for a device's profile, answered directly with a Profile object, which does not derive
 * from Response; the device id must pass Ensure.NotDefault.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Client.Devices.Profiles {
    public class GetProfile : ApiMessageBase, IOutgoingRequest<Profile> {
        public DeviceId DeviceId { get; }

        internal GetProfile(DeviceId deviceId, Metadata metadata) : base(metadata) {
            Ensure.NotDefault(deviceId, nameof(deviceId));

            DeviceId = deviceId;
        }
    }
}
