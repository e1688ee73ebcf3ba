/*
 * Byte reasons a device functionality operation can fail, with Timeout at zero.
 */
namespace Belretor.RENTEVAN.API.Client.Devices.Functionality
{
	public enum FailOperationReason : byte
	{
		Timeout = 0,
		NotConnected = 1,
		Error = 2,
	}
}
