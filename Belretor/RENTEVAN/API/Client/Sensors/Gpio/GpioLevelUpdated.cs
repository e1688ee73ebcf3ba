/*
 * Event for one GPIO pin giving the pin number, the new and old levels and the update time; unlike
 * GpioLevelState, its constructor arguments follow the property order.
 */
using System;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Sensors.Gpio
{
    public class GpioLevelUpdated : ApiMessageBase, IEvent
    {
        public DeviceId DeviceId { get; }
        public int PinNumber { get; }
        public GpioLevel NewValue { get; }
        public GpioLevel OldValue { get; }
        public DateTime LastUpdate { get; }

        internal GpioLevelUpdated(DeviceId deviceId, int pinNumber, GpioLevel newValue, GpioLevel oldValue, DateTime lastUpdate)
        {
            DeviceId = deviceId;
            PinNumber = pinNumber;
            NewValue = newValue;
            OldValue = oldValue;
            LastUpdate = lastUpdate;
        }
    }
}
