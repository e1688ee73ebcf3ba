/*
 * Fetches the server's UTC time asynchronously; the token lets callers abandon the request.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Veltelio.UnityWebService.Client;

namespace Veltelio.IndoorPositioning.Core;
public interface IServerTimeClient
{
    Task<GetServerTimeResponse> GetServerUtcTimeAsync(CancellationToken ctsToken);
}
