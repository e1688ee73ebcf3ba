/*
 * Packet kinds numbered zero to two: acknowledgement, negative acknowledgement and RF data.
 */
namespace Veltelio.IndoorPositioningSystem.Host.ClimaxServer;
enum PacketType
{
    Ack = 0,
    Nak = 1,
    RfData = 2
}
