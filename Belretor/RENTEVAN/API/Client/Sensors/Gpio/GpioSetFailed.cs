/*
 * Event carrying the same device id and pin array as GpioSet plus a reason, where the byte-based
 * FailReason offers Unknown and NoRoute. Optional metadata is passed to the base.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.Sensors.Gpio
{
    public class GpioSetFailed : ApiMessageBase, IEvent
    {
        public DeviceId DeviceId { get; }
        public GpioPinConfig[] Pins { get; }
        public FailReason Reason { get; }

        internal GpioSetFailed(DeviceId deviceId, GpioPinConfig[] pins, FailReason reason, Metadata metadata = null)
            : base(metadata)
        {
            DeviceId = deviceId;
            Pins = pins;
            Reason = reason;
        }

        public enum FailReason : byte
        {
            Unknown,
            NoRoute
        }
    }
}
