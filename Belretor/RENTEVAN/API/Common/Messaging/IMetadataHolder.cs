/*
 * Implemented by types that expose a Metadata value which can be read and replaced.
 */
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Common.Messaging
{
    public interface IMetadataHolder
    {
        Metadata Metadata { get; set; }
    }
}
