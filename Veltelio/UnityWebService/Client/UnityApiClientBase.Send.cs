using System.Globalization;
using System.Net.Http.Headers;
using Veltelio.UnityWebService.Client.Utils;

namespace Veltelio.UnityWebService.Client
{
	/// <summary>
	/// The send path every API client shares: the named HttpClient from CreateHttpClientAsync (timeout,
	/// operation ids) goes out through a VeltelioHttpClient that carries the authentication header.
	/// Bodies and answers are JSON (Newtonsoft, as the DTOs' attributes say); a status other than
	/// 2xx throws ActiveApiException.
	/// </summary>
	public partial class UnityApiClientBase
	{
		private readonly Uri _baseUri;
		private readonly IAuthenticationProvider _authentication;

		/// <param name="baseUrl">The API's address, e.g. https://host/ ; routes are relative to it.</param>
		public UnityApiClientBase(string baseUrl, IHttpClientFactory httpClientFactory, IAuthenticationProvider authentication)
			: this(httpClientFactory)
		{
			_baseUri = new Uri(baseUrl.EndsWith("/") ? baseUrl : baseUrl + "/");
			_authentication = authentication;
		}

		protected async Task SendAsync(HttpMethod method, string route, object body, CancellationToken cancellationToken)
		{
			using var response = await SendRequestAsync(method, route, body, cancellationToken).ConfigureAwait(false);
		}

		protected async Task<T> SendAsync<T>(HttpMethod method, string route, object body, CancellationToken cancellationToken)
		{
			using var response = await SendRequestAsync(method, route, body, cancellationToken).ConfigureAwait(false);
			var json = await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
			return JsonConvert.DeserializeObject<T>(json);
		}

		protected async Task<FileResponse> SendForFileAsync(HttpMethod method, string route, object body, CancellationToken cancellationToken)
		{
			var response = await SendRequestAsync(method, route, body, cancellationToken).ConfigureAwait(false);
			return new FileResponse((int)response.StatusCode, await response.Content.ReadAsStreamAsync(cancellationToken).ConfigureAwait(false), response);
		}

		private async Task<HttpResponseMessage> SendRequestAsync(HttpMethod method, string route, object body, CancellationToken cancellationToken)
		{
			var httpClient = await CreateHttpClientAsync(cancellationToken).ConfigureAwait(false);
			// Passing the current GetOperationId on keeps the constructor from clearing it.
			using var client = new VeltelioHttpClient(_authentication, VeltelioHttpClient.GetOperationId, httpClient);
			using var request = new HttpRequestMessage(method, new Uri(_baseUri, route));
			if (body is byte[] bytes)
			{
				request.Content = new ByteArrayContent(bytes);
				request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
			}
			else if (body != null)
			{
				request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
			}

			// The answer is read whole before the client is disposed.
			var response = await client.SendAsync(request, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
			if (!response.IsSuccessStatusCode)
			{
				var status = response.StatusCode;
				var text = await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
				response.Dispose();
				throw new ActiveApiException($"{method} {route} answered {(int)status} {status}", (int)status, text);
			}

			return response;
		}

		/// <summary>
		/// A path segment, escaped; enums go as their number.
		/// </summary>
		protected static string Segment(object value)
		{
			return Uri.EscapeDataString(Format(value));
		}

		/// <summary>
		/// "?name=value&amp;..." for the parameters that have a value ("" when none has); a list
		/// repeats its name for each item.
		/// </summary>
		protected static string Query(params (string name, object value)[] parameters)
		{
			var parts = new List<string>();
			foreach (var (name, value) in parameters)
			{
				if (value == null)
					continue;
				var values = value is IEnumerable items && !(value is string) ? items.Cast<object>() : new[] { value };
				parts.AddRange(values.Select(v => $"{Uri.EscapeDataString(name)}={Uri.EscapeDataString(Format(v))}"));
			}

			return parts.Count == 0 ? "" : "?" + string.Join("&", parts);
		}

		private static string Format(object value)
		{
			switch (value)
			{
				case Enum e:
					return Convert.ToInt64(e, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
				case bool b:
					return b ? "true" : "false";
				case IFormattable f:
					return f.ToString(null, CultureInfo.InvariantCulture);
				default:
					return value.ToString();
			}
		}
	}

	/// <summary>
	/// A server side error: the status code and the body the API answered with.
	/// </summary>
	public class ActiveApiException : Exception
	{
		public ActiveApiException(string message, int statusCode, string response)
			: base(message)
		{
			StatusCode = statusCode;
			Response = response;
		}

		public int StatusCode { get; }

		public string Response { get; }
	}
}
