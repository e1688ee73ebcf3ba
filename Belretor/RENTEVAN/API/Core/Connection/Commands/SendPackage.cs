/*
 * Command that carries one MessagePackage to the command bus handlers registered for SendPackage.
 */
using Belretor.RENTEVAN.API.Core.Messaging.CommandBus;
using Belretor.RENTEVAN.Protocol.Core.Protocol;

namespace Belretor.RENTEVAN.API.Core.Connection.Commands {

	/// <summary>
	/// Общая команда отправки пакета
	/// </summary>
	internal class SendPackage : ICommand {

        /// <summary>
        /// Assigned once in the constructor and read-only afterwards.
        /// </summary>
        public MessagePackage Package { get; }

        public SendPackage(MessagePackage package) {
			Package = package;
        }
    }
}
