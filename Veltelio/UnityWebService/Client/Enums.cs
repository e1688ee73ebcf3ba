namespace Veltelio.UnityWebService.Client
{
    // Enums the DTOs and the host name; on the wire they are integers.

    public enum AlarmStateCodes
    {
        Off = 0,
        On = 1,
        Reset = 2,
        IPSTriggered = 3,
        SensorBatteryLow = 4,
    }

    /// <summary>
    /// The level of a log line: Normal shows always, Verbose, Debug and Trace show at that level and above.
    /// The lower-case names, Info and warning are the same levels under the names the host code uses.
    /// </summary>
    public enum IpsLogLevel
    {
        Normal = 0,
        Verbose = 1,
        Debug = 2,
        Trace = 3,
        normal = Normal,
        verbose = Verbose,
        debug = Debug,
        Info = Normal,
        warning = Normal,
    }

    /// <summary>
    /// Which zones keep a tracker: StickyRoomOnly is Residence (residences only), StickyAll is Client (every zone).
    /// </summary>
    public enum StickyMode
    {
        Off = 0,
        Residence = 1,
        Client = 2,
        StickyRoomOnly = Residence,
        StickyAll = Client,
    }

    [System.Flags]
    public enum InOut
    {
        Off = 0,
        Enter = 1,
        Exit = 2,
        All = Enter | Exit,
    }

    [System.Flags]
    public enum AutomaticPresenceFlag
    {
        Off = 0,
        OnAlarms = 1,
    }

    [System.Flags]
    public enum TimerDays
    {
        Sunday = 1 << 0,
        Monday = 1 << 1,
        Tuesday = 1 << 2,
        Wednesday = 1 << 3,
        Thursday = 1 << 4,
        Friday = 1 << 5,
        Saturday = 1 << 6,
    }

    public enum ZoneType
    {
        Unknown = 0,
        Residence = 1,
        Workgroup = 2,
        Monitoringgroup = 3,
    }

    public enum EventTriggerAction
    {
        EmergencyPressed = 1,
        EmergencyLongPressed = 2,
        EmergencyCanceled = 3,
    }

    public enum ControllerModel
    {
        CloudviewPwsr = 1,
    }

    public enum AntennaMode
    {
    }

    public enum TrackingForMode
    {
    }

    public enum DoorLockMode
    {
    }

    public enum DayPeriod
    {
    }

    public enum ProjectPermission
    {
    }

    public enum UserConsentType
    {
    }
}
