/*
 * Bit mask of weekdays, starting from Sunday's lowest bit; all seven together give 0x7F.
 */
using System;

namespace Veltelio.IndoorPositioning;

[Flags]
public enum WeekDays
{
    Sunday = 0x01,
    Monday = 0x02,
    Tuesday = 0x04,
    Wednesday = 0x08,
    Thursday = 0x10,
    Friday = 0x20,
    Saturday = 0x40
}
