/*
 * JSON shapes for project answers, read and written by Newtonsoft.Json under the keys given in
 * each JsonProperty. A DisallowNull property may be missing, and then it keeps its default. An
 * explicit JSON null for it throws during deserialization. The other properties accept a missing
 * key or a null, and a null among them is left out when the object is written.
 */
namespace Veltelio.UnityWebService.Client
{
    using System = global::System;
    using System.Collections.Generic;

    public class GetProjectEventParametersResponse
    {
        /// <summary>
        /// Parameters stays null, not empty, when the answer has no Parameters key or sends null
        /// for it. Callers check for null before they enumerate it.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Parameters", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ICollection<ProjectAlarmParameter> Parameters { get; set; }
    }

    /// <summary>
    /// An event that is on: its type and state, and the zone and device it is on.
    /// </summary>
    public class AlarmEntryDto
    {
        /// <summary>
        /// With no EventType key the property keeps the enum's zero value, which looks the same as
        /// an answer that sends 0.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("EventType", Required = Newtonsoft.Json.Required.DisallowNull)]
        public AlarmTypeCodes EventType { get; set; }

        [Newtonsoft.Json.JsonProperty("EventState", Required = Newtonsoft.Json.Required.DisallowNull)]
        public AlarmStateCodes EventState { get; set; }

        /// <summary>
        /// ZoneId and DeviceId read as null both when the key is missing and when it is null.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("ZoneId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? ZoneId { get; set; }

        [Newtonsoft.Json.JsonProperty("DeviceId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? DeviceId { get; set; }
    }

    public class IndoorTrackingConfig
    {
        [Newtonsoft.Json.JsonProperty("IsEnabled", Required = Newtonsoft.Json.Required.DisallowNull)]
        public bool IsEnabled { get; set; }

        /// <summary>
        /// An answer without these keys leaves IsEnabled false and SignalThreshold 0. An explicit
        /// null for either throws.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("SignalThreshold", Required = Newtonsoft.Json.Required.DisallowNull)]
        public int SignalThreshold { get; set; }
    }

    // Answers, requests and parts of DeviceEntry that nothing reads into yet.
    public class ProjectModelDto { }
    public class UpdateProjectResultDto { }
    public class GetProjectFunctionsResponse { }
    public class GetProjectTemplatesResponse { }
    public class ProjectZonePresenceItemDto { }
    public class IndoorPosition { }
    public class DeviceEntryInstallation { }
    public class DeviceCamera { }
    public class DeviceEntryAutomaticPresence { }
}
