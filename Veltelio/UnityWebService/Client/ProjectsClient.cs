/*
 * Gives callers typed methods for a project's REST routes: setup, configuration, details, devices,
 * files, functions, active events, event parameters, controller binding and zone presence, plus
 * the per-site project templates. Each method builds its path and hands it, with the body and
 * token, to the base class's SendAsync, SendAsync<T> or SendForFileAsync. Project ids are Guids
 * written into the path with their default formatting, while string names and the template id go
 * through Segment.
 */
using Veltelio.UnityWebService.Client.Utils;

namespace Veltelio.UnityWebService.Client
{
	/// <summary>
	/// A project and its parts: projects/{projectId}/... ; templates under sites/{site}/projecttemplates.
	/// </summary>
	public class ProjectsClient : UnityApiClientBase, IProjectsClient
	{
		public ProjectsClient(string baseUrl, IHttpClientFactory httpClientFactory, IAuthenticationProvider authentication)
			: base(baseUrl, httpClientFactory, authentication)
		{
		}

		/// <summary>
		/// buildProject goes into the query string through Query, the setup is the PUT body, and
		/// the answer is read as UpdateProjectResultDto.
		/// </summary>
		public Task<UpdateProjectResultDto> UpdateProjectSetupAsync(Guid projectId, ProjectModelDto setup = null, bool? buildProject = null, CancellationToken cancellationToken = default)
			=> SendAsync<UpdateProjectResultDto>(HttpMethod.Put, $"projects/{projectId}/setup" + Query(("buildProject", buildProject)), setup, cancellationToken);

		public Task<ProjectModelDto> GetProjectSetupAsync(Guid projectId, CancellationToken cancellationToken = default)
			=> SendAsync<ProjectModelDto>(HttpMethod.Get, $"projects/{projectId}/setup", null, cancellationToken);

		/// <summary>
		/// Configuration is written with POST and read back with GET on the same
		/// projects/{id}/configuration route.
		/// </summary>
		public Task ImportIpsConfigurationAsync(Guid projectId, ImportIpsProjectConfigurationRequest request = null, CancellationToken cancellationToken = default)
			=> SendAsync(HttpMethod.Post, $"projects/{projectId}/configuration", request, cancellationToken);

		public Task<GetProjectConfigurationResponse> GetConfigurationAsync(Guid projectId, CancellationToken cancellationToken = default)
			=> SendAsync<GetProjectConfigurationResponse>(HttpMethod.Get, $"projects/{projectId}/configuration", null, cancellationToken);

		public Task<GetProjectDetailsResponse> GetProjectDetailsAsync(Guid projectId, string include = null, CancellationToken cancellationToken = default)
			=> SendAsync<GetProjectDetailsResponse>(HttpMethod.Get, $"projects/{projectId}" + Query(("include", include)), null, cancellationToken);

		public Task<GetDevicesResponse> GetDevicesAsync(Guid projectId, string include = null, CancellationToken cancellationToken = default)
			=> SendAsync<GetDevicesResponse>(HttpMethod.Get, $"projects/{projectId}/devices" + Query(("include", include)), null, cancellationToken);

		/// <summary>
		/// The file name is passed through Segment, and the caller must dispose the FileResponse
		/// returned.
		/// </summary>
		public Task<FileResponse> GetProjectFileAsync(Guid projectId, string fileName, CancellationToken cancellationToken = default)
			=> SendForFileAsync(HttpMethod.Get, $"projects/{projectId}/files/{Segment(fileName)}", null, cancellationToken);

		/// <summary>
		/// The content is sent as a base64 string body with PUT, to the same files route that
		/// GetProjectFileAsync reads.
		/// </summary>
		public Task UploadFileAsync(Guid projectId, string fileName, string base64EncodedContent = null, CancellationToken cancellationToken = default)
			=> SendAsync(HttpMethod.Put, $"projects/{projectId}/files/{Segment(fileName)}", base64EncodedContent, cancellationToken);

		/// <summary>
		/// zoneId is optional and is handed to Query as a nullable value.
		/// </summary>
		public Task<GetProjectFunctionsResponse> GetProjectFunctionsAsync(Guid projectId, Guid? zoneId = null, CancellationToken cancellationToken = default)
			=> SendAsync<GetProjectFunctionsResponse>(HttpMethod.Get, $"projects/{projectId}/functions" + Query(("zoneId", zoneId)), null, cancellationToken);

		/// <summary>
		/// Several name/value pairs go to Query in one call, in the order given: include, then
		/// ownedEventsOnly.
		/// </summary>
		public Task<GetActiveEventsResponse> GetActiveEventsAsync(Guid projectId, string include = null, bool? ownedEventsOnly = null, CancellationToken cancellationToken = default)
			=> SendAsync<GetActiveEventsResponse>(HttpMethod.Get, $"projects/{projectId}/activeevents" + Query(("include", include), ("ownedEventsOnly", ownedEventsOnly)), null, cancellationToken);

		public Task<GetProjectEventParametersResponse> GetProjectEventParametersAsync(Guid projectId, Guid? zoneId = null, bool? hasSettings = null, CancellationToken cancellationToken = default)
			=> SendAsync<GetProjectEventParametersResponse>(HttpMethod.Get, $"projects/{projectId}/eventparameters" + Query(("zoneId", zoneId), ("hasSettings", hasSettings)), null, cancellationToken);

		/// <summary>
		/// Binding is a PUT and unbinding a DELETE on the same controller route; a request body is
		/// sent only with the PUT.
		/// </summary>
		public Task BindControllerToProjectAsync(Guid projectId, string controllerIdentifier, BindControllerToProjectRequest request = null, CancellationToken cancellationToken = default)
			=> SendAsync(HttpMethod.Put, $"projects/{projectId}/controllers/{Segment(controllerIdentifier)}", request, cancellationToken);

		public Task UnbindControllerFromProjectAsync(Guid projectId, string controllerIdentifier, CancellationToken cancellationToken = default)
			=> SendAsync(HttpMethod.Delete, $"projects/{projectId}/controllers/{Segment(controllerIdentifier)}", null, cancellationToken);

		/// <summary>
		/// Templates are addressed by site rather than by project, under
		/// sites/{site}/projecttemplates.
		/// </summary>
		public Task<GetProjectTemplatesResponse> GetProjectTemplatesAsync(string siteIdentifier, CancellationToken cancellationToken = default)
			=> SendAsync<GetProjectTemplatesResponse>(HttpMethod.Get, $"sites/{Segment(siteIdentifier)}/projecttemplates", null, cancellationToken);

		/// <summary>
		/// The numeric template id also goes through Segment, and the template comes back as a
		/// FileResponse that the caller must dispose.
		/// </summary>
		public Task<FileResponse> GetProjectTemplateAsync(string siteIdentifier, long templateId, CancellationToken cancellationToken = default)
			=> SendForFileAsync(HttpMethod.Get, $"sites/{Segment(siteIdentifier)}/projecttemplates/{Segment(templateId)}", null, cancellationToken);

		/// <summary>
		/// Uploading posts the base64 content to the template list route, with the template name in
		/// the query string rather than the path.
		/// </summary>
		public Task UploadProjectTemplateAsync(string siteIdentifier, string templateName, string base64EncodedContent = null, CancellationToken cancellationToken = default)
			=> SendAsync(HttpMethod.Post, $"sites/{Segment(siteIdentifier)}/projecttemplates" + Query(("templateName", templateName)), base64EncodedContent, cancellationToken);

		/// <summary>
		/// The answer is deserialized directly into a collection, so this route must return a JSON
		/// array.
		/// </summary>
		public Task<ICollection<ProjectZonePresenceItemDto>> GetZonesPresenceAsync(Guid projectId, CancellationToken cancellationToken = default)
			=> SendAsync<ICollection<ProjectZonePresenceItemDto>>(HttpMethod.Get, $"projects/{projectId}/zonespresence", null, cancellationToken);
	}
}
