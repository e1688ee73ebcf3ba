namespace Veltelio.UnityWebService.Sites.Client {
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
    /// Check db prod.DeviceTechnology table for description of each value.
    ///
    /// IMPORTANT: Changing order or inserting new enums in middle of list,
    /// will create a mess, even if DB prod.DeviceTechnology table is updated with correct values.
    /// Only add new enums at the bottom.
    ///
    /// Only update DeviceType comment, if the description from the database table is different.
    /// </remarks>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v11.0.0.0)")]
    public enum DeviceTech {

        XComfort = 0,

        ZWave = 1,

        Obsolete2 = 2,

        Obsolete3 = 3,

        TwoN = 4,

        KNX = 5,

        Safemate = 6,

        Bluetooth = 7,

        Smartly = 8,

        CareTech = 9,

        ELTek = 10,

        Obsolete11 = 11,

        Verisure = 12,

        Obsolete13 = 13,

        SC1 = 14,

        Axis = 15,

        DLink = 16,

        Hikvision = 17,

        Ycam = 18,

        Foscam = 19,

        InStar = 20,

        SIO4R = 21,

        DoorBird = 22,

        BelreTor = 23,

        Netatmo = 24,

        WestMile = 25,

        ACTi = 26,

        ZWay = 27,

        NetworkDevice = 28,

        Brickcom = 29,

        SmarterThings = 30,

        Wanscam = 31,

        LinkSys = 32,

        Dahua = 33,

        WebcamsTravel = 34,

        IrControlledHeatPump = 35,

        ObsoleteScaip = 36,

        Vivotek = 37,

        ClimaxGx8 = 38,

        TPLink = 39,

        NewXcomfort = 40,

        RoomMate = 41,

        DoroCare = 42,

        Tunstall = 43,

        AVtech = 44,

        PhilipsHue = 45,

        IntegrationPartner = 46,

        Sonos = 47,

        H7 = 48,

        Unfi = 49,

        GeneralScaip = 50,

        Milesight = 51,

        Cedel = 52,

        YR = 53,

        ZigBee = 54,

        Climax = 55,

        Lutron = 56,

        Vayyar = 57,

        Grandstream = 58,

        Evondos = 59,

        Veltelio = 60,

        /// <summary>
        /// Used for fake locations
        /// </summary>
        Virtual = 1000,

        Unknown = 1001,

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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v11.0.0.0)")]
    public enum ZoneSubType {

        Unspecified = 0,

        Kitchen = 1,

        Bathroom = 2,

        Livingroom = 3,

        Bedroom = 4,

        Hall = 5,

        Basement = 6,

        Corridor = 7,

        Office = 8,

        Attic = 9,

        Storage = 10,

        RoomSection = 11,

        House = 1001,

        Apartment = 1002,

        Room = 1003,

        GeographicArea = 2001,

        BuildingArea = 2002,

        Building = 2003,

        BuildingSection = 2004,

        BuildingFloor = 2005,

    }
}
