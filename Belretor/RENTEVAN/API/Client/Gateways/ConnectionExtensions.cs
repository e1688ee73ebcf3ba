/*
 * Adds GetApiVersion to IBackendConnection. It builds a GetApiVersionRequest for the given gateway
 * and returns the task from SendRequest that yields its GetApiVersionResponse.
 */
using System.Threading.Tasks;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.Gateways
{
    public static class ConnectionExtensions
    {
        public static Task<GetApiVersionResponse> GetApiVersion(this IBackendConnection connection, DeviceId gatewayId, Metadata metadata = null)
        {
            var request = new GetApiVersionRequest(gatewayId, metadata);
            return connection.SendRequest<GetApiVersionRequest, GetApiVersionResponse>(request);
        }
    }
}
