/*
 * Reply to SetGpioRequest that echoes the device id; the base success flag is true only for
 * Success, while NoRoute and Error are failures that may carry an error message.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.Sensors.Gpio
{
    public class SetGpioResponse : Response
    {
        public RequestStatus Status { get; }
        public DeviceId DeviceId { get; }

        internal SetGpioResponse(DeviceId deviceId, RequestStatus status, string errorMessage = null, Metadata metadata = null)
            : base(status == RequestStatus.Success, errorMessage)
        {
            DeviceId = deviceId;
            Status = status;
        }

        public enum RequestStatus : byte
        {
            Success,
            NoRoute,
            Error
        }
    }
}
