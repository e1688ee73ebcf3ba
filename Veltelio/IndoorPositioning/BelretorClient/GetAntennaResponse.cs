/*
 * Carries a Success flag and a nullable AntennaType that may stay null.
 */
namespace Veltelio.IndoorPositioning.BelretorClient
{
    public class GetAntennaResponse
    {
        public bool Success { get; set; }
        public AntennaType? AntennaType { get; set; }
    }
}
