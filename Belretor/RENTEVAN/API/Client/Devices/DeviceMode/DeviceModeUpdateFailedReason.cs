/*
 * Byte reasons a device mode update can fail, with Failed at 10.
 */
namespace Belretor.RENTEVAN.API.Client.Devices.DeviceMode
{
	public enum DeviceModeUpdateFailedReason : byte
	{
		NotSupported = 0,
		NoRoute = 1,
		Timeout = 2,
		Failed = 10
	}
}
