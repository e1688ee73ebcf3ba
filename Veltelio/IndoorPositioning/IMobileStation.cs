/*
 * Extends the device contract with a nullable time for the position.
 */
using System;

namespace Veltelio.IndoorPositioning;
public interface IMobileStation : IDevice
{
    DateTime? PositionTime { get; set; }
}
