/*
 * Asynchronous logging contract that takes a message and a LogLevel severity.
 */
using System.Threading.Tasks;

namespace Veltelio.SmuxClient.Contracts
{
    public interface ILogger
    {
        Task Log(string message, LogLevel level);
    }
}
