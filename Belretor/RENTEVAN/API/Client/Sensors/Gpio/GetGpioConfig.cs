/*
 * Request message asking for the stored configuration of one pin on one device; the reply is a
 * GpioConfigState.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Client.Sensors.Gpio
{
    public class GetGpioConfig : ApiMessageBase, IOutgoingRequest<GpioConfigState>
    {
        public DeviceId DeviceId { get; }
        public int PinNumber { get; }

        public GetGpioConfig(DeviceId deviceId, int pinNumber, Metadata metadata) : base(metadata)
        {
            // A default device id throws here, before sending; the pin number is stored without
            // any range check.
            Ensure.NotDefault(deviceId, nameof(deviceId));

            DeviceId = deviceId;
            PinNumber = pinNumber;
        }
    }
}
