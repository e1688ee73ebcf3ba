/*
 * Climax-server device kinds; Unknown is first, so it is the zero default.
 */
namespace Veltelio.IndoorPositioningSystem.Host.ClimaxServer;
public enum DeviceType
{
    Unknown,
    Gpt,
    Panel,
    Pir,
    PullCord,
    HelpButton,
    Io,
    DoorContact,
    WaterSensor,
    Switch4,
    Wtr,
    FallSensor
}
