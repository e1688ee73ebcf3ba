/*
 * Hands out clients for the named "UnityApi" HttpClient with a timeout and operation headers
 * applied. The overrides set by UseParentOperationId and UseLongTimeout are read by every later
 * CreateHttpClientAsync call, so they must be set before it. Each created client carries a fresh
 * operation id.
 */
using Microsoft.Extensions.DependencyInjection;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Veltelio.UnityWebService.Client
{
	public partial class UnityApiClientBase : IUnityApiClientBase
	{
		public const string UnityApiHttpClientName = "UnityApi";
		private readonly IHttpClientFactory _httpClientFactory;
		public const string UnityApiHeaderOperationIdName = "x-operationid";

		/// <summary>
		/// Stays set until it is replaced. A null or whitespace value means no parent header is
		/// sent.
		/// </summary>
		private string _overrideParentOperationId = null;
		private TimeSpan? _overrideTimeout = null;

		public UnityApiClientBase(IHttpClientFactory httpClientFactory)
		{
			_httpClientFactory = httpClientFactory;
		}

		public void UseParentOperationId(string operationId)
		{
			_overrideParentOperationId = operationId;
		}

		public void UseLongTimeout()
		{
			_overrideTimeout = TimeSpan.FromSeconds(100);
		}

		public ValueTask<HttpClient> CreateHttpClientAsync(CancellationToken cancellationToken)
		{
			var httpClient = _httpClientFactory.CreateClient(UnityApiHttpClientName);
			// The timeout is 30 seconds unless UseLongTimeout has raised it to 100.
			httpClient.Timeout = _overrideTimeout ?? TimeSpan.FromSeconds(30);
			// Removing first keeps one value per header, because Add appends to any value already
			// present.
			httpClient.DefaultRequestHeaders.Remove(UnityApiHeaderOperationIdName);
			httpClient.DefaultRequestHeaders.Remove("x-parentoperationid");
			if (!string.IsNullOrWhiteSpace(_overrideParentOperationId))
			{
				httpClient.DefaultRequestHeaders.Add("x-parentoperationid", _overrideParentOperationId);
			}
			var operationId = Guid.NewGuid();
			httpClient.DefaultRequestHeaders.Add(UnityApiHeaderOperationIdName, operationId.ToString());
			return new ValueTask<HttpClient>(httpClient);
		}
	}
}
