/*
 * Temperature request shortcuts: one device's reading, or an array of readings with no device
 * filter, each sent through SendRequest. A default device id makes GetTemperatureReading throw in
 * the request constructor before sending.
 */
using System.Threading.Tasks;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.Sensors.Temperature
{
    public static class ConnectionExtensions
    {
        public static Task<TemperatureReading> GetTemperatureReading(this IBackendConnection connection, DeviceId deviceId, Metadata metadata = null) =>
            connection.SendRequest<GetTemperatureReading, TemperatureReading>(new GetTemperatureReading(deviceId, metadata));

        public static Task<TemperatureReading[]> GetTemperatureReadings(this IBackendConnection connection, Metadata metadata = null) =>
            connection.SendRequest<GetTemperatureReadings, TemperatureReading[]>(new GetTemperatureReadings(metadata));
    }
}
