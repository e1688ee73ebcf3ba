/*
 * Request message asking for the current level of one pin on one device; the reply is a
 * GpioLevelState.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Client.Sensors.Gpio
{
    public class GetGpioLevel : ApiMessageBase, IOutgoingRequest<GpioLevelState>
    {
        public DeviceId DeviceId { get; }
        public int PinNumber { get; }

        public GetGpioLevel(DeviceId deviceId, int pinNumber, Metadata metadata) : base(metadata)
        {
            // A default device id throws here, before sending; the pin number is stored without
            // any range check.
            Ensure.NotDefault(deviceId, nameof(deviceId));

            DeviceId = deviceId;
            PinNumber = pinNumber;
        }
    }
}
