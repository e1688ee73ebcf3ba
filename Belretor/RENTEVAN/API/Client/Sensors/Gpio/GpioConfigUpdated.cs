/*
 * Event reporting a change to one pin's configuration on a device. It holds both the new and the
 * previous GpioPinConfig, so handlers can compare them without another request.
 */
using System;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Sensors.Gpio
{
    public class GpioConfigUpdated : ApiMessageBase, IEvent
    {
        public DeviceId DeviceId { get; }
        public int PinNumber { get; }
        public GpioPinConfig NewValue { get; }
        public GpioPinConfig OldValue { get; }
        public DateTime LastUpdate { get; }

        /// <summary>
        /// newValue comes before oldValue; swapping the arguments would report the change
        /// backwards.
        /// </summary>
        internal GpioConfigUpdated(DeviceId deviceId, int pinNumber, GpioPinConfig newValue, GpioPinConfig oldValue, DateTime lastUpdate)
        {
            DeviceId = deviceId;
            PinNumber = pinNumber;
            NewValue = newValue;
            OldValue = oldValue;
            LastUpdate = lastUpdate;
        }
    }
}
