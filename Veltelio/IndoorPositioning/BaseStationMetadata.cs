/*
 * Holds a base station's identifier, name and X, Y, Z coordinates as plain settable properties.
 */
namespace Veltelio.IndoorPositioning;

public class BaseStationMetadata
{
    public string Id { get; set; }
    public string Name { get; set; }

    public float X { get; set; }
    public float Y { get; set; }
    public float Z { get; set; }
}
