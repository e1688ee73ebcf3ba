/*
 * Signed byte holding each channel as its own number, with -1 meaning not available.
 */
namespace Belretor.RENTEVAN.API.Client.Devices
{
	public enum SignalChannel : sbyte
	{
		NotAvailable = -1,
		Channel37 = 37,
		Channel38 = 38,
		Channel39 = 39,
	}
}
