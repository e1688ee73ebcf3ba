/*
 * Gives callers typed methods for the per-client REST routes of the web service: logs, telemetry,
 * status, site selection, push and SIP registration, events, configuration, software updates and
 * device details. Each method builds its path with Route and hands the verb, path, body and token
 * to the base class's SendAsync, SendAsync<T> or SendForFileAsync. The base class received the
 * URL, HTTP client factory and authentication provider in the constructor and carries out the
 * request.
 */
using Veltelio.UnityWebService.Client.Utils;

namespace Veltelio.UnityWebService.Client
{
	/// <summary>
	/// What a client (this host, a panel, an app) reports and asks for: clients/{client}/...
	/// </summary>
	public class ClientsClient : UnityApiClientBase, IClientsClient
	{
		public ClientsClient(string baseUrl, IHttpClientFactory httpClientFactory, IAuthenticationProvider authentication)
			: base(baseUrl, httpClientFactory, authentication)
		{
		}

		/// <summary>
		/// The identifier goes through Segment before it is placed in the path. rest is appended as
		/// given, so it may hold further slashes, for example "telemetry/events/batch", or segments
		/// already built by the caller.
		/// </summary>
		private static string Route(string clientIdentifier, string rest) => $"clients/{Segment(clientIdentifier)}/{rest}";

		/// <summary>
		/// The optional request is passed on unchanged as the POST body, null included.
		/// </summary>
		public Task CreateLogEntryAsync(string clientIdentifier, CreateLogEntryRequest request = null, CancellationToken cancellationToken = default)
			=> SendAsync(HttpMethod.Post, Route(clientIdentifier, "logentries"), request, cancellationToken);

		public Task CreateEventTelemetryAsync(string clientIdentifier, CreateEventTelemetryRequest request = null, CancellationToken cancellationToken = default)
			=> SendAsync(HttpMethod.Post, Route(clientIdentifier, "telemetry/events"), request, cancellationToken);

		/// <summary>
		/// Batch variants post the whole sequence as one body to the single-item route plus
		/// "/batch". Dependency telemetry has only the batch form here.
		/// </summary>
		public Task CreateEventTelemetryBatchAsync(string clientIdentifier, IEnumerable<CreateEventTelemetryRequest> eventRequests = null, CancellationToken cancellationToken = default)
			=> SendAsync(HttpMethod.Post, Route(clientIdentifier, "telemetry/events/batch"), eventRequests, cancellationToken);

		public Task CreateTraceTelemetryAsync(string clientIdentifier, CreateTraceTelemetryRequest request = null, CancellationToken cancellationToken = default)
			=> SendAsync(HttpMethod.Post, Route(clientIdentifier, "telemetry/traces"), request, cancellationToken);

		public Task CreateTraceTelemetryBatchAsync(string clientIdentifier, IEnumerable<CreateTraceTelemetryRequest> traceRequests = null, CancellationToken cancellationToken = default)
			=> SendAsync(HttpMethod.Post, Route(clientIdentifier, "telemetry/traces/batch"), traceRequests, cancellationToken);

		public Task CreatePageViewTelemetryAsync(string clientIdentifier, CreatePageViewTelemetryRequest request = null, CancellationToken cancellationToken = default)
			=> SendAsync(HttpMethod.Post, Route(clientIdentifier, "telemetry/pageviews"), request, cancellationToken);

		public Task CreatePageViewTelemetryBatchAsync(string clientIdentifier, IEnumerable<CreatePageViewTelemetryRequest> pageViewRequests = null, CancellationToken cancellationToken = default)
			=> SendAsync(HttpMethod.Post, Route(clientIdentifier, "telemetry/pageviews/batch"), pageViewRequests, cancellationToken);

		public Task CreateDependencyTelemetryBatchAsync(string clientIdentifier, IEnumerable<CreateDependencyTelemetryRequest> dependencyRequests = null, CancellationToken cancellationToken = default)
			=> SendAsync(HttpMethod.Post, Route(clientIdentifier, "telemetry/dependencies/batch"), dependencyRequests, cancellationToken);

		public Task ReportStatusAsync(string clientIdentifier, ReportStatusRequest request = null, CancellationToken cancellationToken = default)
			=> SendAsync(HttpMethod.Post, Route(clientIdentifier, "status"), request, cancellationToken);

		/// <summary>
		/// One of the two PUTs in this class, the other being UpdateClientDeviceAsync; the
		/// remaining writes are POST or DELETE.
		/// </summary>
		public Task UpdateSiteSelectionAsync(string clientIdentifier, UpdateSiteSelection request = null, CancellationToken cancellationToken = default)
			=> SendAsync(HttpMethod.Put, Route(clientIdentifier, "siteselection"), request, cancellationToken);

		public Task RegisterPushNotificationAsync(string clientIdentifier, IEnumerable<ClientPushRegistration> registrations = null, CancellationToken cancellationToken = default)
			=> SendAsync(HttpMethod.Post, Route(clientIdentifier, "pushregistrations"), registrations, cancellationToken);

		/// <summary>
		/// Reads send no body and return the response parsed as the given type through
		/// SendAsync&lt;T&gt;.
		/// </summary>
		public Task<GetClientConfigurationResponse> GetClientConfigurationAsync(string clientIdentifier, CancellationToken cancellationToken = default)
			=> SendAsync<GetClientConfigurationResponse>(HttpMethod.Get, Route(clientIdentifier, "configuration"), null, cancellationToken);

		/// <summary>
		/// Registering and unregistering SIP share the route clients/{id}/sip and differ only in
		/// verb: the POST returns a response and the DELETE returns none.
		/// </summary>
		public Task<RegisterClientForSipResponse> RegisterForSipAsync(string clientIdentifier, CancellationToken cancellationToken = default)
			=> SendAsync<RegisterClientForSipResponse>(HttpMethod.Post, Route(clientIdentifier, "sip"), null, cancellationToken);

		public Task UnregisterFromSipAsync(string clientIdentifier, CancellationToken cancellationToken = default)
			=> SendAsync(HttpMethod.Delete, Route(clientIdentifier, "sip"), null, cancellationToken);

		public Task<GetClientSoftwareUpdateResponse> GetSoftwareUpdateAsync(string clientIdentifier, CancellationToken cancellationToken = default)
			=> SendAsync<GetClientSoftwareUpdateResponse>(HttpMethod.Get, Route(clientIdentifier, "softwareupdate"), null, cancellationToken);

		/// <summary>
		/// RaiseEventAsync posts a full request body to events. The start and end calls below send
		/// no body and name the alarm type in the path instead.
		/// </summary>
		public Task RaiseEventAsync(string clientIdentifier, RaiseEventRequest request = null, CancellationToken cancellationToken = default)
			=> SendAsync(HttpMethod.Post, Route(clientIdentifier, "events"), request, cancellationToken);

		/// <summary>
		/// The alarm type also goes through Segment, giving events/{type}/start; EndEventAsync uses
		/// the same route ending in end.
		/// </summary>
		public Task StartEventAsync(string clientIdentifier, AlarmTypeCodes eventType, CancellationToken cancellationToken = default)
			=> SendAsync(HttpMethod.Post, Route(clientIdentifier, $"events/{Segment(eventType)}/start"), null, cancellationToken);

		public Task EndEventAsync(string clientIdentifier, AlarmTypeCodes eventType, CancellationToken cancellationToken = default)
			=> SendAsync(HttpMethod.Post, Route(clientIdentifier, $"events/{Segment(eventType)}/end"), null, cancellationToken);

		public Task AcknowledgeEventReceivedAsync(string clientIdentifier, AcknowledgeEventNotificationReceived request = null, CancellationToken cancellationToken = default)
			=> SendAsync(HttpMethod.Post, Route(clientIdentifier, "events/acknowledgements"), request, cancellationToken);

		/// <summary>
		/// The include value is handed to Query as a name/value pair, and Query's result is
		/// appended after the path.
		/// </summary>
		public Task<GetClientDeviceDetailsResponse> GetClientDeviceDetailsAsync(string clientIdentifier, string include, CancellationToken cancellationToken = default)
			=> SendAsync<GetClientDeviceDetailsResponse>(HttpMethod.Get, Route(clientIdentifier, "device") + Query(("include", include)), null, cancellationToken);

		/// <summary>
		/// Returns a FileResponse rather than parsed JSON. The caller owns it and must dispose it
		/// to release the stream and the response.
		/// </summary>
		public Task<FileResponse> UpdateClientDeviceAsync(string clientIdentifier, UpdateClientDeviceRequest request = null, CancellationToken cancellationToken = default)
			=> SendForFileAsync(HttpMethod.Put, Route(clientIdentifier, "device"), request, cancellationToken);
	}
}
