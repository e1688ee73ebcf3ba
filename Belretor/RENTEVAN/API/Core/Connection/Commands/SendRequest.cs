/*
 * Command that hands one outgoing request operation to the command bus, wrapped for delivery.
 */
using Belretor.RENTEVAN.API.Core.Messaging.CommandBus;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;

namespace Belretor.RENTEVAN.API.Core.Connection.Commands {

	/// <summary>
	/// Команда отпраки запроса
	/// </summary>
	internal class SendRequest : ICommand {

		/// <summary>
		/// Set only by the constructor, where the value is stored as passed.
		/// </summary>
		public IOutgoingRequestOperation RequestOperation { get; }

		public SendRequest(IOutgoingRequestOperation requestOperation) {
			RequestOperation = requestOperation;
		}
	}
}
