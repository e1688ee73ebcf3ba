/*
 * Byte reasons a riser mode update can fail, with Failed at 10.
 */
namespace Belretor.RENTEVAN.API.Client.RiserTrackers
{
	public enum RiserModeUpdateFailedReason : byte
	{
		NotSupported = 0,
		NoRoute = 1,
		Timeout = 2,
		Failed = 10
	}
}
