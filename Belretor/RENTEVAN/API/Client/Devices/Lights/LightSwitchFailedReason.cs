/*
 * Byte reasons switching a device's lights can fail, with Failed at 10.
 */
namespace Belretor.RENTEVAN.API.Client.Devices.Lights
{
	public enum LightSwitchFailedReason : byte
	{
		NotSupported = 0,
		NoRoute = 1,
		Timeout = 2,
		Failed = 10
	}
}
