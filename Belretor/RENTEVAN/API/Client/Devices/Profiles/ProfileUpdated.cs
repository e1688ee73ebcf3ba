/*
 * Event reporting a completed profile change with the device id, profile id and parameter bytes;
 * unlike Profile it has no update time, and unlike ProfileUpdateFailed it has no reason.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Devices.Profiles {
    public class ProfileUpdated : ApiMessageBase, IEvent {
        public DeviceId DeviceId { get; }

        public int ProfileId { get; }

        public byte[] ProfileParameter { get; }

        internal ProfileUpdated(DeviceId deviceId, int profileId, byte[] profileParameter) {
            DeviceId = deviceId;
            ProfileId = profileId;
            ProfileParameter = profileParameter;
        }
    }
}
