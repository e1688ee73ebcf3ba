/*
 * Byte-coded delivery states of a message: Sending, Delivered, Read, DeliveryFailed or Timeout.
 */
using Belretor.RENTEVAN.Protocol.Client;

namespace Belretor.RENTEVAN.API.Client.Messages
{
	public enum MessageStatus : byte
	{
		Sending = 0,
		Delivered = 1,
		Read =  2,
		DeliveryFailed = 3,
		Timeout = 4,
	}
}
