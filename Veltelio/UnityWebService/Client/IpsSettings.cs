namespace Veltelio.UnityWebService.Client
{
    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class IpsSettings 
    {
        [Newtonsoft.Json.JsonProperty("TrackPositionFor", Required = Newtonsoft.Json.Required.DisallowNull)]
        public TrackingForMode TrackPositionFor { get; set; }

        [Newtonsoft.Json.JsonProperty("BelretorHostname", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string BelretorHostname { get; set; }

        [Newtonsoft.Json.JsonProperty("BelretorKey", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string BelretorKey { get; set; }

        [Newtonsoft.Json.JsonProperty("MultilaterationMinSignal", Required = Newtonsoft.Json.Required.DisallowNull)]
        public double MultilaterationMinSignal { get; set; }

        [Newtonsoft.Json.JsonProperty("WanderingSensitivityThresholdOffset", Required = Newtonsoft.Json.Required.DisallowNull)]
        public int WanderingSensitivityThresholdOffset { get; set; }

        [Newtonsoft.Json.JsonProperty("PresenceSensitivityThresholdOffset", Required = Newtonsoft.Json.Required.DisallowNull)]
        public int PresenceSensitivityThresholdOffset { get; set; }

        [Newtonsoft.Json.JsonProperty("ProbabilityDistribution", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<double> ProbabilityDistribution { get; set; }

        [Newtonsoft.Json.JsonProperty("ProbabilityDistributionDistanceIndex", Required = Newtonsoft.Json.Required.DisallowNull)]
        public int ProbabilityDistributionDistanceIndex { get; set; }

        [Newtonsoft.Json.JsonProperty("Precision", Required = Newtonsoft.Json.Required.DisallowNull)]
        public double Precision { get; set; }

        [Newtonsoft.Json.JsonProperty("Interval", Required = Newtonsoft.Json.Required.DisallowNull)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public System.TimeSpan Interval { get; set; }

        [Newtonsoft.Json.JsonProperty("TimeFrame", Required = Newtonsoft.Json.Required.DisallowNull)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public System.TimeSpan TimeFrame { get; set; }

        [Newtonsoft.Json.JsonProperty("LinearFilterFactor", Required = Newtonsoft.Json.Required.DisallowNull)]
        public double LinearFilterFactor { get; set; }

        [Newtonsoft.Json.JsonProperty("WallBuffer", Required = Newtonsoft.Json.Required.DisallowNull)]
        public double WallBuffer { get; set; }

        [Newtonsoft.Json.JsonProperty("StayWithStrongestSignal", Required = Newtonsoft.Json.Required.DisallowNull)]
        public bool StayWithStrongestSignal { get; set; }

        [Newtonsoft.Json.JsonProperty("ParallelWorkers", Required = Newtonsoft.Json.Required.DisallowNull)]
        public int ParallelWorkers { get; set; }

        [Newtonsoft.Json.JsonProperty("ParallelWorker", Required = Newtonsoft.Json.Required.DisallowNull)]
        public int ParallelWorker { get; set; }

        [Newtonsoft.Json.JsonProperty("TelnetPassword", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TelnetPassword { get; set; }

        [Newtonsoft.Json.JsonProperty("MalfunctionTrackerMac", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string MalfunctionTrackerMac { get; set; }

        [Newtonsoft.Json.JsonProperty("FloorStickyness", Required = Newtonsoft.Json.Required.DisallowNull)]
        public int FloorStickyness { get; set; }

        [Newtonsoft.Json.JsonProperty("FloorSignalWeight", Required = Newtonsoft.Json.Required.DisallowNull)]
        public double FloorSignalWeight { get; set; }

        [Newtonsoft.Json.JsonProperty("DoorcontrolThresholdModification1039", Required = Newtonsoft.Json.Required.DisallowNull)]
        public int DoorcontrolThresholdModification1039 { get; set; }

        [Newtonsoft.Json.JsonProperty("DebugBelretor", Required = Newtonsoft.Json.Required.DisallowNull)]
        public bool DebugBelretor { get; set; }

        [Newtonsoft.Json.JsonProperty("WhereAmI", Required = Newtonsoft.Json.Required.DisallowNull)]
        public InOut WhereAmI { get; set; }

        [Newtonsoft.Json.JsonProperty("PresenceThreshold", Required = Newtonsoft.Json.Required.DisallowNull)]
        public int PresenceThreshold { get; set; }

        [Newtonsoft.Json.JsonProperty("PresenceTime", Required = Newtonsoft.Json.Required.DisallowNull)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public System.TimeSpan PresenceTime { get; set; }

        [Newtonsoft.Json.JsonProperty("AutomaticPresence", Required = Newtonsoft.Json.Required.DisallowNull)]
        public AutomaticPresenceFlag AutomaticPresence { get; set; }

        [System.Obsolete("Not in use since 7.0.0, kept for backward compability with ips < 7.0.0")]
        [Newtonsoft.Json.JsonProperty("UseTriggerZoneOutputToLocalPatientSignalLogic", Required = Newtonsoft.Json.Required.DisallowNull)]
        public bool UseTriggerZoneOutputToLocalPatientSignalLogic { get; set; }

        [Newtonsoft.Json.JsonProperty("StickyRooms", Required = Newtonsoft.Json.Required.DisallowNull)]
        public StickyMode StickyRooms { get; set; }

        [Newtonsoft.Json.JsonProperty("LogLevel", Required = Newtonsoft.Json.Required.DisallowNull)]
        public IpsLogLevel LogLevel { get; set; }

        [Newtonsoft.Json.JsonProperty("SkipCertificateValidation", Required = Newtonsoft.Json.Required.DisallowNull)]
        public bool SkipCertificateValidation { get; set; }
    }
}
