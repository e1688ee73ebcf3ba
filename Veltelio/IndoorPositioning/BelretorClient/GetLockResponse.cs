/*
 * Holds one nullable byte, Lock, which stays null when it is not set.
 */
namespace Veltelio.IndoorPositioning.BelretorClient
{
    public class GetLockResponse
    {
        public byte? Lock { get; set; }
    }
}
