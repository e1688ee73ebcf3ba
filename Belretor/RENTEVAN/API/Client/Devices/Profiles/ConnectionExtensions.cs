/*
 * Extension methods on IBackendConnection that read and set a device profile; each builds its
 * request and returns the SendRequest task.
 */
using System.Threading.Tasks;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.Devices.Profiles {
    public static class ConnectionExtensions {
        public static Task<Profile> GetDeviceProfile(this IBackendConnection connection, DeviceId deviceId, Metadata metadata = null) {
            return connection.SendRequest<GetProfile, Profile>(new GetProfile(deviceId, metadata));
        }

        public static Task<SetProfileResult> SetDeviceProfile(this IBackendConnection connection, DeviceId deviceId, int profileId, byte[] profileParameter, Metadata metadata = null) {
            // The SetProfile constructor rejects a default device id or a null profileParameter
            // before anything is sent, and the array is passed on as the same reference.
            return connection.SendRequest<SetProfile, SetProfileResult>(new SetProfile(deviceId, profileId, profileParameter, metadata));
        }
    }
}
