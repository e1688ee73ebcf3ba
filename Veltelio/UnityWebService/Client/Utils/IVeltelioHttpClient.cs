namespace Veltelio.UnityWebService.Client.Utils
{
	/// <summary>
	/// The HTTP sender the API clients go through (VeltelioHttpClient).
	/// </summary>
	public interface IVeltelioHttpClient : IDisposable
	{
		TimeSpan Timeout { get; set; }

		Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, HttpCompletionOption completionOption, CancellationToken cancellationToken);
	}
}
