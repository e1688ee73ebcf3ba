/*
 * Event carrying a device id and an array of pin configurations; unlike most events here, it
 * accepts optional metadata and passes it to the base.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.Sensors.Gpio
{
    public class GpioSet : ApiMessageBase, IEvent
    {
        public DeviceId DeviceId { get; }
        public GpioPinConfig[] Pins { get; }

        internal GpioSet(DeviceId deviceId, GpioPinConfig[] pins, Metadata metadata = null)
            : base(metadata)
        {
            DeviceId = deviceId;
            Pins = pins;
        }
    }
}
