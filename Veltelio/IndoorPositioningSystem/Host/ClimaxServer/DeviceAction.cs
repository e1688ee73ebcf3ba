/*
 * Kinds of action a Climax-server device can report. Unknown is listed first, so it is the zero
 * default, and later members take consecutive values.
 */
namespace Veltelio.IndoorPositioningSystem.Host.ClimaxServer;
public enum DeviceAction
{
    Unknown,
    ButtonNormalPress,
    ButtonLongPress,
    ButtonCancelPress,
    Report,
    Beacon,
    TestReport,
    Active,
    Tamper,
    Pulled,
    Close,
    Open,
    NoLeak,

    Leak,

    Restoreation,

    Cancel,

    Key1,

    Key2,

    Key3,

    Key4,

    PronePosition,

    Slient
}
