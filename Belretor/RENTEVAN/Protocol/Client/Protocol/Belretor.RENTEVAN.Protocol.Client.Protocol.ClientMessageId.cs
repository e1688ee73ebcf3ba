/*
 * Gives each client protocol message a fixed 16-bit id as a compile-time constant: request ids
 * paired with their replies in a low block, and a second block, from 0x01F4 upward, that the class
 * groups under events. The class is abstract and only holds constants; it derives from
 * CoreMessageId, so ClientMessageId.X reaches both these ids and the inherited core ones through
 * one name. Because these are const fields, callers copy the values in when they are built, so
 * changing a value means rebuilding every assembly that uses it, or a sender and a receiver will
 * read the same number as different messages. No two constants in this class share a value, but
 * the inherited core values are not visible here, so a new id has to be checked against
 * CoreMessageId as well.
 */
namespace Belretor.RENTEVAN.Protocol.Client.Protocol {
    using Belretor.RENTEVAN.Protocol.Core.Protocol;


    // ReSharper disable once InconsistentNaming
    public abstract class ClientMessageId : CoreMessageId {
        // Device protocol
        public const ushort DEVICE_GET = 0x0001;
        /// <summary>
        /// Requests and replies here come in adjacent pairs, the request on the lower value and its
        /// completion on the next, e.g. DEVICE_GET 0x0001 and DEVICE_GET_COMPLETED 0x0002; the same
        /// holds for every pair from here through the zone group (0x0001 to 0x002E).
        /// </summary>
        public const ushort DEVICE_GET_COMPLETED = 0x0002;
        public const ushort DEVICE_GET_ALL = 0x0003;
        public const ushort DEVICE_GET_ALL_COMPLETED = 0x0004;
        public const ushort DEVICE_FIND_ALL = 0x0005;
        public const ushort DEVICE_FIND_ALL_COMPLETED = 0x0006;

        // Beacon protocol
        public const ushort BEACON_GET = 0x0007;
        public const ushort BEACON_GET_COMPLETED = 0x0008;
        public const ushort BEACON_GET_ALL = 0x0009;
        public const ushort BEACON_GET_ALL_COMPLETED = 0x000A;
        public const ushort BEACON_FIND_ALL = 0x000B;
        public const ushort BEACON_FIND_ALL_COMPLETED = 0x000C;

        // Messaging protocol
        public const ushort MESSAGE_SEND = 0x000D;
        public const ushort MESSAGE_SEND_COMPLETED = 0x000E;
        public const ushort MESSAGE_GET = 0x000F;
        public const ushort MESSAGE_GET_COMPLETED = 0x0010;
        public const ushort MESSAGE_GET_ALL = 0x0011;
        public const ushort MESSAGE_GET_ALL_COMPLETED = 0x0012;
        public const ushort MESSAGE_FIND_ALL = 0x0013;
        public const ushort MESSAGE_FIND_ALL_COMPLETED = 0x0014;

        // Alarm protocol
        public const ushort ALARM_CLEAR = 0x0015;
        public const ushort ALARM_CLEAR_COMPLETED = 0x0016;
        public const ushort ALARM_GET = 0x0017;
        public const ushort ALARM_GET_COMPLETED = 0x0018;
        public const ushort ALARM_GET_ALL = 0x0019;
        public const ushort ALARM_GET_ALL_COMPLETED = 0x001A;
        public const ushort ALARM_FIND_ALL = 0x001B;
        public const ushort ALARM_FIND_ALL_COMPLETED = 0x001C;
        /// <summary>
        /// Listed with the alarm group, but its value 0x005B falls between the relay ids and
        /// DEVICE_MODE_SWITCH, so where a constant sits in this list says nothing about its value;
        /// search the whole class by value before picking a new one.
        /// </summary>
        public const ushort ALARM_FORCE_CLEAR = 0x005B;
        public const ushort ALARM_FORCE_CLEAR_COMPLETED = 0x005C;

        // Zone protocol
        public const ushort ZONE_CREATE = 0x001D;
        public const ushort ZONE_CREATE_COMPLETED = 0x001E;
        public const ushort ZONE_REMOVE = 0x001F;
        public const ushort ZONE_REMOVE_COMPLETED = 0x0020;
        public const ushort ZONE_RENAME = 0x0021;
        public const ushort ZONE_RENAME_COMPLETED = 0x0022;
        public const ushort ZONE_BEACON_ADD = 0x0023;
        public const ushort ZONE_BEACON_ADD_COMPLETED = 0x0024;
        public const ushort ZONE_BEACON_REMOVE = 0x0025;
        public const ushort ZONE_BEACON_REMOVE_COMPLETED = 0x0026;
        public const ushort ZONE_BEACON_UPDATE = 0x0027;
        public const ushort ZONE_BEACON_UPDATE_COMPLETED = 0x0028;
        public const ushort ZONE_GET = 0x0029;
        public const ushort ZONE_GET_COMPLETED = 0x002A;
        public const ushort ZONE_GET_ALL = 0x002B;
        public const ushort ZONE_GET_ALL_COMPLETED = 0x002C;
        public const ushort ZONE_FIND_ALL = 0x002D;
        public const ushort ZONE_FIND_ALL_COMPLETED = 0x002E;

        // Network tree query protocol
        public const ushort NETWORKTREE_GET_NODES = 0x002F;
        public const ushort NETWORKTREE_GET_NODES_COMPLETED = 0x0030;

        // Device profile protocol
        public const ushort DEVICE_PROFILE_GET = 0x0032;
        public const ushort DEVICE_PROFILE_GET_COMPLETED = 0x0033;
        public const ushort DEVICE_PROFILE_SET = 0x0034;
        public const ushort DEVICE_PROFILE_SET_COMPLETED = 0x0035;

        // Device usage protocol
        public const ushort DEVICE_USAGE_GET = 0x0036;
        public const ushort DEVICE_USAGE_GET_COMPLETED = 0x0037;
        public const ushort DEVICE_USAGE_GET_ALL = 0x0038;
        public const ushort DEVICE_USAGE_GET_ALL_COMPLETED = 0x0039;

        // Device reading protocol
        public const ushort DEVICE_PRESSURE_READING_GET = 0x003A;
        public const ushort DEVICE_PRESSURE_READING_GET_COMPLETED = 0x003B;
        public const ushort DEVICE_PRESSURE_READING_GET_ALL = 0x003C;
        public const ushort DEVICE_PRESSURE_READING_GET_ALL_COMPLETED = 0x003D;
        public const ushort DEVICE_TEMPERATURE_READING_GET = 0x003E;
        public const ushort DEVICE_TEMPERATURE_READING_GET_COMPLETED = 0x003F;
        public const ushort DEVICE_TEMPERATURE_READING_GET_ALL = 0x0040;
        public const ushort DEVICE_TEMPERATURE_READING_GET_ALL_COMPLETED = 0x0041;

        // Device unbound stuff
        public const ushort DEVICE_LIGHT_SWITCH_ON = 0x0042;
        /// <summary>
        /// Both light requests, DEVICE_LIGHT_SWITCH_ON and DEVICE_LIGHT_SWITCH_OFF, share the
        /// single completion id 0x0044, so that reply id alone does not tell which of the two it
        /// answers; the event ids 0x020B to 0x020E are split by direction and by outcome instead.
        /// </summary>
        public const ushort DEVICE_LIGHT_SWITCH_OFF = 0x0043;
        public const ushort DEVICE_LIGHT_SWITCH_COMPLETED = 0x0044;
        public const ushort DEVICE_HUMIDITY_READING_GET = 0x0047;
        public const ushort DEVICE_HUMIDITY_READING_GET_COMPLETED = 0x0048;
        public const ushort DEVICE_HUMIDITY_READING_GET_ALL = 0x0049;
        public const ushort DEVICE_HUMIDITY_READING_GET_ALL_COMPLETED = 0x004A;

        // Functionality getter/setter
        public const ushort DEVICE_SET_FUNCTIONALITY = 0x004B;
        /// <summary>
        /// The getter for the same feature does not sit beside it: DEVICE_GET_FUNCTIONALITY and its
        /// completion use 0x006F and 0x0070 further down.
        /// </summary>
        public const ushort DEVICE_SET_FUNCTIONALITY_COMPLETED = 0x004C;

        // Riser management protocol
        public const ushort RISER_MODE_UPDATE = 0x004D;
        public const ushort RISER_MODE_UPDATE_COMPLETED = 0x004E;
        public const ushort RISER_G_COUNT_GET = 0x004F;
        public const ushort RISER_G_COUNT_GET_COMPLETED = 0x0050;

        /// <summary>
        /// The relay group names its replies with a _RESULT suffix rather than _COMPLETED, but
        /// keeps the request-then-reply adjacency, e.g. RELAY_ENTRY_ADD 0x0053 and
        /// RELAY_ENTRY_ADD_RESULT 0x0054.
        /// </summary>
        public const ushort RELAY_ENTRIES_GET = 0x0051;
        public const ushort RELAY_ENTRIES_GET_RESULT = 0x0052;

        public const ushort RELAY_ENTRY_ADD = 0x0053;
        public const ushort RELAY_ENTRY_ADD_RESULT = 0x0054;

        public const ushort RELAY_ENTRY_REMOVE = 0x0055;
        public const ushort RELAY_ENTRY_REMOVE_RESULT = 0x0056;

        public const ushort RELAY_SET_STATE = 0x0057;
        public const ushort RELAY_SET_STATE_RESULT = 0x0058;

        public const ushort DEVICE_MODE_SWITCH = 0x005D;
        public const ushort DEVICE_MODE_SWITCH_COMPLETED = 0x005E;

        /// <summary>
        /// Set and get each keep their own request/reply pair (0x0065/0x0066 and 0x0067/0x0068);
        /// the matching outcome events sit in the event block at 0x0226 and 0x0227.
        /// </summary>
        public const ushort DEVICE_PRIORITY_SET = 0x0065;
        public const ushort DEVICE_PRIORITY_SET_COMPLETED = 0x0066;
        public const ushort DEVICE_PRIORITY_GET = 0x0067;
        public const ushort DEVICE_PRIORITY_GET_COMPLETED = 0x0068;
        // During this release following messages are supported and deprecated
        public const ushort BEACON_DISCONNECT_DEVICES = 0x0069;
        public const ushort BEACON_DISCONNECT_DEVICES_COMPLETED = 0x006a;

        public const ushort GATEWAY_GET_API_VERSION = 0x006D;

        /// <summary>
        /// Like the relay group, this reply uses a suffix of its own, _RESPONSE, and is the next
        /// value after its request.
        /// </summary>
        public const ushort GATEWAY_GET_API_VERSION_RESPONSE = 0x006E;

        public const ushort DEVICE_GET_FUNCTIONALITY = 0x006F;
        public const ushort DEVICE_GET_FUNCTIONALITY_COMPLETED = 0x0070;
        
        /// <summary>
        /// Get the configuration of all device's GPIO pins.
        /// </summary>
        public const ushort DEVICE_GPIO_CONFIG_GET = 0x0071;
        public const ushort DEVICE_GPIO_CONFIG_GET_COMPLETED = 0x0072;
        public const ushort DEVICE_GPIO_LEVEL_GET = 0x0073;
        public const ushort DEVICE_GPIO_LEVEL_GET_COMPLETED = 0x0074;
        public const ushort DEVICE_GPIO_SET = 0x0075;
        public const ushort DEVICE_GPIO_SET_COMPLETED = 0x0076;

        /// <summary>
        /// The extended node query has its own pair, 0x0077 and 0x0078, separate from
        /// NETWORKTREE_GET_NODES at 0x002F and 0x0030, so a receiver can tell the two forms apart
        /// by id alone.
        /// </summary>
        public const ushort NETWORKTREE_GET_NODES_EXTENDED = 0x0077;
        public const ushort NETWORKTREE_GET_NODES_COMPLETED_EXTENDED = 0x0078;

        // Events
        public const ushort MESSAGE_SENT = 0x01F4;
        /// <summary>
        /// The event block starts at 0x01F4, which is 500, above the highest request id in the low
        /// block, 0x0078; a test such as value &gt;= 0x01F4 does not mark events only, though,
        /// since ALARM_COUNTER_GET and the DEVICE_PROPERTY_* request ids also lie in this range.
        /// </summary>
        public const ushort MESSAGE_DELIVERED = 0x01F5;
        public const ushort MESSAGE_DELIVERY_FAILED = 0x01F6;
        public const ushort MESSAGE_READ = 0x01F7;
        /// <summary>
        /// Alarm clearing is spread over an acknowledgement id and outcome ids: ALARM_CLEAR_SENT
        /// 0x01F8, then ALARM_RAISED, ALARM_CLEARED and ALARM_CLEARING_FAILED at 0x01F9 to 0x01FB.
        /// </summary>
        public const ushort ALARM_CLEAR_SENT = 0x01F8;
        public const ushort ALARM_RAISED = 0x01F9;
        public const ushort ALARM_CLEARED = 0x01FA;
        public const ushort ALARM_CLEARING_FAILED = 0x01FB;
        public const ushort DEVICE_SIGNAL_UPDATED = 0x01FC;
        public const ushort DEVICE_BATTERY_UPDATED = 0x01FD;
        public const ushort BEACON_SIGNAL_UPDATED = 0x01FE;
        public const ushort BEACON_BATTERY_UPDATED = 0x01FF;
        public const ushort BEACON_CONNECTED = 0x0200;
        public const ushort BEACON_DISCONNECTED = 0x0201;
        public const ushort DEVICE_PROFILE_UPDATED = 0x0202;
        public const ushort DEVICE_PROFILE_UPDATE_FAILED = 0x0203;
        public const ushort DEVICE_USAGE_UPDATED = 0x0204;
        public const ushort DEVICE_PRESSURE_READING_UPDATED = 0x0205;
        public const ushort DEVICE_TEMPERATURE_READING_UPDATED = 0x0206;
        public const ushort DEVICE_CONNECTED = 0x0207;
        public const ushort DEVICE_DISCONNECTED = 0x0208;
        public const ushort GATEWAY_CONNECTED = 0x0209;
        public const ushort GATEWAY_DISCONNECTED = 0x020A;
        public const ushort DEVICE_LIGHT_SWITCHED_ON = 0x020B;
        public const ushort DEVICE_LIGHT_SWITCH_ON_FAILED = 0x020C;
        public const ushort DEVICE_LIGHT_SWITCHED_OFF = 0x020D;
        public const ushort DEVICE_LIGHT_SWITCH_OFF_FAILED = 0x020E;
        public const ushort DEVICE_BUTTON_PRESSED = 0x020F;
        public const ushort DEVICE_SCAN_WINDOW_UPDATED = 0x0210;
        /// <summary>
        /// Ids of one operation are not always adjacent: DEVICE_SCAN_WINDOW_UPDATED is 0x0210 and
        /// its failure 0x0211, while DEVICE_SCAN_WINDOW_UPDATE_SENT is 0x0230.
        /// </summary>
        public const ushort DEVICE_SCAN_WINDOW_UPDATE_FAILED = 0x0211;
        public const ushort DEVICE_ACCELERATION_VECTOR_UPDATED = 0x0212;
        public const ushort DEVICE_HUMIDITY_READING_UPDATED = 0x0213;

        /// <summary>
        /// Emitted when Gnss signal is being localized.
        /// </summary>
        public const ushort DEVICE_GNSS_READING_UPDATED = 0x0214;

        /// <summary>
        /// Select active antenna,
        /// </summary>
        public const ushort DEVICE_SELECT_ANTENNA_SENT = 0x0215;
        public const ushort DEVICE_SELECT_ANTENNA_SUCCEED = 0x0216;
        public const ushort DEVICE_SELECT_ANTENNA_FAILED = 0x0217;

        // Riser
        public const ushort RISER_MODE_UPDATED = 0x0218;
        public const ushort RISER_MODE_UPDATE_FAILED = 0x0219;

        public const ushort RISER_ANGLE_UPDATED = 0x021A;

        public const ushort RISER_MODE_STATISTICS_UPDATED = 0x021B;

        public const ushort RISER_UPTIME_UPDATED = 0x021C;

        public const ushort RISER_G_COUNT_UPDATED = 0x021D;

        public const ushort RISER_G_COUNT_GET_FAILED = 0x021E;

        public const ushort DEVICE_BATTERY_VOLTAGE_UPDATED = 0x021F;

        public const ushort DEVICE_MODE_UPDATED = 0x0220;
        public const ushort DEVICE_MODE_UPDATE_FAILED = 0x0221;

        /// <summary>
        /// Here the failure id, 0x0226, comes before the success id, 0x0227, whereas the relay
        /// events put success first (RELAY_ENTRY_ADDED 0x0237, RELAY_ENTRY_ADD_FAILED 0x0238), so
        /// one outcome id cannot be derived from the other by adding or subtracting one.
        /// </summary>
        public const ushort DEVICE_PRIORITY_ON_FAILED = 0x0226;
        public const ushort DEVICE_PRIORITY_ON_SUCCEED = 0x0227;

        // Event emitted when a disconnection failed due to tag unsupporting
        // During this release following messages are supported and deprecated
        public const ushort BEACON_DEVICES_DISCONNECTION_FAILED = 0x0228;
        // Event emitted when a disconnection succeeded
        public const ushort BEACON_DEVICES_DISCONNECTED = 0x0229;

        public const ushort DEVICE_NOISE_LEVEL_READING_UPDATED = 0x022B;

        public const ushort DEVICE_CO2_LEVEL_READING_UPDATED = 0x022C;

        public const ushort DEVICE_HALL_EFFECT_STATUS_UPDATED = 0x022D;

        public const ushort MODEL_NUMBER_UPDATED = 0x022F;

        public const ushort DEVICE_SCAN_WINDOW_UPDATE_SENT = 0x0230;

        public const ushort DEVICE_GPIO_CONFIG_UPDATED = 0x0231;

        public const ushort DEVICE_GPIO_LEVEL_UPDATED = 0x0232;

        public const ushort DEVICE_GPIO_SET_FAILED = 0x0233;

        public const ushort DEVICE_GPIO_SET_SUCCEED = 0x0234;

        public const ushort RELAY_ENTRIES_RECEIVED = 0x0235;

        public const ushort RELAY_ENTRIES_RECEIVE_FAILED = 0x0236;

        public const ushort RELAY_ENTRY_ADDED = 0x0237;

        public const ushort RELAY_ENTRY_ADD_FAILED = 0x0238;

        public const ushort RELAY_ENTRY_REMOVED = 0x0239;

        public const ushort RELAY_ENTRY_REMOVE_FAILED = 0x023A;
        
        public const ushort RELAY_SET_STATE_SUCCEED = 0x023B;

        public const ushort RELAY_SET_STATE_FAILED = 0x023C;

        public const ushort RELAY_ACTIVATED = 0x023D;

        /// <summary>
        /// Setting a lock uses three consecutive ids, SENT 0x023E, SUCCEED 0x023F and FAILED
        /// 0x0240, while DEVICE_LOCK_UPDATED sits apart at 0x0244.
        /// </summary>
        public const ushort DEVICE_SET_LOCK_SENT = 0x023E;

        public const ushort DEVICE_SET_LOCK_SUCCEED = 0x023F;

        public const ushort DEVICE_SET_LOCK_FAILED = 0x0240;

        public const ushort ALARM_COUNTER_UPDATED = 0x0241;

        /// <summary>
        /// A request and its reply placed inside the event block: ALARM_COUNTER_GET 0x0242 is
        /// followed by ALARM_COUNTER_GET_COMPLETED 0x0243, in the request-then-reply pattern of the
        /// low block.
        /// </summary>
        public const ushort ALARM_COUNTER_GET = 0x0242;

        public const ushort ALARM_COUNTER_GET_COMPLETED = 0x0243;

        public const ushort DEVICE_LOCK_UPDATED = 0x0244;

        public const ushort DEVICE_HEARTBEAT_REPORTED = 0x0245;
        
        /// <summary>
        /// The property block starts at 0x0258, which is 600: get and plural get are
        /// request/response pairs (0x0258 to 0x025B), while write and read each add COMPLETE and
        /// FAILED ids after their response (0x025C to 0x025F and 0x0261 to 0x0264), with UPDATED
        /// and CHANGED as separate ids.
        /// </summary>
        public const ushort DEVICE_PROPERTY_GET_REQUEST = 0x0258;
        public const ushort DEVICE_PROPERTY_GET_RESPONSE = 0x0259;
        public const ushort DEVICE_PROPERTIES_GET_REQUEST = 0x025A;
        public const ushort DEVICE_PROPERTIES_GET_RESPONSE = 0x025B;
        public const ushort DEVICE_PROPERTY_WRITE_REQUEST = 0x025C;
        public const ushort DEVICE_PROPERTY_WRITE_RESPONSE = 0x025D;
        public const ushort DEVICE_PROPERTY_WRITE_COMPLETE = 0x025E;
        public const ushort DEVICE_PROPERTY_WRITE_FAILED = 0x025F;
        public const ushort DEVICE_PROPERTY_UPDATED = 0x0260;
        public const ushort DEVICE_PROPERTY_READ_REQUEST = 0x0261;
        public const ushort DEVICE_PROPERTY_READ_RESPONSE = 0x0262;
        public const ushort DEVICE_PROPERTY_READ_COMPLETE = 0x0263;
        public const ushort DEVICE_PROPERTY_READ_FAILED = 0x0264;
        public const ushort DEVICE_PROPERTY_CHANGED = 0x0265;
    }
}
