/*
 * Extension methods on IBackendConnection that switch one light of a device on or off; both are
 * answered with a LightSwitchResult.
 */
using System;
using System.Threading.Tasks;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.Devices.Lights {
    public static class ConnectionExtensions {
        public static Task<LightSwitchResult> SwitchLightOn(this IBackendConnection connection, DeviceId deviceId, byte lightId, TimeSpan timeSpan = default, Metadata metadata = null) {
            // timeSpan defaults to TimeSpan.Zero and becomes the request's Duration; the
            // SwitchLightOn constructor takes metadata before the duration, so the argument order
            // differs from this method's.
            return connection.SendRequest<SwitchLightOn, LightSwitchResult>(new SwitchLightOn(deviceId, lightId, metadata, timeSpan));
        }

        public static Task<LightSwitchResult> SwitchLightOff(this IBackendConnection connection, DeviceId deviceId, byte lightId, Metadata metadata = null) {
            return connection.SendRequest<SwitchLightOff, LightSwitchResult>(new SwitchLightOff(deviceId, lightId, metadata));
        }
    }
}
