/*
 * Byte-sized reasons a clear-alarm attempt can fail, with Failed at 10.
 */
namespace Belretor.RENTEVAN.API.Client.Alarms
{
	public enum AlarmClearFailedReason : byte
	{
		NotSupported = 0,
		NoRoute = 1,
		Timeout = 2,
		Failed = 10
	}
}
