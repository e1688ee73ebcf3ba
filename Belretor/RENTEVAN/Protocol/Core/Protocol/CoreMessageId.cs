namespace Belretor.RENTEVAN.Protocol.Core.Protocol
{
    /// <summary>
    /// Message type ids carried in the two type bytes of every MessagePackage header; each value
    /// must stay unique, and peers on both sides must agree on them. UNSUBSCRIBE is sent in both
    /// directions.
    /// </summary>
    public abstract class CoreMessageId
    {
        // ------------ SUBSCRIPTION ------------
        // client -> server
        public const ushort SUBSCRIBE = 200;
        // server -> client
        public const ushort SUBSCRIBED = 201;
        // client -> server
        // server -> client
        public const ushort UNSUBSCRIBE = 202;
        // server -> client
        public const ushort SUBSCRIPTION_DROPPED = 203;

        // ------------ MISC ------------
        // server -> client
        public const ushort HEARTBEAT_REQUEST = 240;
        // client -> server
        public const ushort HEARTBEAT_RESPONSE = 241;
        // server -> client
        public const ushort ERROR = 242;
        // server -> client
        public const ushort NOT_HANDLED = 243;
        // ------------ CONNECTION ------------
        // client -> server
        public const ushort CONNECT = 244;
        // server -> client
        public const ushort CONNECT_ACCEPTED = 245;
        // server -> client
        public const ushort CONNECT_ERROR = 246;
        // server -> client
        public const ushort NOT_AUTHORIZED = 247;
    }
}
