/*
 * Extensions on IBackendConnection for riser trackers. Each builds a request, whose constructor
 * rejects a default device id, and passes it to SendRequest with the matching result type.
 */
using System.Threading.Tasks;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.RiserTrackers
{
    public static class ConnectionExtensions
    {
        public static Task<UpdateRiserModeResult> UpdateRiserMode(this IBackendConnection connection, DeviceId deviceId, RiserModes mode, Metadata metadata = null)
        {
            return connection.SendRequest<UpdateRiserMode, UpdateRiserModeResult>(new UpdateRiserMode(deviceId, mode, metadata));
        }

        /// <summary>
        /// The threshold is not range-checked before it is sent.
        /// </summary>
        public static Task<GetRiserGCountResult> GetRiserGCount(this IBackendConnection connection, DeviceId deviceId, int threshold, Metadata metadata = null)
        {
            return connection.SendRequest<GetRiserGCount, GetRiserGCountResult>(new GetRiserGCount(deviceId, threshold, metadata));
        }
    }
}
