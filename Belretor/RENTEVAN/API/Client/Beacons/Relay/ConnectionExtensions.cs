using System.Threading.Tasks;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.Beacons.Relay
{
    /// <summary>
    /// Relay operations are exposed as extensions on IBackendConnection. The entry type travels in
    /// metadata under the key "RelayEntryType" rather than as a request field.
    /// </summary>
    public static class ConnectionExtensions
    {
        /// <summary>
        /// Sets the state of a relay.
        /// </summary>
        /// <param name="connection">Device connection to the Belretor back end.</param>
        /// <param name="relayId">Identifier of a relay to set the state of.</param>
        /// <param name="state">State represents the digital output line state of the relay that this API request is sent.</param>
        /// <param name="metadata">Optional metadata.</param>
        /// <returns>
        /// Returns Success if the successful response is received. 
        /// Note, it does not guarantee the state change of the relay,
        /// since a different application may request a different state within the same instant. 
        /// This event occurs in the following order (failure of the previous step ends the procedure)
        ///  - Time since the last request was less than 200ms: Returns Failure(TooShortTime) event.
        ///  - An other request is already in progress: Returns Failure(AlreadyPending) event.
        ///  - Proxy is not connected to the API: Returns Failure(NotConnected) event.
        ///  - Proxy accepted the request: Return Success event.
        /// </returns>
		public static Task<SetRelayStateResponse> SetRelayState(this IBackendConnection connection, DeviceId relayId, RelayState state, Metadata metadata = null)
        {
            return connection.SendRequest<SetRelayStateRequest, SetRelayStateResponse>(new SetRelayStateRequest(relayId, state, metadata));
        }

        /// <summary>
        /// Fetches all relay entries from the relay.
        /// </summary>
        /// <param name="connection">Device connection to the Belretor back end.</param>
        /// <param name="relayId">Identifier of a relay.</param>
        /// <param name="relayEntryType">Optional type of entries to list. Pass null to list all entries.</param>
        /// <param name="relayEntryIdentifier">Optional identifier of a particular entry. If none provided (pass null), all entries will be listed.</param>
        /// <param name="metadata">Optional metadata.</param>
        /// <returns>
        /// Response message with all relay entries, if any and success was true.
        /// </returns>
        public static Task<GetRelayEntriesResponse> RequestRelayEntries(this IBackendConnection connection, DeviceId relayId, RelayEntryType? relayEntryType = null, ulong? relayEntryIdentifier = null, Metadata metadata = null)
        {
            // The entry type is added to metadata only when given. Leaving it null omits the key,
            // which lists entries of all types.
            if (relayEntryType != null)
            {
                // Metadata is created only when needed. A caller-supplied Metadata instance is
                // changed in place, so reusing it carries the key into the next call.
                if (metadata == null) metadata = new Metadata();
                // The enum is cast to byte and then to int before being stored, so the value sent
                // is the enum's byte value widened to int.
                metadata.Add(nameof(RelayEntryType), MetadataItem.Create((int)(byte)relayEntryType.Value));
            }
            return connection.SendRequest<GetRelayEntriesRequest, GetRelayEntriesResponse>(new GetRelayEntriesRequest(relayId, relayEntryIdentifier, metadata));
        }

        /// <summary>
        /// Create relay entry that will instruct relay to change state based on proximity to a device.
        /// </summary>
        /// <param name="connection">Device connection to the Belretor back end.</param>
        /// <param name="relayId">Identifier of a relay where entry will be created.</param>
        /// <param name="deviceId">Identifier of a device to monitor.</param>
        /// <param name="signalRadius">
        /// How far a beacon should be from the relay to treat it as 'in range'.
        /// For checking if the asset moved only a small distance from the chosen relay, use -50 dBm for better accuracy.
        /// For an asset that only moved out of the range of the nearest relay i.e. still close enough to other relays, 
        /// use -80dBm where accuracy should still be accurate enough in most cases (-60dBm is somewhere in between). 
        /// Setting this value higher (less negative) such as -90dBm will result in beacon going only by the Geofence event.
        /// </param>
        /// <param name="priority">
        /// Indicates whether this particular entry has priority over other entries. 
        /// Relay entries can be distinguished to ones that come from devices, from groups and from positioning groups. 
        /// By default a device that comes from a device has priority over entries from different sources (relay is prioritising accurate proximity). 
        /// This byte allows to tell the relay that a positioning group should have priority over a device entry, 
        /// or that group entry has priority over a position group entry or even device entry, etc. 
        /// The higher priority value wins if multiple relay entries have beacon affect a relay at the same time.
        /// </param>
        /// <param name="onEnterRadiusDelay">How long should wait before performing an action on enter in proximity. Maximum is 512ms.</param>
        /// <param name="onEnterRadiusAction">What should happen to the relay when beacon gets into proximity.</param>
        /// <param name="onLeaveRadiusDelay">How long should wait before performing an action on leave away. Maximum is 512ms.</param>
        /// <param name="onLeaveRadiusAction">What should happen to the relay when beacon gets away from proximity.</param>
        /// <param name="metadata">Optional metadata.</param>
        /// <returns>
        /// Returns Success event when device successfully updates its relay entry. If success is determined as false than RelayEntryIdentifier will be zero.
        /// This event occurs in the following order (failure of the previous step ends the procedure)
        ///  - Device has not accepted the request: Return Failure(NotConnected) event.
        ///  - Time since the last command was less than 10 ms: Returns Failure(TooLittleTimeSinceLastRequest) event.
        ///  - Device accepted the request: Return Success event.
        /// </returns>
        public static Task<AddRelayEntryResponse> AddDeviceRelayEntry(this IBackendConnection connection, DeviceId relayId, DeviceId deviceId, sbyte signalRadius, byte priority, System.TimeSpan onEnterRadiusDelay, RelayState onEnterRadiusAction, System.TimeSpan onLeaveRadiusDelay, RelayState onLeaveRadiusAction, Metadata metadata = null)
        {
            // The device id itself, converted to ulong, becomes the entry identifier, so one relay
            // holds at most one device entry per device.
            return connection.SendRequest<AddRelayEntryRequest, AddRelayEntryResponse>(new AddRelayEntryRequest(relayId, deviceId.ToULong(), signalRadius, priority, onEnterRadiusDelay, onEnterRadiusAction, onLeaveRadiusDelay, onLeaveRadiusAction, metadata));
        }

        /// <summary>
        /// Create relay entry that will instruct relay to change state based on proximity to a group of devices instead of a specific one.
        /// </summary>
        /// <param name="connection">Device connection to the Belretor back end.</param>
        /// <param name="relayId">Identifier of a relay where entry will be created.</param>
        /// <param name="siteId">Identifier of a site to monitor.</param>
        /// <param name="groupMask">Group mask to monitor.</param>
        /// <param name="signalRadius">
        /// How far a beacon should be from the relay to treat it as 'in range'.
        /// For checking if the asset moved only a small distance from the chosen relay, use -50 dBm for better accuracy.
        /// For an asset that only moved out of the range of the nearest relay i.e. still close enough to other relays, 
        /// use -80dBm where accuracy should still be accurate enough in most cases (-60dBm is somewhere in between). 
        /// Setting this value higher (less negative) such as -90dBm will result in beacon going only by the Geofence event.
        /// </param>
        /// <param name="priority">
        /// Indicates whether this particular entry has priority over other entries. 
        /// Relay entries can be distinguished to ones that come from devices, from groups and from positioning groups. 
        /// By default a device that comes from a device has priority over entries from different sources (relay is prioritising accurate proximity). 
        /// This byte allows to tell the relay that a positioning group should have priority over a device entry, 
        /// or that group entry has priority over a position group entry or even device entry, etc. 
        /// The higher priority value wins if multiple relay entries have beacon affect a relay at the same time.
        /// </param>
        /// <param name="onEnterRadiusDelay">How long should wait before performing an action on enter in proximity. Maximum is 512ms.</param>
        /// <param name="onEnterRadiusAction">What should happen to the relay when beacon gets into proximity.</param>
        /// <param name="onLeaveRadiusDelay">How long should wait before performing an action on leave away. Maximum is 512ms.</param>
        /// <param name="onLeaveRadiusAction">What should happen to the relay when beacon gets away from proximity.</param>
        /// <param name="metadata">Optional metadata.</param>
        /// <returns>
        /// Returns Success event when device successfully updates its relay entry. If success is determined as false than RelayEntryIdentifier will be zero.
        /// This event occurs in the following order (failure of the previous step ends the procedure)
        ///  - Device has not accepted the request: Return Failure(NotConnected) event.
        ///  - Time since the last command was less than 10 ms: Returns Failure(TooLittleTimeSinceLastRequest) event.
        ///  - Device accepted the request: Return Success event.
        /// </returns>
        public static Task<AddRelayEntryResponse> AddGroupRelayEntry(this IBackendConnection connection, DeviceId relayId, ushort siteId, uint groupMask, sbyte signalRadius, byte priority, System.TimeSpan onEnterRadiusDelay, RelayState onEnterRadiusAction, System.TimeSpan onLeaveRadiusDelay, RelayState onLeaveRadiusAction, Metadata metadata = null)
        {
            // The site id goes in the upper 32 bits and the group mask in the lower 32. For
            // example, site 3 with mask 0x5 gives 0x0000000300000005. Priority is offset by 16, so
            // a group entry with priority 2 is sent as 18. The cast to byte wraps for priorities
            // above 239, so 240 becomes 0.
            return connection.SendRequest<AddRelayEntryRequest, AddRelayEntryResponse>(new AddRelayEntryRequest(relayId, ((ulong)siteId << 32) + groupMask, signalRadius, (byte)(16 + priority), onEnterRadiusDelay, onEnterRadiusAction, onLeaveRadiusDelay, onLeaveRadiusAction, metadata));
        }

        /// <summary>
        /// Removes relay entry from the selected relay.
        /// </summary>
        /// <param name="connection">Device connection to the Belretor back end.</param>
        /// <param name="relayId">Identifier of a relay from where entry will be removed.</param>
        /// <param name="relayEntryType">Type of relay entry.</param>
        /// <param name="relayEntryIdentifier">Identifier of a particular entry.</param>
        /// <param name="metadata">Optional metadata.</param>
        /// <returns>Response to the request.</returns>
        public static Task<RemoveRelayEntryResponse> RemoveRelayEntry(this IBackendConnection connection, DeviceId relayId, RelayEntryType relayEntryType, ulong relayEntryIdentifier, Metadata metadata = null)
        {
            // Metadata must exist because the entry type is always sent for removal, unlike
            // listing, where it is optional.
            if (metadata == null)
            {
                metadata = new Metadata();
            }
            // Add is called on the caller's metadata. Passing one that already holds a
            // RelayEntryType key may fail or duplicate the key, depending on Metadata.Add.
            metadata.Add(nameof(RelayEntryType), MetadataItem.Create((int)(byte)relayEntryType));
			return connection.SendRequest<RemoveRelayEntryRequest, RemoveRelayEntryResponse>(new RemoveRelayEntryRequest(relayId, relayEntryIdentifier, metadata));
        }
    }
}
