/*
 * Byte-backed relay entry target: either a single device (zero) or a group (one).
 */
namespace Veltelio.IndoorPositioning.BelretorClient;
public enum RelayEntryType : byte
{
    Device = 0x00,
    Group = 0x01
}
