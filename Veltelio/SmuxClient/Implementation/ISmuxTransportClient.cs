/*
 * Defines the transport that connects to a smux server and sends messages, reporting each send's
 * success as a bool. Also defines the request and response objects that a connect carries.
 */
using System;
using System.Threading.Tasks;
using Veltelio.SmuxClient.Contracts;

namespace Veltelio.SmuxClient.Implementation
{
    public interface ISmuxTransportClient
    {
        Task Connect(ConnectTransportRequest request);
        Task<bool> SendMessage(SmuxMessage message);
        Task<ConnectedResponse> GetCurrentConnection();
        bool IsConnected { get; }
        Task Shutdown();

        event ConnectedHandler OnConnected;
    }

    /// <summary>
    /// The members that this copy adds to the request in ConnectTransportRequest.cs.
    /// </summary>
    public partial class ConnectTransportRequest
    {
        /// <summary>
        /// Starts non-null, so a transport can set Success and ErrorMessage without creating it.
        /// </summary>
        public ConnectTransportResponse Response { get; set; } = new ConnectTransportResponse();
        public Func<SmuxMessage, Task<bool>> MessageReceived { get; set; }
        public Func<bool> ValidateServerCertificate { get; set; }
    }

    public class ConnectTransportResponse
    {
        public bool Success { get; set; }
        public string ErrorMessage { get; set; }
    }
}
