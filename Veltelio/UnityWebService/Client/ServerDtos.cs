/*
 * Response shapes for the server routes, plus a request that reports firmware versions per device,
 * mapped with Newtonsoft.Json. DisallowNull members reject an explicit null when read and keep
 * their default when the key is absent. Members with NullValueHandling.Ignore are left out when
 * written as null.
 */
namespace Veltelio.UnityWebService.Client
{
    using System = global::System;
    using System.Collections.Generic;

    public class GetServerTimeResponse
    {
        [Newtonsoft.Json.JsonProperty("ServerTime", Required = Newtonsoft.Json.Required.DisallowNull)]
        public System.DateTime ServerTime { get; set; }
    }

    public class GetServerVersionResponse
    {
        [Newtonsoft.Json.JsonProperty("Version", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Version { get; set; }
    }

    public class GetTrafficServerResponse
    {
        [Newtonsoft.Json.JsonProperty("Hostname", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Hostname { get; set; }

        /// <summary>
        /// An answer without Port leaves it at 0, the same as an explicit 0.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Port", Required = Newtonsoft.Json.Required.DisallowNull)]
        public int Port { get; set; }
    }

    public class GetServerConfigResponse
    {
        /// <summary>
        /// Settings is null, not an empty dictionary, when the key is absent. The indexer throws
        /// KeyNotFoundException for a missing key, while GetValueOrNull from ClrExtensions returns
        /// null.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Settings", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public IDictionary<string, string> Settings { get; set; }
    }

    public class DeviceInformation
    {
        [Newtonsoft.Json.JsonProperty("DeviceId", Required = Newtonsoft.Json.Required.DisallowNull)]
        public System.Guid DeviceId { get; set; }

        [Newtonsoft.Json.JsonProperty("FirmwareVersion", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string FirmwareVersion { get; set; }
    }

    public class UpdateDevicesInformationRequest
    {
        /// <summary>
        /// With DeviceInformation null the request serializes to {}. An item with no
        /// FirmwareVersion is written with its DeviceId only.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("DeviceInformation", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ICollection<DeviceInformation> DeviceInformation { get; set; }
    }
}
