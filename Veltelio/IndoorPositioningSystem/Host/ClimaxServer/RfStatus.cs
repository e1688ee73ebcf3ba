/*
 * Bit mask of RF status flags; None is zero, and each other member is a single bit.
 */
using System;

namespace Veltelio.IndoorPositioningSystem.Host.ClimaxServer;
[Flags]
public enum RfStatus
{
    None = 0,
    BatteryLow = 0x01,
    Tamper = 0x02,
    Supervisor = 0x04,
    Bit3 = 0x08,
}
