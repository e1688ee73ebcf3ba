/*
 * Fetches server-wide information with GET requests that carry no body. Each call goes through the
 * base class's shared send path, which reads the JSON answer into the response type and throws
 * ActiveApiException on a non-2xx status.
 */
using Veltelio.UnityWebService.Client.Utils;

namespace Veltelio.UnityWebService.Client
{
	/// <summary>
	/// The server itself: server/...
	/// </summary>
	public class ServerClient : UnityApiClientBase, IServerClient
	{
		public ServerClient(string baseUrl, IHttpClientFactory httpClientFactory, IAuthenticationProvider authentication)
			: base(baseUrl, httpClientFactory, authentication)
		{
		}

		public Task<GetServerVersionResponse> GetServerVersionAsync(CancellationToken cancellationToken = default)
			=> SendAsync<GetServerVersionResponse>(HttpMethod.Get, "server/version", null, cancellationToken);

		public Task<GetServerTimeResponse> GetServerUtcTimeAsync(CancellationToken cancellationToken = default)
			=> SendAsync<GetServerTimeResponse>(HttpMethod.Get, "server/time", null, cancellationToken);

		public Task<GetTrafficServerResponse> GetTrafficServerAsync(CancellationToken cancellationToken = default)
			=> SendAsync<GetTrafficServerResponse>(HttpMethod.Get, "server/trafficserver", null, cancellationToken);

		public Task<GetServerConfigResponse> GetServerConfigAsync(CancellationToken cancellationToken = default)
			=> SendAsync<GetServerConfigResponse>(HttpMethod.Get, "server/config", null, cancellationToken);

		/// <summary>
		/// Both values pass through Segment, so a space or a slash stays inside one escaped
		/// segment: "user guide" becomes user%20guide. The answer is parsed as JSON into a string,
		/// so a JSON string literal "abc" yields abc.
		/// </summary>
		public Task<string> DocumentationAsync(string what, string language, CancellationToken cancellationToken = default)
			=> SendAsync<string>(HttpMethod.Get, $"server/documentation/{Segment(what)}/{Segment(language)}", null, cancellationToken);
	}
}
