/*
 * Zone identity given by a Guid, a floor number and the cubes that form its map.
 */
using System;
using System.Collections.Generic;

namespace Veltelio.IndoorPositioning;
public interface IZone
{
    Guid Id { get; }
    IEnumerable<Cube> Map { get; }
    int Floor { get; }
}
