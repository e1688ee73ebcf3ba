/*
 * Maps user, resident and site calls onto routes relative to the client's base address, and every
 * call goes through the base class's SendAsync. SendAsync sends a body as JSON, or raw for byte[],
 * and throws ActiveApiException on a non-2xx status. String and enum path values pass through
 * Segment, which escapes them and writes enums as numbers. Guid ids are interpolated directly in
 * their hyphenated default form. Optional query values go through Query, which drops nulls, so a
 * null argument is removed from the URL rather than sent empty.
 */
using Veltelio.UnityWebService.Client.Utils;

namespace Veltelio.UnityWebService.Client
{
	/// <summary>
	/// Users and what they see: users/{user}/... ("self" is the signed-in user) and sites/{site}/...
	/// </summary>
	public class UsersClient : UnityApiClientBase, IUsersClient
	{
		public UsersClient(string baseUrl, IHttpClientFactory httpClientFactory, IAuthenticationProvider authentication)
			: base(baseUrl, httpClientFactory, authentication)
		{
		}

		/// <summary>
		/// Segment needs a non-null identifier, because null falls through to value.ToString() in
		/// Format and throws NullReferenceException. With include null the route is just
		/// users/{id}. With include "projects" it becomes users/{id}?include=projects.
		/// </summary>
		public Task<GetUserDetailsResponse> GetUserDetailsAsync(string userIdentifier, string include = null, CancellationToken cancellationToken = default)
			=> SendAsync<GetUserDetailsResponse>(HttpMethod.Get, $"users/{Segment(userIdentifier)}" + Query(("include", include)), null, cancellationToken);

		/// <summary>
		/// Query keeps the argument order and skips nulls. If installerProjectsOnly is true,
		/// permission has the value 1 and the rest are null, the query is
		/// ?installerProjectsOnly=true&amp;permission=1, with the bool in lowercase and the enum as
		/// its number.
		/// </summary>
		public Task<GetUserProjectsResponse> GetUserProjectsAsync(string userIdentifier, string include = null, bool? installerProjectsOnly = null, string siteIdentifier = null, ProjectPermission? permission = null, CancellationToken cancellationToken = default)
			=> SendAsync<GetUserProjectsResponse>(HttpMethod.Get, $"users/{Segment(userIdentifier)}/projects" + Query(("include", include), ("installerProjectsOnly", installerProjectsOnly), ("siteIdentifier", siteIdentifier), ("permission", permission)), null, cancellationToken);

		public Task<ICollection<UserResidentEntry>> GetResidentsAsync(string userIdentifier, string include = null, CancellationToken cancellationToken = default)
			=> SendAsync<ICollection<UserResidentEntry>>(HttpMethod.Get, $"users/{Segment(userIdentifier)}/residents" + Query(("include", include)), null, cancellationToken);

		/// <summary>
		/// Here include has no default, but a null still drops it from the query. residentUserId is
		/// written by Guid.ToString(): hex digits in hyphenated groups that need no escaping.
		/// </summary>
		public Task<ICollection<ResidentRelativeEntry>> GetResidentRelativesAsync(string userIdentifier, Guid residentUserId, string include, CancellationToken cancellationToken = default)
			=> SendAsync<ICollection<ResidentRelativeEntry>>(HttpMethod.Get, $"users/{Segment(userIdentifier)}/residents/{residentUserId}/relatives" + Query(("include", include)), null, cancellationToken);

		public Task<GetRelativeNotificationRuleResponse> GetResidentRelativeNotificationRuleAsync(string userIdentifier, Guid residentUserId, CancellationToken cancellationToken = default)
			=> SendAsync<GetRelativeNotificationRuleResponse>(HttpMethod.Get, $"users/{Segment(userIdentifier)}/residents/{residentUserId}/notificationrule", null, cancellationToken);

		/// <summary>
		/// A PUT with the rule serialized as JSON. A null rule sends the request with no content at
		/// all, not a JSON null.
		/// </summary>
		public Task SetResidentRelativeNotificationRuleAsync(string userIdentifier, Guid residentUserId, RelativeRule relativeRule = null, CancellationToken cancellationToken = default)
			=> SendAsync(HttpMethod.Put, $"users/{Segment(userIdentifier)}/residents/{residentUserId}/notificationrule", relativeRule, cancellationToken);

		public Task<ICollection<CallOption>> GetResidentCallOptionsAsync(string userIdentifier, Guid residentUserId, CancellationToken cancellationToken = default)
			=> SendAsync<ICollection<CallOption>>(HttpMethod.Get, $"users/{Segment(userIdentifier)}/residents/{residentUserId}/calloptions", null, cancellationToken);

		public Task<GetUserPositionResponse> GetResidentPositionsAsync(string userIdentifier, Guid residentUserId, CancellationToken cancellationToken = default)
			=> SendAsync<GetUserPositionResponse>(HttpMethod.Get, $"users/{Segment(userIdentifier)}/residents/{residentUserId}/positions", null, cancellationToken);

		/// <summary>
		/// The route is fixed to "self", so no identifier passes through Segment.
		/// </summary>
		public Task<GetUserMySiteInfoResponse> GetMySiteInfoAsync(string include = null, CancellationToken cancellationToken = default)
			=> SendAsync<GetUserMySiteInfoResponse>(HttpMethod.Get, "users/self/mysite" + Query(("include", include)), null, cancellationToken);

		public Task<GetUserSiteInfoResponse> GetUserSiteInfoAsync(string userIdentifier, string siteIdentifier, string include = null, CancellationToken cancellationToken = default)
			=> SendAsync<GetUserSiteInfoResponse>(HttpMethod.Get, $"users/{Segment(userIdentifier)}/sites/{Segment(siteIdentifier)}" + Query(("include", include)), null, cancellationToken);

		public Task<GetUserSiteActionOptionsResponse> GetUserSiteActionsAsync(string userIdentifier, string siteIdentifier, string include = null, CancellationToken cancellationToken = default)
			=> SendAsync<GetUserSiteActionOptionsResponse>(HttpMethod.Get, $"users/{Segment(userIdentifier)}/sites/{Segment(siteIdentifier)}/actions" + Query(("include", include)), null, cancellationToken);

		public Task<GetUserIndoorPositionResponse> GetUserIndoorPositionAsync(string userIdentifier, string siteIdentifier, CancellationToken cancellationToken = default)
			=> SendAsync<GetUserIndoorPositionResponse>(HttpMethod.Get, $"users/{Segment(userIdentifier)}/sites/{Segment(siteIdentifier)}/indoorposition", null, cancellationToken);

		public Task<GetUserAvailabilityResponse> GetUserAvailabilityAsync(string userIdentifier, CancellationToken cancellationToken = default)
			=> SendAsync<GetUserAvailabilityResponse>(HttpMethod.Get, $"users/{Segment(userIdentifier)}/availability", null, cancellationToken);

		/// <summary>
		/// As with the notification rule, a null availability sends the PUT without a body.
		/// </summary>
		public Task SetUserAvailabilityAsync(string userIdentifier, AvailabilitySettings availability = null, CancellationToken cancellationToken = default)
			=> SendAsync(HttpMethod.Put, $"users/{Segment(userIdentifier)}/availability", availability, cancellationToken);

		/// <summary>
		/// The consent type travels as its number: a member whose value is 2 gives
		/// users/{id}/consents/2. Renumbering the enum changes the URL.
		/// </summary>
		public Task<UserPrivacyPolicyResponse> GetUserConsentAsync(string userIdentifier, UserConsentType consentType, CancellationToken cancellationToken = default)
			=> SendAsync<UserPrivacyPolicyResponse>(HttpMethod.Get, $"users/{Segment(userIdentifier)}/consents/{Segment(consentType)}", null, cancellationToken);

		public Task UpdateUserConsentAsync(string userIdentifier, UserConsentType consentType, UpdateUserConsentRequest request = null, CancellationToken cancellationToken = default)
			=> SendAsync(HttpMethod.Put, $"users/{Segment(userIdentifier)}/consents/{Segment(consentType)}", request, cancellationToken);

		/// <summary>
		/// The string body is serialized as JSON, so the value abc goes out as the quoted literal
		/// "abc" with content type application/json. A null email sends no body.
		/// </summary>
		public Task UpdateEmailAsync(string userIdentifier, string email, CancellationToken cancellationToken = default)
			=> SendAsync(HttpMethod.Put, $"users/{Segment(userIdentifier)}/email", email, cancellationToken);

		/// <summary>
		/// Same JSON string body as UpdateEmailAsync: the number is sent as a quoted literal.
		/// </summary>
		public Task UpdatePhoneNumberAsync(string userIdentifier, string phoneNumber, CancellationToken cancellationToken = default)
			=> SendAsync(HttpMethod.Put, $"users/{Segment(userIdentifier)}/phonenumber", phoneNumber, cancellationToken);

		public Task UpdateNameAsync(string userIdentifier, string name, CancellationToken cancellationToken = default)
			=> SendAsync(HttpMethod.Put, $"users/{Segment(userIdentifier)}/name", name, cancellationToken);

		/// <summary>
		/// A byte[] body is sent raw as application/octet-stream rather than as JSON. With
		/// imageData null the PUT carries no content.
		/// </summary>
		public Task UpdateProfileImageAsync(string userIdentifier, byte[] imageData = null, CancellationToken cancellationToken = default)
			=> SendAsync(HttpMethod.Put, $"users/{Segment(userIdentifier)}/profileimage", imageData, cancellationToken);

		/// <summary>
		/// Empty int? values box to null and are skipped, and searchTerm is escaped: "a b&amp;c"
		/// becomes searchTerm=a%20b%26c. For example, pageNumber 2 and pageSize 50 with the rest
		/// null give ?pageNumber=2&amp;pageSize=50.
		/// </summary>
		public Task<GetSiteResidentsResponse> GetSiteResidentsAsync(string siteIdentifier, string include = null, string filterResidenceZoneIdentifier = null, int? pageNumber = null, int? pageSize = null, string searchTerm = null, CancellationToken cancellationToken = default)
			=> SendAsync<GetSiteResidentsResponse>(HttpMethod.Get, $"sites/{Segment(siteIdentifier)}/residents" + Query(("include", include), ("filterResidenceZoneIdentifier", filterResidenceZoneIdentifier), ("pageNumber", pageNumber), ("pageSize", pageSize), ("searchTerm", searchTerm)), null, cancellationToken);

		/// <summary>
		/// A list repeats its name for each item: client types with values 1 and 3 give
		/// filterLoggedIntoClientTypes=1&amp;filterLoggedIntoClientTypes=3. An empty, non-null list
		/// adds nothing, so it produces the same URL as null.
		/// </summary>
		public Task<GetSiteEmployeesResponse> GetSiteEmployeesAsync(string siteIdentifier, string include = null, int? pageNumber = null, int? pageSize = null, string searchTerm = null, IEnumerable<ClientType> filterLoggedIntoClientTypes = null, CancellationToken cancellationToken = default)
			=> SendAsync<GetSiteEmployeesResponse>(HttpMethod.Get, $"sites/{Segment(siteIdentifier)}/employees" + Query(("include", include), ("pageNumber", pageNumber), ("pageSize", pageSize), ("searchTerm", searchTerm), ("filterLoggedIntoClientTypes", filterLoggedIntoClientTypes)), null, cancellationToken);
	}
}
