/*
 * Request to apply a profile id and its parameter bytes to a device, answered with a
 * SetProfileResult; the constructor checks both references before storing anything.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Client.Devices.Profiles {
    public class SetProfile : ApiMessageBase, IOutgoingRequest<SetProfileResult> {
        public DeviceId DeviceId { get; }

        public int ProfileId { get; }

        public byte[] ProfileParameter { get; }

        internal SetProfile(DeviceId deviceId, int profileId, byte[] profileParameter, Metadata metadata) : base(metadata) {
            Ensure.NotDefault(deviceId, nameof(deviceId));
            // Only null is rejected here, so an empty array passes, and the profile id gets no
            // range check.
            Ensure.NotNull(profileParameter, nameof(profileParameter));

            DeviceId = deviceId;
            ProfileId = profileId;
            ProfileParameter = profileParameter;
        }
    }
}
