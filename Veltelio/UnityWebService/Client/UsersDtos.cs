/*
 * Reads the user projects answer with Newtonsoft.Json: a list of projects, each with an id, a
 * name, a last-modified time and its controllers.
 */
namespace Veltelio.UnityWebService.Client
{
    using System = global::System;
    using System.Collections.Generic;

    public class GetUserProjectsResponse
    {
        /// <summary>
        /// Projects is null, not empty, when the answer lacks the key or sends null.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Projects", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public List<UserProjectsProject> Projects { get; set; }
    }

    public class UserProjectsProject
    {
        /// <summary>
        /// A missing ProjectId leaves the Guid at its default. An explicit null throws during
        /// deserialization.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("ProjectId", Required = Newtonsoft.Json.Required.DisallowNull)]
        public System.Guid ProjectId { get; set; }

        [Newtonsoft.Json.JsonProperty("Name", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Name { get; set; }

        /// <summary>
        /// Nothing here enforces UTC. The DateTime's Kind comes from the JSON text as the
        /// serializer reads it, and an explicit null throws.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("LastModifiedTimeUtc", Required = Newtonsoft.Json.Required.DisallowNull)]
        public System.DateTime LastModifiedTimeUtc { get; set; }

        /// <summary>
        /// Controllers is null when the key is missing or null.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Controllers", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ICollection<ProjectController> Controllers { get; set; }
    }

    // Answers and requests of IUsersClient that nothing reads into yet.
    public class GetUserDetailsResponse { }
    public class UserResidentEntry { }
    public class ResidentRelativeEntry { }
    public class GetRelativeNotificationRuleResponse { }
    public class RelativeRule { }
    public class CallOption { }
    public class GetUserPositionResponse { }
    public class GetUserMySiteInfoResponse { }
    public class GetUserSiteInfoResponse { }
    public class GetUserSiteActionOptionsResponse { }
    public class GetUserIndoorPositionResponse { }
    public class GetUserAvailabilityResponse { }
    public class AvailabilitySettings { }
    public class UserPrivacyPolicyResponse { }
    public class UpdateUserConsentRequest { }
    public class GetSiteResidentsResponse { }
    public class GetSiteEmployeesResponse { }
}
