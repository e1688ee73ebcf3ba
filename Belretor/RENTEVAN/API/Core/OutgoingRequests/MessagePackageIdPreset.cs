using Belretor.RENTEVAN.Protocol.Core.Protocol;

namespace Belretor.RENTEVAN.API.Core.OutgoingRequests
{
    /// <summary>
    /// Server answers that can come back for any request instead of its response.
    /// </summary>
    internal static class MessagePackageIdPreset
    {
        public const ushort BadRequest = CoreMessageId.ERROR;
        public const ushort NotHandled = CoreMessageId.NOT_HANDLED;
        public const ushort NotAuthorized = CoreMessageId.NOT_AUTHORIZED;
    }
}
