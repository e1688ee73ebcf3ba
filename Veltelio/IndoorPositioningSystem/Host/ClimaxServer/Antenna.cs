/*
 * Antenna choice, with outdoor as zero (the default) and indoor as one.
 */
namespace Veltelio.IndoorPositioningSystem.Host.ClimaxServer;
enum Antenna
{
    Outdoor = 0,
    Indoor = 1
}
