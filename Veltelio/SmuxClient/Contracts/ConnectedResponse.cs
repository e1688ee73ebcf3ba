/*
 * Host, port and token of the current connection, as returned by GetCurrentConnection.
 */
namespace Veltelio.SmuxClient.Contracts
{
    public class ConnectedResponse
    {
        public string Host { get; set; }
        public int Port { get; set; }
        public string Token { get; set; }
    }
}
