/*
 * Byte-backed antenna choice, with internal as zero and external as one.
 */
namespace Veltelio.IndoorPositioning.BelretorClient;
public enum AntennaType : byte
{
    Internal = 0x00,
    External = 0x01,
}
