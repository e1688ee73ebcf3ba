/*
 * Parameterless delegate used as the type of the client interface's OnConnected event.
 */
namespace Veltelio.SmuxClient.Contracts
{
    public delegate void ConnectedHandler();
}
