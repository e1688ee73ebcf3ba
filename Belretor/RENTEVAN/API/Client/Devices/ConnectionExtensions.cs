/*
 * Adds device lookup calls to IBackendConnection. Each method wraps its arguments in a request
 * message and passes it to SendRequest, returning the task that yields one device or an array of
 * devices. Metadata is optional and is passed through unchanged.
 */
using System.Threading.Tasks;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.Devices
{
    public static class ConnectionExtensions
    {
        public static Task<Device> GetDevice(this IBackendConnection connection, DeviceId id, Metadata metadata = null)
        {
            return connection.SendRequest<GetDevice, Device>(new GetDevice(id, metadata));
        }

        public static Task<Device[]> GetDevices(this IBackendConnection connection, Metadata metadata = null)
        {
            return connection.SendRequest<GetDevices, Device[]>(new GetDevices(metadata));
        }

        public static Task<Device[]> FindDevices(this IBackendConnection connection, DeviceQuery query, Metadata metadata = null)
        {
            return connection.SendRequest<FindDevices, Device[]>(new FindDevices(query, metadata));
        }
    }
}
