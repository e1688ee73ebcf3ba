namespace Veltelio.UnityWebService.Client
{
    using System = global::System;
    using DeviceType = Veltelio.UnityWebService.VeltelioTouchClient.DeviceType;
    using System.Collections.Generic;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class GetProjectDetailsResponse 
    {
        [Newtonsoft.Json.JsonProperty("ProjectId", Required = Newtonsoft.Json.Required.DisallowNull)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public System.Guid ProjectId { get; set; } = default!;
    
        [Newtonsoft.Json.JsonProperty("Name", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? Name { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Controllers", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ICollection<ProjectController>? Controllers { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Devices", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ICollection<ProjectDevice>? Devices { get; set; }
    
        [Newtonsoft.Json.JsonProperty("LastModifiedTimeUtc", Required = Newtonsoft.Json.Required.DisallowNull)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public System.DateTime LastModifiedTimeUtc { get; set; } = default!;
    
        [Newtonsoft.Json.JsonProperty("ZoneId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? ZoneId { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class ProjectController 
    {
        [Newtonsoft.Json.JsonProperty("ControllerId", Required = Newtonsoft.Json.Required.DisallowNull)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public System.Guid ControllerId { get; set; } = default!;
    
        [Newtonsoft.Json.JsonProperty("MacAddress", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? MacAddress { get; set; }
    
        [Newtonsoft.Json.JsonProperty("SerialNumber", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? SerialNumber { get; set; }
    
        [Newtonsoft.Json.JsonProperty("LocalIp", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? LocalIp { get; set; }
    
        [Newtonsoft.Json.JsonProperty("PublicIp", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? PublicIp { get; set; }
    
        [Newtonsoft.Json.JsonProperty("IsMaster", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? IsMaster { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Model", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ControllerModel? Model { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class ProjectDevice 
    {
        [Newtonsoft.Json.JsonProperty("DeviceId", Required = Newtonsoft.Json.Required.DisallowNull)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public System.Guid DeviceId { get; set; } = default!;
    
        [Newtonsoft.Json.JsonProperty("Name", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? Name { get; set; }
    
        [Newtonsoft.Json.JsonProperty("ZoneId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? ZoneId { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class GetDevicesResponse 
    {
        [Newtonsoft.Json.JsonProperty("Devices", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ICollection<DeviceEntry>? Devices { get; set; }
    
        [Newtonsoft.Json.JsonProperty("TotalCnt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? TotalCnt { get; set; }
    
        [Newtonsoft.Json.JsonProperty("FilteredCnt", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? FilteredCnt { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class DeviceEntry 
    {
        [Newtonsoft.Json.JsonProperty("DeviceId", Required = Newtonsoft.Json.Required.DisallowNull)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public System.Guid DeviceId { get; set; } = default!;
    
        [Newtonsoft.Json.JsonProperty("Name", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? Name { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Type", Required = Newtonsoft.Json.Required.DisallowNull)]
        public DeviceType Type { get; set; } = default!;
    
        [Newtonsoft.Json.JsonProperty("Tech", Required = Newtonsoft.Json.Required.DisallowNull)]
        public DeviceTech Tech { get; set; } = default!;
    
        [Newtonsoft.Json.JsonProperty("Serial", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? Serial { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Mac", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? Mac { get; set; }
    
        [Newtonsoft.Json.JsonProperty("ZoneId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? ZoneId { get; set; }
    
        [Newtonsoft.Json.JsonProperty("BatteryPercent", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? BatteryPercent { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Rssi", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? Rssi { get; set; }
    
        [Newtonsoft.Json.JsonProperty("LastIndoorPosition", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public IndoorPosition? LastIndoorPosition { get; set; }
    
        [Newtonsoft.Json.JsonProperty("XyzPosition", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public DeviceEntryXyzPosition? XyzPosition { get; set; }
    
        [Newtonsoft.Json.JsonProperty("DoorControl", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public DoorControlConfig? DoorControl { get; set; }
    
        [Newtonsoft.Json.JsonProperty("IndoorTracking", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public IndoorTrackingConfig? IndoorTracking { get; set; }
    
        [Newtonsoft.Json.JsonProperty("WanderingDetection", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public WanderingDetection? WanderingDetection { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Installation", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public DeviceEntryInstallation? Installation { get; set; }
    
        [Newtonsoft.Json.JsonProperty("EventDefinitions", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ICollection<AvailableEvent>? EventDefinitions { get; set; }
    
        [Newtonsoft.Json.JsonProperty("VideoStreams", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ICollection<DeviceCamera>? VideoStreams { get; set; }
    
        [Newtonsoft.Json.JsonProperty("ImageStreams", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ICollection<DeviceCamera>? ImageStreams { get; set; }
    
        [Newtonsoft.Json.JsonProperty("AutomaticPresence", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public DeviceEntryAutomaticPresence? AutomaticPresence { get; set; }
    
        [Newtonsoft.Json.JsonProperty("EventTriggers", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ICollection<DeviceEntryEventTrigger>? EventTriggers { get; set; }
    
        [Newtonsoft.Json.JsonProperty("EquippedByUsers", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ICollection<DeviceEquippedByUser>? EquippedByUsers { get; set; }
    
        [Newtonsoft.Json.JsonProperty("LastContactTimeUtc", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTime? LastContactTimeUtc { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Address", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? Address { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class DeviceEntryXyzPosition 
    {
        [Newtonsoft.Json.JsonProperty("X", Required = Newtonsoft.Json.Required.DisallowNull)]
        public double X { get; set; } = default!;
    
        [Newtonsoft.Json.JsonProperty("Y", Required = Newtonsoft.Json.Required.DisallowNull)]
        public double Y { get; set; } = default!;
    
        [Newtonsoft.Json.JsonProperty("Z", Required = Newtonsoft.Json.Required.DisallowNull)]
        public double Z { get; set; } = default!;
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class DoorControlConfig 
    {
        [Newtonsoft.Json.JsonProperty("IsEnabled", Required = Newtonsoft.Json.Required.DisallowNull)]
        public bool IsEnabled { get; set; } = default!;
    
        [Newtonsoft.Json.JsonProperty("DefaultDoorLockMode", Required = Newtonsoft.Json.Required.DisallowNull)]
        public DoorLockMode DefaultDoorLockMode { get; set; } = default!;
    
        [Newtonsoft.Json.JsonProperty("SignalThreshold", Required = Newtonsoft.Json.Required.DisallowNull)]
        public int SignalThreshold { get; set; } = default!;
    
        [Newtonsoft.Json.JsonProperty("AntennaMode", Required = Newtonsoft.Json.Required.DisallowNull)]
        public AntennaMode AntennaMode { get; set; } = default!;
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class WanderingDetection 
    {
        [Newtonsoft.Json.JsonProperty("IsEnabled", Required = Newtonsoft.Json.Required.DisallowNull)]
        public bool IsEnabled { get; set; } = default!;
    
        [Newtonsoft.Json.JsonProperty("SignalThreshold", Required = Newtonsoft.Json.Required.DisallowNull)]
        public int SignalThreshold { get; set; } = default!;
    
        [Newtonsoft.Json.JsonProperty("WanderingDetectionOverridesPositioning", Required = Newtonsoft.Json.Required.DisallowNull)]
        public bool WanderingDetectionOverridesPositioning { get; set; } = default!;
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class DeviceEntryEventTrigger 
    {
        [Newtonsoft.Json.JsonProperty("EventType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public AlarmTypeCodes? EventType { get; set; }
    
        [Newtonsoft.Json.JsonProperty("EventState", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public AlarmStateCodes? EventState { get; set; }
    
        [Newtonsoft.Json.JsonProperty("TriggerAction", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public EventTriggerAction? TriggerAction { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class DeviceEquippedByUser 
    {
        [Newtonsoft.Json.JsonProperty("UserId", Required = Newtonsoft.Json.Required.DisallowNull)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public System.Guid UserId { get; set; } = default!;
    
        [Newtonsoft.Json.JsonProperty("UserResidenceZoneId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? UserResidenceZoneId { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class ProjectFunction 
    {
        [Newtonsoft.Json.JsonProperty("Address", Required = Newtonsoft.Json.Required.DisallowNull)]
        public int Address { get; set; } = default!;
    
        [Newtonsoft.Json.JsonProperty("SubType", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? SubType { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Name", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? Name { get; set; }
    
        [Newtonsoft.Json.JsonProperty("DisplayName", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? DisplayName { get; set; }
    
        [Newtonsoft.Json.JsonProperty("ZoneId", Required = Newtonsoft.Json.Required.DisallowNull)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public System.Guid ZoneId { get; set; } = default!;
    
        [Newtonsoft.Json.JsonProperty("Type", Required = Newtonsoft.Json.Required.DisallowNull)]
        public int Type { get; set; } = default!;
    
        [Newtonsoft.Json.JsonProperty("SubGroupId", Required = Newtonsoft.Json.Required.DisallowNull)]
        public int SubGroupId { get; set; } = default!;
    
        [Newtonsoft.Json.JsonProperty("Properties", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? Properties { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Image", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? Image { get; set; }
    
        [Newtonsoft.Json.JsonProperty("DisplayOrder", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? DisplayOrder { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class GetActiveEventsResponse 
    {
        [Newtonsoft.Json.JsonProperty("Alarms", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ICollection<AlarmEntryDto>? Alarms { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Alerts", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ICollection<AlarmEntryDto>? Alerts { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class ProjectAlarmParameter 
    {
        [Newtonsoft.Json.JsonProperty("ZoneId", Required = Newtonsoft.Json.Required.DisallowNull)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public System.Guid ZoneId { get; set; } = default!;
    
        [Newtonsoft.Json.JsonProperty("DeviceId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? DeviceId { get; set; }
    
        [Newtonsoft.Json.JsonProperty("ControllerId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Guid? ControllerId { get; set; }
    
        [Newtonsoft.Json.JsonProperty("IsEnabled", Required = Newtonsoft.Json.Required.DisallowNull)]
        public bool IsEnabled { get; set; } = default!;
    
        [Newtonsoft.Json.JsonProperty("AlarmType", Required = Newtonsoft.Json.Required.DisallowNull)]
        public AlarmTypeCodes AlarmType { get; set; } = default!;
    
        [Newtonsoft.Json.JsonProperty("ActivationDelay", Required = Newtonsoft.Json.Required.DisallowNull)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public System.TimeSpan ActivationDelay { get; set; } = default!;
    
        [Newtonsoft.Json.JsonProperty("ActiveTimers", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ICollection<ActiveTimer>? ActiveTimers { get; set; }
    
        [Newtonsoft.Json.JsonProperty("HasSettings", Required = Newtonsoft.Json.Required.DisallowNull)]
        public bool HasSettings { get; set; } = default!;
    
        [Newtonsoft.Json.JsonProperty("EventName", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? EventName { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class ActiveTimer 
    {
        [Newtonsoft.Json.JsonProperty("Days", Required = Newtonsoft.Json.Required.DisallowNull)]
        public TimerDays Days { get; set; } = default!;
    
        [Newtonsoft.Json.JsonProperty("StartTime", Required = Newtonsoft.Json.Required.DisallowNull)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public System.TimeSpan StartTime { get; set; } = default!;
    
        [Newtonsoft.Json.JsonProperty("EndTime", Required = Newtonsoft.Json.Required.DisallowNull)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public System.TimeSpan EndTime { get; set; } = default!;
    
        [Newtonsoft.Json.JsonProperty("Zones", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ICollection<System.Guid>? Zones { get; set; }
    
        [Newtonsoft.Json.JsonProperty("DeviceSets", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ICollection<IList<System.Guid>>? DeviceSets { get; set; }
    
        [Newtonsoft.Json.JsonProperty("Mode", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public DayPeriod? Mode { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class BindControllerToProjectRequest 
    {
        [Newtonsoft.Json.JsonProperty("ReplaceControllerIdentifier", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string? ReplaceControllerIdentifier { get; set; }
    
        [Newtonsoft.Json.JsonProperty("IsMaster", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? IsMaster { get; set; }
    }

}
