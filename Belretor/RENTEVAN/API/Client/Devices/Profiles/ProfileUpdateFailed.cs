/*
 * Event reporting that a profile change failed. It repeats the device id, profile id and parameter
 * bytes of the change and adds a ProfileUpdateFailedReason, and it keeps the parameter array as
 * the reference that was passed in.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Devices.Profiles {
    public class ProfileUpdateFailed : ApiMessageBase, IEvent {
        public DeviceId DeviceId { get; }

        public int ProfileId { get; }

        public byte[] ProfileParameter { get; }

        public ProfileUpdateFailedReason Reason { get; }
        
        internal ProfileUpdateFailed(DeviceId deviceId, int profileId, byte[] profileParameter, ProfileUpdateFailedReason reason) {
            DeviceId = deviceId;
            ProfileId = profileId;
            ProfileParameter = profileParameter;
            Reason = reason;
        }
    }
}
