/*
 * Request to apply pin configurations to a device, answered by SetGpioResponse.
 */
using System.Linq;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Client.Sensors.Gpio
{
    public class SetGpioRequest : ApiMessageBase, IOutgoingRequest<SetGpioResponse>
    {
        public DeviceId DeviceId { get; }
        public GpioPinConfig[] Pins { get; }

        internal SetGpioRequest(DeviceId deviceId, GpioPinConfig[] pins, Metadata metadata = null) : base(metadata)
        {
            Ensure.NotDefault(deviceId, nameof(deviceId));
            // Contains uses default equality, so a single entry equal to GpioPinConfig.Unknown
            // rejects the whole array; a null array makes Contains throw ArgumentNullException.
            if (pins.Contains(GpioPinConfig.Unknown))
            {
                throw new System.ArgumentException($"Set GPIO to {nameof(GpioLevel.Unknown)} state is not allowed.");
            }

            DeviceId = deviceId;
            Pins = pins;
        }
    }
}
