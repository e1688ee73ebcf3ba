/*
 * Byte-coded operating modes a device can report, with Unknown at zero.
 */
namespace Belretor.RENTEVAN.API.Client.Devices.DeviceMode
{
	public enum DeviceMode : byte
	{
		Unknown = 0,
		Dfu = 1,
		Connected = 2,
		Storage = 3,
		Unconnected = 4,
		Wristband = 5,
	}
}
