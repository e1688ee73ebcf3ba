/*
 * Byte reasons a profile update can fail; code 1 here means NotConnected, not NoRoute.
 */
namespace Belretor.RENTEVAN.API.Client.Devices.Profiles
{
	public enum ProfileUpdateFailedReason : byte
	{
		NotSupported = 0,
		NotConnected = 1,
		Timeout = 2,
		Failed = 10
	}
}
