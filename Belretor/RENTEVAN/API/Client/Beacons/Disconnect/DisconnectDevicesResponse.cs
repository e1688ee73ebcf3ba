/*
 * Reports how the back end answered a request to disconnect every device from a beacon, returned
 * as the task result of DisconnectDevices.
 */
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Beacons.Disconnect
{
    /// <summary>
    /// Represents a result of devices disconnect from beacon request.
    /// </summary>
    public class DisconnectDevicesResponse : Response
    {
        public enum ResultCode : byte
        {
            Success = 0,
            AlreadyPending = 1,
            NotConnected = 2
        }

        public ResultCode Result { get; }

        /// <summary>
        /// Success is derived from Result alone, so AlreadyPending and NotConnected both give a
        /// failed response.
        /// </summary>
        internal DisconnectDevicesResponse(ResultCode result, string errorMessage = null) : base(result == ResultCode.Success, errorMessage)
        {
            Result = result;
        }
    }
}
