/*
 * Result of IMessageReceiveHandler.ProcessIncomingPackage; Nothing and Drop are its only values.
 */
namespace Belretor.RENTEVAN.API.Core.IncomingMessages {

	internal enum MessageHandlerOperationResult {

		Nothing,

		Drop
	}
}
