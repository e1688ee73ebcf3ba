/*
 * Bit mask of tracker fields; for example, Xyz|Zone|PositionTime is 0x07.
 */
using System;

namespace Veltelio.IndoorPositioning;

[Flags]
public enum TrackerFields
{
    Xyz = 0x01,
    Zone = 0x02,
    PositionTime = 0x04,
    BatteryPercentage = 0x08,
    BatteryPercentageTime = 0x10,
    Status = 0x20
}
