/*
 * Int enum visible only inside this assembly that names the scan window, antenna and lock
 * features.
 */
namespace Belretor.RENTEVAN.API.Client.Devices.Functionality
{
	internal enum DeviceFunctionality
	{
		ScanWindow = 0,
		Antenna = 1,
		Lock = 2,
	}
}
