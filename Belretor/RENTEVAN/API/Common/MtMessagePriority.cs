/*
 * Byte priority levels with explicit values, from Lowest at 0 to High at 4.
 */
namespace Belretor.RENTEVAN.API.Common
{
    public enum MtMessagePriority:byte
    {
        Lowest=0,
        Low=1,
        Intermediate=2,
        Medium=3,
        High=4
    }
}
