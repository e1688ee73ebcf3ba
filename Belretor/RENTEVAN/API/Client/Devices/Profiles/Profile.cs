/*
 * Profile of a device, made up of a numeric profile id, its parameter bytes and an optional update
 * time. The array is stored as given, so any change to it shows through ProfileParameter.
 */
using System;
using Belretor.RENTEVAN.API.Common;

namespace Belretor.RENTEVAN.API.Client.Devices.Profiles {
    public class Profile {
        public DeviceId DeviceId { get; }

        public int ProfileId { get; }

        public byte[] ProfileParameter { get; }

        public DateTime? Updated { get; }


        internal Profile(DeviceId deviceId, int profileId, byte[] profileParameter, DateTime? updated) {
            DeviceId = deviceId;
            ProfileId = profileId;
            ProfileParameter = profileParameter;
            Updated = updated;
        }
    }
}
