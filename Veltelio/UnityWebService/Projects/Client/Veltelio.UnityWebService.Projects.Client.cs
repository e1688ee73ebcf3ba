namespace Veltelio.UnityWebService.Projects.Client {
    /// <remarks>
    /// values match the fields in MediaFunction class
    /// </remarks>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v11.0.0.0)")]
    public enum MediaFunctionType {

        STANDBY = 0,

        OFF = 1,

        ON = 2,

        VOL_INC = 3,

        VOL_DEC = 4,

        CH_INC = 5,

        CH_DEC = 6,

        KEY0 = 7,

        KEY1 = 8,

        KEY2 = 9,

        KEY3 = 10,

        KEY4 = 11,

        KEY5 = 12,

        KEY6 = 13,

        KEY7 = 14,

        KEY8 = 15,

        KEY9 = 16,

        HOME = 17,

        MENU = 18,

        MENU_UP = 19,

        MENU_DOWN = 20,

        MENU_LEFT = 21,

        MENU_RIGHT = 22,

        MENU_OK = 23,

        EXIT = 24,

        BACK = 25,

        PLAY = 26,

        STOP = 27,

        PAUSE = 28,

        RECORD = 29,

        PREV = 30,

        NEXT = 31,

        FFW = 32,

        REV = 33,

        SRC1 = 34,

        SRC2 = 35,

        SRC3 = 36,

        SRC4 = 37,

        SRC5 = 38,

        SRC6 = 39,

        SRC7 = 40,

        SRC8 = 41,

        SRC9 = 42,

        INFO = 43,

        TV = 44,

        TEXT = 45,

        TVGUIDE = 46,

        PORTAL = 47,

        RED = 48,

        GREEN = 49,

        YELLOW = 50,

        BLUE = 51,

        MUTE = 52,

        DVR = 53,

        ASPECT = 54,

        IRIS = 55,

        SONOSID = 56,

        ON_ACTION = 57,

        OFF_ACTION = 58,

        BTN_3D = 59,

        NA = -1,

    }
    
    /// <remarks>
    /// This must match the ProjectMetricType enum in the database
    /// </remarks>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v11.0.0.0)")]
    public enum ProjectMetricType {

        Invalid = 0,

        RoomMode = 1,

        OutsideTemperature = 2,

        RoomMeasuredTemperature = 3,

        RoomSetTemperature = 4,

        Temperature = 5,

        HeatPower = 6,

        Energy = 7,

        Power = 8,

        MainMeter = 9,

        Humidity = 10,

        Rain = 11,

        Wind = 12,

        Light = 13,

        Audio = 14,

        Gas = 15,

        Pressure = 16,

        Time = 17,

        Current = 18,

        Voltage = 19,

        Angle = 20,

        Counter = 21,

        MainMeterCounter = 22,

        General = 99,

    }
    
    /// <remarks>
    /// This must match the ProjectMetricUnit enum in the database
    /// </remarks>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v11.0.0.0)")]
    public enum ProjectMetricUnit {

        NoUnit = 0,

        Celsius = 1,

        Watt = 2,

        KW = 3,

        KWh = 4,

        Percent = 5,

        Lux = 6,

        Mm = 7,

        DB = 8,

        Ppm = 9,

        Volt = 10,

        Ampere = 11,

        Bar = 12,

        PSI = 13,

        Seconds = 14,

        Minutes = 15,

        Hours = 16,

        Days = 17,

        Ms = 18,

        Degrees = 19,

        Times = 20,

    }
    
    /// <remarks>
    /// MASTER_PRODUCT_PACKAGES in Users service - master project tags in Users service MasterServices/Tags/MasterTags
    /// Project defined in Users Service MasterServices/Tags/MasterTags/ProjectTags enum
    /// </remarks>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.5.2.0 (Newtonsoft.Json v11.0.0.0)")]
    public enum ProjectTag {

        Obsolete0 = 0,

        FireCentral = 1,

        FixedSocialCareAlarms = 2,

        SmartHouse = 3,

        Obsolete4 = 4,

        Obsolete5 = 5,

        VideoSupervision = 6,

        IndoorPositioning = 7,

        DoorPhone = 8,

        PatientSignal = 9,

        ClimaxGx8 = 10,

        MobileSocialCareAlarms = 11,

        DigitalSupervision = 12,

        Care4Life = 13,

        MobileAssaultAlarms = 14,

        Obsolete15 = 15,

        IntegrationPartner = 16,

        HealthFacility = 17,

        CustomPartner = 18,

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
