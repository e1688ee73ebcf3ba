/*
 * Converts a reading or an event into any PressureUnits value. Both methods pass µPa as the source
 * unit, and the long value widens to double.
 */
namespace Belretor.RENTEVAN.API.Client.Sensors.Pressure
{
    public static class PressureReadingsExtensions
    {
        public static double ConvertPressure(this PressureReading model, PressureUnits unit) => PressureConverter.Convert(model.Pressure, PressureUnits.µPa, unit);

        public static double ConvertPressure(this PressureReadingUpdated @event, PressureUnits unit) => PressureConverter.Convert(@event.Pressure, PressureUnits.µPa, unit);
    }
}
