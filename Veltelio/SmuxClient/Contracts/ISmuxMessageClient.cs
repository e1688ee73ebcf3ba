/*
 * Contract for a message client that connects with a ConnectRequest and registers async handlers
 * keyed by regular expressions. It also sends messages, reports connection state and shuts down.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Veltelio.SmuxClient.Contracts
{
    public interface ISmuxMessageClient
    {
        Task Connect(ConnectRequest request);
        Task AddMessageListener(Regex messageRegex, Func<SmuxMessage, Task> messageHandler);
        /// <summary>
        /// Returns a bool result per send instead of a bare Task.
        /// </summary>
        Task<bool> SendMessage(SmuxMessage message);
        Task<ConnectedResponse> GetCurrentConnection();
        bool IsConnected { get; }
        Task Shutdown();

        event ConnectedHandler OnConnected;
    }
}
