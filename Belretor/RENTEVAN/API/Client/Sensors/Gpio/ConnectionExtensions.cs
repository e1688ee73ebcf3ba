/*
 * Client-side shortcuts for the GPIO requests. Each method builds the request message and hands it
 * to the connection's SendRequest, typed by request and reply, and returns the reply task.
 * Argument checks run in the message constructors, so bad input throws before anything is sent.
 */
using System.Threading.Tasks;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.Sensors.Gpio
{
    public static class ConnectionExtensions
    {
        public static Task<GpioConfigState> GetGpioConfig(this IBackendConnection connection, DeviceId deviceId, int pinNumber, Metadata metadata = null) =>
            connection.SendRequest<GetGpioConfig, GpioConfigState>(new GetGpioConfig(deviceId, pinNumber, metadata));

        public static Task<GpioLevelState> GetGpioLevel(this IBackendConnection connection, DeviceId deviceId, int pinNumber, Metadata metadata = null) =>
            connection.SendRequest<GetGpioLevel, GpioLevelState>(new GetGpioLevel(deviceId, pinNumber, metadata));

        public static Task<SetGpioResponse> SetGpio(this IBackendConnection connection, DeviceId deviceId, GpioPinConfig[] pins, Metadata metadata = null) =>
            connection.SendRequest<SetGpioRequest, SetGpioResponse>(new SetGpioRequest(deviceId, pins, metadata));
    }
}
