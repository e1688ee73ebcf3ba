/*
 * Antenna condition, with restored as zero (the default) and failure as one.
 */
namespace Veltelio.IndoorPositioningSystem.Host.ClimaxServer;
enum AntennaState
{
    Restored = 0,
    Failure = 1
}
