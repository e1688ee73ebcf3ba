namespace Belretor.RENTEVAN.API.Core.Messaging.CommandBus
{
    /// <summary>
    /// Marks a command sent through the connection's CommandBus to its one handler.
    /// </summary>
    internal interface ICommand
    {
    }
}
