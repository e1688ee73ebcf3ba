using Veltelio.UnityWebService.Client.Utils;

namespace Veltelio.UnityWebService.Client
{
	/// <summary>
	/// Devices across projects: devices/...
	/// </summary>
	public class DevicesClient : UnityApiClientBase
	{
		public DevicesClient(string baseUrl, IHttpClientFactory httpClientFactory, IAuthenticationProvider authentication)
			: base(baseUrl, httpClientFactory, authentication)
		{
		}

		/// <summary>
		/// Updates what is known of devices, e.g. their firmware version.
		/// </summary>
		public Task UpdateInformationAsync(UpdateDevicesInformationRequest request, CancellationToken cancellationToken = default)
			=> SendAsync(HttpMethod.Put, "devices/information", request, cancellationToken);
	}
}
