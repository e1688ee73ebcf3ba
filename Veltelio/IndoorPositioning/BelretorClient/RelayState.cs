/*
 * Byte bit mask for eight relays, with Relay1 as the top bit and Relay8 as the lowest. For
 * example, Relay1|Relay3 is 0xA0, and All is 0xFF.
 */
using System;

namespace Veltelio.IndoorPositioning.BelretorClient;

[Flags]
public enum RelayState : byte
{
    None = 0x00,
    Relay1 = 0x80,
    Relay2 = 0x40,
    Relay3 = 0x20,
    Relay4 = 0x10,
    Relay5 = 0x08,
    Relay6 = 0x04,
    Relay7 = 0x02,
    Relay8 = 0x01,
    All = Relay1 | Relay2 | Relay3 | Relay4 | Relay5 | Relay6 | Relay7 | Relay8
}
