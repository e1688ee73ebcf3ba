/*
 * Message payload exchanged through ISmuxMessageClient, with an operation id and a retry flag.
 */
namespace Veltelio.SmuxClient.Contracts
{
    public class SmuxMessage
    {
        public string OperationId { get; set; }
        public string Message { get; set; }
        public bool RetryInProgress { get; set; }
    }
}
