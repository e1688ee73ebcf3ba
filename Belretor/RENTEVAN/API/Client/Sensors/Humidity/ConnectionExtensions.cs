/*
 * Humidity request shortcuts: one device's reading, or an array of readings with no device filter,
 * each sent through SendRequest. A default device id makes GetHumidityReading throw in the request
 * constructor before sending.
 */
using System.Threading.Tasks;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.Sensors.Humidity
{
    public static class ConnectionExtensions
    {
        public static Task<HumidityReading> GetHumidityReading(this IBackendConnection connection, DeviceId deviceId, Metadata metadata = null) =>
            connection.SendRequest<GetHumidityReading, HumidityReading>(new GetHumidityReading(deviceId, metadata));

        public static Task<HumidityReading[]> GetHumidityReadings(this IBackendConnection connection, Metadata metadata = null) =>
            connection.SendRequest<GetHumidityReadings, HumidityReading[]>(new GetHumidityReadings(metadata));
    }
}
