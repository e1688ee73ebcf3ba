/*
 * Gateway API version response holding a result code and a version string.
 */
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Gateways
{
    public class GetApiVersionResponse : Response
    {
        public enum ResultCode : byte
        {
            Success = 0,
            AlreadyPending = 1,
            NotConnected = 2,
            Timeout = 3,
            Failed = 10
        }

        public ResultCode Result { get; }
        public string ApiVersion { get; }

        /// <summary>
        /// The base success flag is true only for Success, so Timeout (3) and Failed (10) both
        /// report failure, while Result keeps the exact code.
        /// </summary>
        internal GetApiVersionResponse(ResultCode result, string apiVersion, string errorMessage = null) : base(result == ResultCode.Success, errorMessage)
        {
            Result = result;
            ApiVersion = apiVersion;
        }
    }
}
