/*
 * Shapes for a zone's children and for a presence update, mapped with Newtonsoft.Json. A child
 * zone can carry indoor positioning, made of a floor number and a map of boxes, and the event
 * codes it offers. DisallowNull members reject an explicit null when read and keep their default
 * when absent. Members with NullValueHandling.Ignore may be missing or null, and they are left out
 * when written as null.
 */
namespace Veltelio.UnityWebService.Client
{
    using System = global::System;
    using System.Collections.Generic;

    public class GetZoneChildrenResponse
    {
        /// <summary>
        /// Children is null when the key is missing.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Children", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ICollection<ZoneChild> Children { get; set; }
    }

    public class ZoneChild
    {
        [Newtonsoft.Json.JsonProperty("ZoneId", Required = Newtonsoft.Json.Required.DisallowNull)]
        public System.Guid ZoneId { get; set; }

        /// <summary>
        /// ParentZoneId reads as null both when the key is absent and when it is null.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("ParentZoneId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? ParentZoneId { get; set; }

        [Newtonsoft.Json.JsonProperty("Name", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Name { get; set; }

        /// <summary>
        /// With no Type key the property keeps the enum's zero value.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Type", Required = Newtonsoft.Json.Required.DisallowNull)]
        public ZoneType Type { get; set; }

        /// <summary>
        /// IndoorPositioning is null unless the answer includes it, so check it before reading
        /// FloorNumber or CubeMap.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("IndoorPositioning", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ZoneChildIndoorPositioning IndoorPositioning { get; set; }

        [Newtonsoft.Json.JsonProperty("AvailableEvents", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public List<AvailableEvent> AvailableEvents { get; set; }
    }

    public class ZoneChildIndoorPositioning
    {
        /// <summary>
        /// A missing FloorNumber reads as 0, the same as an explicit 0.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("FloorNumber", Required = Newtonsoft.Json.Required.DisallowNull)]
        public int FloorNumber { get; set; }

        [Newtonsoft.Json.JsonProperty("CubeMap", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ICollection<ZoneCube> CubeMap { get; set; }
    }

    /// <summary>
    /// One box of a zone's floor plan: corner X, Y, Z and its size.
    /// </summary>
    public class ZoneCube
    {
        /// <summary>
        /// Each coordinate and size rejects an explicit null, and a missing one reads as 0.0.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("X", Required = Newtonsoft.Json.Required.DisallowNull)]
        public double X { get; set; }

        [Newtonsoft.Json.JsonProperty("Y", Required = Newtonsoft.Json.Required.DisallowNull)]
        public double Y { get; set; }

        [Newtonsoft.Json.JsonProperty("Z", Required = Newtonsoft.Json.Required.DisallowNull)]
        public double Z { get; set; }

        [Newtonsoft.Json.JsonProperty("Width", Required = Newtonsoft.Json.Required.DisallowNull)]
        public double Width { get; set; }

        [Newtonsoft.Json.JsonProperty("Height", Required = Newtonsoft.Json.Required.DisallowNull)]
        public double Height { get; set; }

        [Newtonsoft.Json.JsonProperty("Depth", Required = Newtonsoft.Json.Required.DisallowNull)]
        public double Depth { get; set; }
    }

    public class AvailableEvent
    {
        /// <summary>
        /// A missing EventCode gives the enum's zero value, and an explicit null throws.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("EventCode", Required = Newtonsoft.Json.Required.DisallowNull)]
        public AlarmTypeCodes EventCode { get; set; }
    }

    /// <summary>
    /// Who is present in a zone: the device (tracker) and whether it is there.
    /// </summary>
    public class UpdateZonePresenceRequest
    {
        /// <summary>
        /// A null DeviceId is left out when written: { IsPresent = true } serializes to
        /// {"IsPresent":true}. With an id set, the output holds DeviceId and then IsPresent, in
        /// declaration order.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("DeviceId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? DeviceId { get; set; }

        /// <summary>
        /// IsPresent is always written, false included, since a bool is never null.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("IsPresent", Required = Newtonsoft.Json.Required.DisallowNull)]
        public bool IsPresent { get; set; }
    }

    // Answers and requests of IZonesClient that nothing reads into yet.
    public class GetZoneDetailsResponse { }
    public class GetZoneResidentItem { }
    public class DeleteZonePresenceRequest { }
    public class UpdateZoneAssistanceRequest { }
}
