/*
 * Byte value telling whether a device uses its internal or external antenna.
 */
namespace Belretor.RENTEVAN.API.Client.Devices.Functionality.Antenna
{
	public enum AntennaType : byte
	{
		Internal = 0,
		External = 1,
	}
}
