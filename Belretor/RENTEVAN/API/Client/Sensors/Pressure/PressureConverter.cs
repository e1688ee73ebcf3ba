/*
 * Rescales a pressure value between two units by treating their enum values as powers of ten. Both
 * units are validated before any arithmetic is done.
 */
using System;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Client.Sensors.Pressure
{
    public static class PressureConverter
    {
        public static double Convert(double pressure, PressureUnits baseUnit, PressureUnits unit)
        {
            Ensure.InEnum(baseUnit, nameof(baseUnit));
            Ensure.InEnum(unit, nameof(unit));

            // Equal units return the input unchanged, with no floating-point multiply.
            if (baseUnit == unit) return pressure;

            // Example: if baseUnit's value is 2 above unit's, diff is 2, mul is 100, and 7 becomes
            // 700; a negative diff divides instead.
            int diff = (sbyte) baseUnit - (sbyte) unit;
            double mul = Math.Pow(10, diff);
            return pressure * mul;
        }
    }
}
