namespace Belretor.RENTEVAN.API.Client.Sensors.Pressure
{
	/// <summary>Enumerates all available pressure units.</summary>
	public enum PressureUnits : sbyte
	{
		/// <summary>
		/// Each value is the base-10 exponent relative to Pa, e.g. kPa = 3 means 10^3 Pa.
		/// </summary>
		µPa = -6,
		mPa = -3,
		Pa = 0,
		hPa = 2,
		kPa = 3,
		bar = 5,
	}
}
