#pragma warning disable 108 // Disable "CS0108 '{derivedDto}.ToJson()' hides inherited member '{dtoBase}.ToJson()'. Use the new keyword if hiding was intended."
#pragma warning disable 1591 // Disable missing XML comment warnings

namespace Veltelio.UnityWebService.Client
{
    using System = global::System;

    /// <summary>
    /// An SNTF Event code.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public enum AlarmTypeCodes
    {
        Unknown = 0,

        GeneralAlarm = 1,

        PatientSignalAlarm = 2,

        FixedSocialCareAlarm = 4,

        Obsolete5 = 5,

        MobileAssaultAlarm = 6,

        FixedAssaultAlarm = 7,

        /// <summary>
        /// Fire alarm
        /// </summary>
        HighTemperatureAlarm = 8,

        /// <summary>
        /// Freeze alarm
        /// </summary>
        LowTemperatureAlarm = 9,

        WanderingAlarm = 10,

        MobileSocialCareAlarm = 11,

        OutOfBedAlarm = 12,

        GpsTrackingAlarm = 13,

        MobileAssistanceAlarm = 14,

        OutOfRoomAlarm = 15,

        /// <summary>
        /// Smoke detection
        /// </summary>
        FireAlarm = 47,

        NotClosedAlarm = 899,

        NotOutOfBedAlarm = 900,

        InactivityAlarm = 901,

        Obsolete902 = 902,

        SoundLevelAlarm = 903,

        EpilepsyAlarm = 904,

        LowFoodIntakeAlarm = 905,

        PronePositionAlarm = 906,

        IncontinenceAlarm = 907,

        NotBackInBedAlarm = 908,

        StoveGuardAlarm = 909,

        WaterLeakageAlarm = 910,

        UprightInBedAlarm = 911,

        ActivityAlarm = 912,

        PersonEntersRoomAlarm = 913,

        OutOfChairAlarm = 914,

        TooLongGoneAlarm = 915,

        AbsenceAlarm = 916,

        LackOfMovementInBedAlarm = 917,

        MedicinesNotTakenAlarm = 918,

        MedicineSoonEmptyAlarm = 919,

        MedicineEmptyAlarm = 920,

        RespirationRateAlarm = 921,

        OxygenSaturationAlarm = 922,

        MedicineNotTakenAlarm = 923,

        OfflineAlert = 950,

        BatteryLowAlert = 951,

        BatteryFailureAlert = 952,

        JammedAlert = 953,

        PowerFailureAlert = 954,

        TamperAlert = 955,

        LowSignalAlert = 956,

        CriticallyLowBatteryAlert = 957,

        MalfunctionAlert = 966,

        MalfunctionContentContainerAlert = 967,

        MalfunctionExcessContainerAlert = 968,

        LoggedOutAlert = 980,

        HighEnergyAlert = 981,

        LowEnergyAlert = 982,

        LoadErrorAlert = 984,

        MaintenanceNeededAlert = 1001,

        PowerOverloadAlert = 1002,

        ConfigurationAlert = 1003,

        OutdatedSoftwareAlert = 1004,

        PowerOffAlert = 1005,

        LightsOnMiracle = 10003,

        LightsOffMiracle = 10004,

        LockedMiracle = 10007,

        UnlockedMiracle = 10008,

        DoorCallMiracle = 10009,

        OpenMiracle = 10010,

        ClosedMiracle = 10011,

        VideoSupervisionMiracle = 10012,

        DigitalSupervisionMiracle = 10013,

        MedicineTakenMiracle = 10014,

        Obsolete10015 = 10015,

        TwoWaySpeechMiracle = 10016,

        RegularCallMiracle = 10017,

        SocialCareAlarmCallMiracle = 10018,

        // The names the host uses for the codes above.
        PatientSignal = PatientSignalAlarm,

        SensorBatteryLow = BatteryLowAlert,

        SabotageTriggered = TamperAlert,

        IpsProjectRerunFailure = MalfunctionAlert
    }

    /// <summary>
    /// Client types.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public enum ClientType
    {
        /// <summary>
        /// Device type unknown.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Device is a public user interface panel.
        /// </summary>
        Obsolete1 = 1,

        /// <summary>
        /// Device is a private user interface panel.
        /// </summary>
        HealthCare = 2,

        /// <summary>
        /// Device is a living wall display.
        /// </summary>
        Obsolete3 = 3,

        /// <summary>
        /// Device is a generation 1 alarm board.
        /// </summary>
        AlarmBoardG1 = 4,

        /// <summary>
        /// Device is a URC remote control.
        /// </summary>
        Obsolete5 = 5,

        /// <summary>
        /// Device is an undefined panel.
        /// </summary>
        Obsolete6 = 6,

        /// <summary>
        /// Device is an undefined panel.
        /// </summary>
        Obsolete7 = 7,

        /// <summary>
        /// Device is a Schneider master control unit.
        /// </summary>
        Obsolete8 = 8,

        /// <summary>
        /// Device is a GIRA control unit.
        /// </summary>
        Obsolete9 = 9,

        /// <summary>
        /// Device is a GIRA control unit.
        /// </summary>
        Obsolete10 = 10,

        /// <summary>
        /// Device is a Veltelio software.
        /// </summary>
        XSetup = 11,

        /// <summary>
        /// Device-type unknown.
        /// </summary>
        Obsolete12 = 12,

        /// <summary>
        /// Device-type unknown.
        /// </summary>
        Obsolete13 = 13,

        /// <summary>
        /// Device is an admin portal.
        /// </summary>
        AdminPortal = 14,

        /// <summary>
        /// Undefined panel device.
        /// </summary>
        Obsolete15 = 15,

        /// <summary>
        /// Device is a welfare portal.
        /// </summary>
        WelfarePortal = 16,

        /// <summary>
        /// Undefined panel device.
        /// </summary>
        Obsolete17 = 17,

        /// <summary>
        /// Device is an Veltelio Unity Service Point.
        /// </summary>
        Spux = 18,

        /// <summary>
        /// Device is a rule engine device.
        /// </summary>
        RuleEngine = 19,

        /// <summary>
        /// Undefined panel device.
        /// </summary>
        Obsolete20 = 20,

        /// <summary>
        /// Undefined panel device.
        /// </summary>
        Obsolete21 = 21,

        /// <summary>
        /// Undefined panel device.
        /// </summary>
        Obsolete22 = 22,

        /// <summary>
        /// Device is a family portal.
        /// </summary>
        Family = 23,

        /// <summary>
        /// Device is a generation 2 wall panel.
        /// </summary>
        WallPanelG2 = 24,

        /// <summary>
        /// Device is a server.
        /// </summary>
        HealthFacilityServer = 25,

        /// <summary>
        /// Device is a generation 2 alarm board.
        /// </summary>
        AlarmBoardG2 = 26,

        /// <summary>
        /// Device-type Undefined.
        /// </summary>
        Obsolete27 = 27,

        /// <summary>
        /// Device-type Undefined.
        /// </summary>
        Obsolete28 = 28,

        /// <summary>
        /// Device-type Undefined.
        /// </summary>
        Obsolete29 = 29,

        /// <summary>
        /// Device-type Undefined.
        /// </summary>
        Obsolete30 = 30,

        /// <summary>
        /// Device-type Active App.
        /// </summary>
        ActiveApp = 31,

        /// <summary>
        /// Device is a Veltelio App Service Point.
        /// </summary>
        VeltelioFix = 32
    }

    /// <summary>
    /// Technology of a device.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public enum DeviceTech
    {
        XComfort = 0,

        ZWave = 1,

        Obsolete2 = 2,

        Obsolete3 = 3,

        TwoN = 4,

        KNX = 5,

        Safemate = 6,

        Obsolete7 = 7,

        Obsolete8 = 8,

        CareTech = 9,

        ELTek = 10,

        Obsolete11 = 11,

        Obsolete12 = 12,

        Obsolete13 = 13,

        SC1 = 14,

        Axis = 15,

        DLink = 16,

        Hikvision = 17,

        Ycam = 18,

        Foscam = 19,

        InStar = 20,

        Obsolete21 = 21,

        DoorBird = 22,

        BelreTor = 23,

        Obsolete24 = 24,

        WestMile = 25,

        ACTi = 26,

        Obsolete27 = 27,

        NetworkDevice = 28,

        Brickcom = 29,

        Obsolete30 = 30,

        Wanscam = 31,

        LinkSys = 32,

        Dahua = 33,

        Obsolete34 = 34,

        Obsolete35 = 35,

        Obsolete26 = 36,

        Vivotek = 37,

        ClimaxGx8 = 38,

        TPLink = 39,

        NewXcomfort = 40,

        RoomMate = 41,

        DoroCare = 42,

        Tunstall = 43,

        AVtech = 44,

        Obsolete45 = 45,

        IntegrationPartner = 46,

        Obsolete47 = 47,

        H7 = 48,

        Unfi = 49,

        GeneralScaip = 50,

        Milesight = 51,

        Obsolete52 = 52,

        YR = 53,

        Obsolete54 = 54,

        Climax = 55,

        Obsolete56 = 56,

        Vayyar = 57,

        Grandstream = 58,

        Evondos = 59,

        Veltelio = 60,

        Generic = 61,

        FloorControl = 62,

        Virtual = 1000,

        Unknown = 1001
    }
}

// Kept out of the flat namespace: the host's Climax enum of the same name is used next to it.
namespace Veltelio.UnityWebService.VeltelioTouchClient
{
    using System = global::System;

    /// <summary>
    /// Device type.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public enum DeviceType
    {
        Invalid = 0,

        Text = 1,

        Timer = 4,

        Thermostat = 7,

        Relay = 8,

        TempSensor = 10,

        Switch = 11,

        Delay = 13,

        IR_Out = 14,

        RS232_OUT = 16,

        HTTPRequest = 17,

        RS232_IN = 20,

        Dimmer = 21,

        Memory = 23,

        Socket = 24,

        Macro = 25,

        /// <summary>
        /// Both input and output (crossroads) device.
        /// </summary>
        IO = 28,

        /// <summary>
        /// A buffer that works like memory.
        /// </summary>
        Buffer = 29,

        MemoryString = 31,

        ExtThermostat = 34,

        TwelveChannel = 36,

        Mq = 38,

        HeatRelay = 39,

        Obsolete40 = 40,

        Obsolete41 = 41,

        Door = 1000,

        Lock = 1001,

        Alarm = 1002,

        Meter = 1003,

        Usage = 1004,

        InternalLock = 1005,

        HeatPump = 1006,

        AssaultAlarm = 1036,

        SocialCareAlarm = 1037,

        /// <summary>
        /// Camera device.
        /// </summary>
        Camera = 1038,

        /// <summary>
        /// A GPS tracking device.
        /// </summary>
        Tracker = 1039,

        /// <summary>
        /// A Bluetooth beacon.
        /// </summary>
        Beacon = 1040,

        /// <summary>
        /// A GPS tracking device with dedicated fire alert button.
        /// </summary>
        TrackerLargeButton = 1041,

        MotionDetector = 1042,

        DoorSensor = 1043,

        PullCord = 1044,

        SmokeDetector = 1045,

        FallDetector = 1046,

        WaterLeakageSensor = 1048,

        DoorPhone = 1049,

        SupervisionSensor = 1050,

        AlarmTriggerWithVoice = 1051,

        TrackingTag = 1052,

        MultiDetector = 1053,

        /// <summary>
        /// A device used to automatically dispense patient medicine.
        /// </summary>
        MedicineDispenser = 1054,

        /// <summary>
        /// A device used to handle audio, i.e. play announcements.
        /// </summary>
        AudioDevice = 1055,

        AlarmReceiver = 1056,

        /// <summary>
        /// A voice alarm speaker.
        /// </summary>
        Speaker = 1057,

        /// <summary>
        /// A device used in telecare or similar where a patient do not always stay in one place.
        /// It is used in combination with push buttons in the room of the patient, which causes a telecare event to be called.
        /// The nurse station can then detect where the patient tripped the button and will be able to see it on the floor plan.
        /// </summary>
        BeaconHost = 1058,

        AlarmTriggerForResident = 1059,

        /// <summary>
        /// Reader for using nfc tag in cards as a key for a resident.
        /// </summary>
        NfcIdentityTag = 1060,

        UnclassifiedPwsrDevice = 1061,

        UnclassifiedPoEDevice = 1062,

        /// <summary>
        /// A software client of a device with the roles Veltelio-Tunstall.
        /// </summary>
        ClientApplication = 10000,

        Controller = 11000
    }
}

namespace Veltelio.UnityWebService.Client
{
    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NSwag", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public interface IClientsClient : Veltelio.UnityWebService.Client.IUnityApiClientBase
    {
        /// <summary>
        /// Receives a log entry from a spux client.
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ActiveApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task CreateLogEntryAsync(string clientIdentifier, CreateLogEntryRequest request = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Creates a new event telemetry entry.
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ActiveApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task CreateEventTelemetryAsync(string clientIdentifier, CreateEventTelemetryRequest request = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Creates new event telemetry entries for all sent event requests
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ActiveApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task CreateEventTelemetryBatchAsync(string clientIdentifier, System.Collections.Generic.IEnumerable<CreateEventTelemetryRequest> eventRequests = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Creates new tracing telemetry entry.
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ActiveApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task CreateTraceTelemetryAsync(string clientIdentifier, CreateTraceTelemetryRequest request = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Creates new tracing telemetry entries for all sent event requests
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ActiveApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task CreateTraceTelemetryBatchAsync(string clientIdentifier, System.Collections.Generic.IEnumerable<CreateTraceTelemetryRequest> traceRequests = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Creates a new page view telemetry entry.
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ActiveApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task CreatePageViewTelemetryAsync(string clientIdentifier, CreatePageViewTelemetryRequest request = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Creates new event telemetry entries for all sent event requests
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ActiveApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task CreatePageViewTelemetryBatchAsync(string clientIdentifier, System.Collections.Generic.IEnumerable<CreatePageViewTelemetryRequest> pageViewRequests = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Creates new dependency telemetry entries for all sent dependency requests.
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ActiveApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task CreateDependencyTelemetryBatchAsync(string clientIdentifier, System.Collections.Generic.IEnumerable<CreateDependencyTelemetryRequest> dependencyRequests = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Reports client status.
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ActiveApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task ReportStatusAsync(string clientIdentifier, ReportStatusRequest request = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Updates a site selection.
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ActiveApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UpdateSiteSelectionAsync(string clientIdentifier, UpdateSiteSelection request = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Registration of push notifications for a mobile device.
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ActiveApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task RegisterPushNotificationAsync(string clientIdentifier, System.Collections.Generic.IEnumerable<ClientPushRegistration> registrations = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Gets a client configuration.
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ActiveApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<GetClientConfigurationResponse> GetClientConfigurationAsync(string clientIdentifier, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Registers a client for Sip access.
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ActiveApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<RegisterClientForSipResponse> RegisterForSipAsync(string clientIdentifier, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Unregisters a client from Sip access.
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ActiveApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UnregisterFromSipAsync(string clientIdentifier, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Gets the latest software update version number and an url for the apk file.
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ActiveApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<GetClientSoftwareUpdateResponse> GetSoftwareUpdateAsync(string clientIdentifier, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Raises an event.
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ActiveApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task RaiseEventAsync(string clientIdentifier, RaiseEventRequest request = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Start an event.
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ActiveApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task StartEventAsync(string clientIdentifier, AlarmTypeCodes eventType, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// End an event.
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ActiveApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task EndEventAsync(string clientIdentifier, AlarmTypeCodes eventType, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Acknowledged received event.
        /// Used by mobile clients when push notification received.
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ActiveApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task AcknowledgeEventReceivedAsync(string clientIdentifier, AcknowledgeEventNotificationReceived request = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Gets details for the client device.
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ActiveApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<GetClientDeviceDetailsResponse> GetClientDeviceDetailsAsync(string clientIdentifier, string include, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Request an update of the client device configuration.
        /// This test use the client device as configuration source.
        /// </summary>
        /// <returns>
        /// The request was accepted. The respones content is the same as if the client device was read from the server, filtered to contain only essential information to make the change fast.]
        /// </returns>
        /// <exception cref="ActiveApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<FileResponse> UpdateClientDeviceAsync(string clientIdentifier, UpdateClientDeviceRequest request = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NSwag", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public interface IProjectsClient : Veltelio.UnityWebService.Client.IUnityApiClientBase
    {
        /// <summary>
        /// Creates a new project based on a template and applies configuration based on the project model.
        /// This command is used in project configuration setup wizard.
        /// </summary>
        /// <returns>
        /// The request was accepted.
        /// </returns>
        /// <exception cref="ActiveApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<UpdateProjectResultDto> UpdateProjectSetupAsync(System.Guid projectId, ProjectModelDto setup = null, bool? buildProject = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Gets the project model as used in the project wizard. This means the template used when creating the project is needed to make this query.
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ActiveApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ProjectModelDto> GetProjectSetupAsync(System.Guid projectId, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Takes a project configuration file from an IPS and imports it into the server project.
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ActiveApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task ImportIpsConfigurationAsync(System.Guid projectId, ImportIpsProjectConfigurationRequest request = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Gets project configuration.
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ActiveApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<GetProjectConfigurationResponse> GetConfigurationAsync(System.Guid projectId, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Gets details for a specific project.
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ActiveApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<GetProjectDetailsResponse> GetProjectDetailsAsync(System.Guid projectId, string include = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Gets details for all devices in a project.
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ActiveApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<GetDevicesResponse> GetDevicesAsync(System.Guid projectId, string include = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Gets a project file.
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ActiveApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<FileResponse> GetProjectFileAsync(System.Guid projectId, string fileName, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Uploads a project file.
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ActiveApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UploadFileAsync(System.Guid projectId, string fileName, string base64EncodedContent = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Gets details for all functions in a project.
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ActiveApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<GetProjectFunctionsResponse> GetProjectFunctionsAsync(System.Guid projectId, System.Guid? zoneId = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Gets details for all special events in a project.
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ActiveApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<GetActiveEventsResponse> GetActiveEventsAsync(System.Guid projectId, string include = null, bool? ownedEventsOnly = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Gets all parameters from all packages for events in a project.
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ActiveApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<GetProjectEventParametersResponse> GetProjectEventParametersAsync(System.Guid projectId, System.Guid? zoneId = null, bool? hasSettings = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Binds a controller identifier to a the project with a specific id. After the binding the provided controller identifier can be used for the project id in all requests.
        /// </summary>
        /// <returns>
        /// The binding was created.
        /// </returns>
        /// <exception cref="ActiveApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task BindControllerToProjectAsync(System.Guid projectId, string controllerIdentifier, BindControllerToProjectRequest request = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Removes a controller identifier binding to a project. After the binding is removed the projectId must be used to query for projects.
        /// </summary>
        /// <returns>
        /// The binding was removed.
        /// </returns>
        /// <exception cref="ActiveApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UnbindControllerFromProjectAsync(System.Guid projectId, string controllerIdentifier, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Gets a list of all available templates suitable for specified site identifier.
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ActiveApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<GetProjectTemplatesResponse> GetProjectTemplatesAsync(string siteIdentifier, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Gets a specific project template.
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ActiveApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<FileResponse> GetProjectTemplateAsync(string siteIdentifier, long templateId, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Uploads a new project template.
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ActiveApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UploadProjectTemplateAsync(string siteIdentifier, string templateName, string base64EncodedContent = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Fetches meaningful presence status for each zone in the project.
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ActiveApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<ProjectZonePresenceItemDto>> GetZonesPresenceAsync(System.Guid projectId, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NSwag", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public interface IServerClient : Veltelio.UnityWebService.Client.IUnityApiClientBase
    {
        /// <summary>
        /// Gets the server version.
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ActiveApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<GetServerVersionResponse> GetServerVersionAsync(System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Gets the server time.
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ActiveApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<GetServerTimeResponse> GetServerUtcTimeAsync(System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Gets optimal traffic server.
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ActiveApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<GetTrafficServerResponse> GetTrafficServerAsync(System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Gets server side configuration.
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ActiveApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<GetServerConfigResponse> GetServerConfigAsync(System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Gets documentation translations.
        /// </summary>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ActiveApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<string> DocumentationAsync(string what, string language, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
    }
}
