/*
 * Wraps an HttpClient so each outgoing request gets a new x-operationid header and, when a
 * provider is set, an x-parentoperationid header. Authorization is fixed on the default headers at
 * construction, and an optional RequestSender can replace the actual send.
 */
namespace Veltelio.UnityWebService.Client.Utils
{
	public class VeltelioHttpClient : IVeltelioHttpClient
	{
		public delegate Task<HttpResponseMessage> RequestSender(HttpClient httpClient, HttpRequestMessage request, HttpCompletionOption completionOption, CancellationToken cancellationToken);

		/// <summary>
		/// This property is static, so all instances share it. Each constructor call overwrites it,
		/// even with null.
		/// </summary>
		public static Func<string?>? GetOperationId { get; set; }

		private readonly HttpClient _httpClient;
		private readonly RequestSender? _requestSender;
		/// <summary>
		/// True only when the client was created here, which is the only case in which Dispose
		/// releases it.
		/// </summary>
		private readonly bool _ownsHttpClient;

		public VeltelioHttpClient(IAuthenticationProvider? authentication = null, Func<string?>? getOperationId = null, HttpClient? httpClient = null, RequestSender? sender = null)
		{
			_httpClient = httpClient ?? new HttpClient();
			_ownsHttpClient = httpClient == null;
			GetOperationId = getOperationId;
			_requestSender = sender;

			if (authentication != null)
				_httpClient.DefaultRequestHeaders.Authorization = authentication.GetAuthenticationHeaderValue();
		}

		public TimeSpan Timeout
		{
			get => _httpClient.Timeout;
			// HttpClient rejects a Timeout change once its first request has started.
			set => _httpClient.Timeout = value;
		}

		public async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, HttpCompletionOption completionOption, CancellationToken cancellationToken)
		{
			if (GetOperationId != null)
				request.Headers.Add("x-parentoperationid", GetOperationId.Invoke());
			// Add appends, so resending the same request adds further values.
			request.Headers.Add("x-operationid", Guid.NewGuid().ToString());
			if (_requestSender != null)
				return await _requestSender.Invoke(_httpClient, request, completionOption, cancellationToken);
			return await _httpClient.SendAsync(request, completionOption, cancellationToken);
		}

		public void Dispose()
		{
			if (!_ownsHttpClient)
				return;
			_httpClient?.CancelPendingRequests();
			_httpClient?.Dispose();
		}
	}
}
