namespace Veltelio.UnityWebService.Users.Client {
    /// <remarks>
    /// values match the fields in AlarmType class
    /// 1000-1999 used in Users service for ClientApplication status messages
    /// 10000-10999 used in Sites service for miracle type results
    /// moved from Sites to Users service because needed in device service when configuring device
    /// </remarks>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v11.0.0.0)")]
    public enum AlarmTypeCodes {

        Unknown = 0,

        GeneralAlarm = 1,

        PatientSignalAlarm = 2,

        FixedSocialCareAlarm = 4,

        Obsolete5 = 5,

        MobileAssaultAlarm = 6,

        FixedAssaultAlarm = 7,

        HighTemperatureAlarm = 8,

        LowTemperatureAlarm = 9,

        WanderingAlarm = 10,

        MobileSocialCareAlarm = 11,

        OutOfBedAlarm = 12,

        GpsTrackingAlarm = 13,

        MobileAssistanceAlarm = 14,

        OutOfRoomAlarm = 15,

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

        MedicineNotTakenAlarm = 917,

        MedicinesNotTakenAlarm = 918,

        MedicineSoonEmptyAlarm = 919,

        MedicineEmptyAlarm = 920,

        RespirationRateAlarm = 921,

        OxygenSaturationAlarm = 922,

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

        PresentMiracle = 10015,

        TwoWaySpeechMiracle = 10016,

        RegularCallMiracle = 10017,

        SocialCareAlarmCallMiracle = 10018,

    }
    
    /// <remarks>
    /// Check the prod.ClientType table for description of all values
    /// </remarks>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v11.0.0.0)")]
    public enum ClientType {

        Unknown = 0,

        Obsolete1 = 1,

        HealthCare = 2,

        SmartlyPanel = 3,

        AlarmBoard = 4,

        Sau = 5,

        Obsolete6 = 6,

        Veltelio = 7,

        Obsolete8 = 8,

        IpsGateway = 9,

        VideoSupervision = 10,

        XSetup = 11,

        Obsolete12 = 12,

        Obsolete13 = 13,

        AdminPortal = 14,

        Obsolete15 = 15,

        WelfarePortal = 16,

        Obsolete17 = 17,

        Spux = 18,

        RuleEngine = 19,

        Obsolete20 = 20,

        Obsolete21 = 21,

        Obsolete22 = 22,

        Family = 23,

        WallPanelG2 = 24,

        HealthFacilityServer = 25,

        AlarmBoardG2 = 26,

        ResidencePlusApp = 27,

        SmartlyHaApp = 28,

        VeltelioHaPanelApp = 29,

        SmartlyHaPanelApp = 30,

        ActiveApp = 31,

    }
    
    /// <remarks>
    /// Check db system.SystemDevProtocol table for description of each value
    /// </remarks>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v11.0.0.0)")]
    public enum DeviceType {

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

        IO = 28,

        Buffer = 29,

        MemoryString = 31,

        ExtThermostat = 34,

        TwelveChannel = 36,

        Mq = 38,

        HeatRelay = 39,

        ElectricCarCharger = 40,

        Smartmeter = 41,

        Door = 1000,

        Lock = 1001,

        Alarm = 1002,

        Meter = 1003,

        Usage = 1004,

        InternalLock = 1005,

        HeatPump = 1006,

        AssaultAlarm = 1036,

        SocialCareAlarm = 1037,

        Camera = 1038,

        Tracker = 1039,

        Beacon = 1040,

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

        MedicineDispenser = 1054,

        AudioDevice = 1055,

        AlarmReceiver = 1056,

        Speaker = 1057,

        BeaconHost = 1058,

        AlarmTriggerForResident = 1059,

        ClientApplication = 10000,

        Controller = 11000,

    }
}
