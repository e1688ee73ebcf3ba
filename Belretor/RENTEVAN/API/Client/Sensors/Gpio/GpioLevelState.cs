/*
 * Snapshot of one GPIO pin's level on a device, with the time of the last update and the time of
 * the last transition.
 */
using System;
using Belretor.RENTEVAN.API.Common;

namespace Belretor.RENTEVAN.API.Client.Sensors.Gpio
{
    public class GpioLevelState
    {
        public DeviceId DeviceId { get; }
        public int PinNumber { get; }
        public GpioLevel Value { get; }
        public DateTime LastUpdate { get; }
        public DateTime LastTransition { get; }

        /// <summary>
        /// Here lastTransition comes before lastUpdate, the reverse of the property order, so
        /// positional arguments must follow this order.
        /// </summary>
        internal GpioLevelState(DeviceId deviceId, int pinNumber, GpioLevel value, DateTime lastTransition, DateTime lastUpdate)
        {
            DeviceId = deviceId;
            PinNumber = pinNumber;
            Value = value;
            LastUpdate = lastUpdate;
            LastTransition = lastTransition;
        }
    }
}
