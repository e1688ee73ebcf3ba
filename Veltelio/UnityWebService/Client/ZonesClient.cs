/*
 * Reads and changes one zone's data under zones/{zoneId}, with the id written in Guid's hyphenated
 * default form. Reads return JSON mapped to DTOs, except the image, which comes back as a stream.
 * The presence and assistance calls send an optional JSON body and return nothing, so a failure
 * shows only as ActiveApiException on a non-2xx status.
 */
using Veltelio.UnityWebService.Client.Utils;

namespace Veltelio.UnityWebService.Client
{
	/// <summary>
	/// A zone and what is in it: zones/{zoneId}/...
	/// </summary>
	public class ZonesClient : UnityApiClientBase, IZonesClient
	{
		public ZonesClient(string baseUrl, IHttpClientFactory httpClientFactory, IAuthenticationProvider authentication)
			: base(baseUrl, httpClientFactory, authentication)
		{
		}

		/// <summary>
		/// The answer is parsed as JSON into a string, so a JSON string literal "text" yields text.
		/// </summary>
		public Task<string> GetZoneDisplayInformationAsync(Guid zoneId, CancellationToken cancellationToken = default)
			=> SendAsync<string>(HttpMethod.Get, $"zones/{zoneId}/displayinformation", null, cancellationToken);

		/// <summary>
		/// The response is not disposed here. It goes into the FileResponse together with its
		/// content stream.
		/// </summary>
		public Task<FileResponse> GetZoneImageAsync(Guid zoneId, CancellationToken cancellationToken = default)
			=> SendForFileAsync(HttpMethod.Get, $"zones/{zoneId}/image", null, cancellationToken);

		public Task<GetZoneChildrenResponse> GetZoneChildrenAsync(Guid zoneId, string include = null, CancellationToken cancellationToken = default)
			=> SendAsync<GetZoneChildrenResponse>(HttpMethod.Get, $"zones/{zoneId}/children" + Query(("include", include)), null, cancellationToken);

		public Task<GetZoneDetailsResponse> GetZoneDetailsAsync(Guid zoneId, string include = null, CancellationToken cancellationToken = default)
			=> SendAsync<GetZoneDetailsResponse>(HttpMethod.Get, $"zones/{zoneId}" + Query(("include", include)), null, cancellationToken);

		public Task<ICollection<GetZoneResidentItem>> GetZoneResidentsAsync(Guid zoneId, CancellationToken cancellationToken = default)
			=> SendAsync<ICollection<GetZoneResidentItem>>(HttpMethod.Get, $"zones/{zoneId}/residents", null, cancellationToken);

		/// <summary>
		/// includeAll false is sent as includeAll=false. Only null leaves it out.
		/// </summary>
		public Task<ICollection<CallOption>> GetZoneCallOptionsAsync(Guid zoneId, bool? includeAll = null, CancellationToken cancellationToken = default)
			=> SendAsync<ICollection<CallOption>>(HttpMethod.Get, $"zones/{zoneId}/calloptions" + Query(("includeAll", includeAll)), null, cancellationToken);

		/// <summary>
		/// A DELETE that can carry a body: a request is serialized to JSON like any other body, and
		/// a null request sends no content.
		/// </summary>
		public Task RemoveAllZonePresenceAsync(Guid zoneId, DeleteZonePresenceRequest request = null, CancellationToken cancellationToken = default)
			=> SendAsync(HttpMethod.Delete, $"zones/{zoneId}/presence", request, cancellationToken);

		public Task UpdateZonePresenceAsync(Guid zoneId, UpdateZonePresenceRequest request = null, CancellationToken cancellationToken = default)
			=> SendAsync(HttpMethod.Put, $"zones/{zoneId}/presence", request, cancellationToken);

		public Task UpdateZoneAssistanceAsync(Guid zoneId, UpdateZoneAssistanceRequest request = null, CancellationToken cancellationToken = default)
			=> SendAsync(HttpMethod.Put, $"zones/{zoneId}/assistance", request, cancellationToken);
	}
}
