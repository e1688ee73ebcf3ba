/*
 * Empty command; the command bus tells it apart by type alone.
 */
using Belretor.RENTEVAN.API.Core.Messaging.CommandBus;

namespace Belretor.RENTEVAN.API.Core.Connection.Commands {

    internal class TransportOpen : ICommand {
    }
}
