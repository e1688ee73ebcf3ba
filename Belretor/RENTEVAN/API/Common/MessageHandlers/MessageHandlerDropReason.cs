/*
 * Reasons passed to the onHandlerDropped callback of HandleMessage, stored as a byte.
 */
namespace Belretor.RENTEVAN.API.Common.MessageHandlers
{
    public enum MessageHandlerDropReason : byte
    {
        RegistrationError,
        HandlingError,
		MessageHandlerException,
		ConnectionClosed
    }
}
