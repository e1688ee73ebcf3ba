/*
 * Byte-backed device modes; Unknown is zero, so a default value reads as Unknown.
 */
namespace Veltelio.IndoorPositioning.BelretorClient;
public enum DeviceMode : byte
{
    Unknown = 0,

    Dfu = 1,

    Connected = 2,

    Storage = 3,

    Unconnected = 4,

    Wristband = 5
}
