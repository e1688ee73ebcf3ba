/*
 * Immutable snapshot of one pin's configuration as returned for GetGpioConfig, with the times of
 * the last update and of the last transition.
 */
using System;
using Belretor.RENTEVAN.API.Common;

namespace Belretor.RENTEVAN.API.Client.Sensors.Gpio
{
    public class GpioConfigState
    {
        public DeviceId DeviceId { get; }
        public int PinNumber { get; }
        public GpioPinConfig Value { get; }
        public DateTime LastUpdate { get; }
        public DateTime LastTransition { get; }

        /// <summary>
        /// Parameters put lastTransition before lastUpdate, the reverse of the property order, so
        /// positional callers must keep that order.
        /// </summary>
        internal GpioConfigState(DeviceId deviceId, int pinNumber, GpioPinConfig value, DateTime lastTransition, DateTime lastUpdate)
        {
            DeviceId = deviceId;
            PinNumber = pinNumber;
            Value = value;
            LastUpdate = lastUpdate;
            LastTransition = lastTransition;
        }
    }
}
