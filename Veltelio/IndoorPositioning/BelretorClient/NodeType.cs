/*
 * Byte-backed network node kinds: gateway, beacon and device, numbered zero to two.
 */
namespace Veltelio.IndoorPositioning.BelretorClient;
public enum NodeType : byte
{
    Gateway = 0x00,
    Beacon = 0x01,
    Device = 0x02
}
