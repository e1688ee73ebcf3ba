/*
 * Pressure request shortcuts: one device's reading, or an array of readings with no device filter,
 * each sent through SendRequest. A default device id makes GetPressureReading throw in the request
 * constructor before sending.
 */
using System.Threading.Tasks;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.Sensors.Pressure
{
    public static class ConnectionExtensions
    {
        public static Task<PressureReading> GetPressureReading(this IBackendConnection connection, DeviceId deviceId, Metadata metadata = null) =>
            connection.SendRequest<GetPressureReading, PressureReading>(new GetPressureReading(deviceId, metadata));

        public static Task<PressureReading[]> GetPressureReadings(this IBackendConnection connection, Metadata metadata = null) =>
            connection.SendRequest<GetPressureReadings, PressureReading[]>(new GetPressureReadings(metadata));
    }
}
