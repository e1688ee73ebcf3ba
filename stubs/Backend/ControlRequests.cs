// The stand-in backend's answers to relay, device property and device functionality requests
// computed from the BackendStore; a change is kept in the store and announced
// to the subscriptions, the way a device would confirm it.
using System;
using System.Linq;
using Belretor.RENTEVAN.Protocol.Client.Dto;
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.Protocol.Core;
using Belretor.RENTEVAN.Protocol.Core.Dto;
using Belretor.RENTEVAN.Protocol.Core.Protocol;

namespace Stubs.Backend
{
    public static class ControlRequests
    {
        // Status codes of the answers (the API client's result enums).
        private const byte Success = 0, DeviceNotFound = 1, NotConnected = 2, Error = 4;
        private const int ScanWindow = 0, Antenna = 1, Lock = 2;

        public static void Register(BackendServer server)
        {
            var store = server.Store;

            // relays (beacons with a relay); the entry type travels in the metadata.
            server.Handle(ClientMessageId.RELAY_ENTRIES_GET, (s, r) =>
            {
                var request = server.Serializer.Deserialize<ClientRelayDtos.GetRelayEntries>(r.Data, out var metadata);
                var type = EntryType(metadata);
                if (store.Beacon(request.RelayId)?.Connected != true)
                    return server.Reply(r, ClientMessageId.RELAY_ENTRIES_GET_RESULT, new ClientRelayDtos.GetRelayEntriesResult(request.RelayId, null, NotConnected, "Relay is not connected."));

                var entries = store.RelayEntries.Where(e => e.RelayId == request.RelayId
                    && (request.RelayEntryIdentifier == null || e.EntryId == request.RelayEntryIdentifier) && (type == null || e.Priority >> 4 == type));
                return server.Reply(r, ClientMessageId.RELAY_ENTRIES_GET_RESULT, new ClientRelayDtos.GetRelayEntriesResult(request.RelayId,
                    entries.Select(e => new ClientRelayDtos.RelayEntry(e.RelayId, e.EntryId, e.SignalRadius, e.Priority, e.OnEnterDelay, e.OnEnterAction, e.OnLeaveDelay, e.OnLeaveAction)).ToArray(),
                    Success, null));
            });
            server.Handle(ClientMessageId.RELAY_ENTRY_ADD, (s, r) =>
            {
                var a = server.Read<ClientRelayDtos.AddRelayEntry>(r);
                if (store.Beacon(a.RelayId)?.Connected != true)
                {
                    server.Push(ClientMessageId.RELAY_ENTRY_ADD_FAILED, SubscriptionEventType.RelayEntryAddFailed, new ClientRelayDtos.RelayEntryAddFailed(a.RelayId, a.RelayEntryIdentifier, NotConnected));
                    return server.Reply(r, ClientMessageId.RELAY_ENTRY_ADD_RESULT, new ClientRelayDtos.AddRelayEntryResult(a.RelayId, a.RelayEntryIdentifier, NotConnected, "Relay is not connected."));
                }

                store.RelayEntries.RemoveAll(e => e.RelayId == a.RelayId && e.EntryId == a.RelayEntryIdentifier && e.Priority >> 4 == a.Priority >> 4);
                store.RelayEntries.Add(new StoredRelayEntry
                {
                    RelayId = a.RelayId, EntryId = a.RelayEntryIdentifier, SignalRadius = a.SignalRadius, Priority = a.Priority,
                    OnEnterDelay = a.OnEnterRadiusDelay, OnEnterAction = a.OnEnterRadiusAction, OnLeaveDelay = a.OnLeaveRadiusDelay, OnLeaveAction = a.OnLeaveRadiusAction
                });
                server.Push(ClientMessageId.RELAY_ENTRY_ADDED, SubscriptionEventType.RelayEntryAdded, new ClientRelayDtos.RelayEntryAdded(a.RelayId, a.RelayEntryIdentifier));
                return server.Reply(r, ClientMessageId.RELAY_ENTRY_ADD_RESULT, new ClientRelayDtos.AddRelayEntryResult(a.RelayId, a.RelayEntryIdentifier, Success, null));
            });
            server.Handle(ClientMessageId.RELAY_ENTRY_REMOVE, (s, r) =>
            {
                var request = server.Serializer.Deserialize<ClientRelayDtos.RemoveRelayEntry>(r.Data, out var metadata);
                var type = EntryType(metadata);
                var removed = store.RelayEntries.RemoveAll(e => e.RelayId == request.RelayId && e.EntryId == request.RelayEntryIdentifier && (type == null || e.Priority >> 4 == type));
                if (removed == 0)
                {
                    server.Push(ClientMessageId.RELAY_ENTRY_REMOVE_FAILED, SubscriptionEventType.RelayEntryRemoveFailed, new ClientRelayDtos.RelayEntryRemoveFailed(request.RelayId, request.RelayEntryIdentifier, Error));
                    return server.Reply(r, ClientMessageId.RELAY_ENTRY_REMOVE_RESULT, new ClientRelayDtos.RemoveRelayEntryResult(request.RelayId, request.RelayEntryIdentifier, Error, "No such relay entry."));
                }

                server.Push(ClientMessageId.RELAY_ENTRY_REMOVED, SubscriptionEventType.RelayEntryRemoved, new ClientRelayDtos.RelayEntryRemoved(request.RelayId, request.RelayEntryIdentifier));
                return server.Reply(r, ClientMessageId.RELAY_ENTRY_REMOVE_RESULT, new ClientRelayDtos.RemoveRelayEntryResult(request.RelayId, request.RelayEntryIdentifier, Success, null));
            });
            server.Handle(ClientMessageId.RELAY_SET_STATE, (s, r) =>
            {
                var request = server.Read<ClientRelayDtos.SetRelayState>(r);
                var relay = store.Beacon(request.RelayId);
                if (relay?.Connected != true)
                {
                    server.Push(ClientMessageId.RELAY_SET_STATE_FAILED, SubscriptionEventType.RelaySetStateFailed, new ClientRelayDtos.SetRelayStateFailed(request.RelayId, request.State, NotConnected));
                    return server.Reply(r, ClientMessageId.RELAY_SET_STATE_RESULT, new ClientRelayDtos.SetRelayStateResult(NotConnected, "Relay is not connected."));
                }

                relay.RelayState = request.State;
                server.Push(ClientMessageId.RELAY_SET_STATE_SUCCEED, SubscriptionEventType.RelaySetStateSucceed, new ClientRelayDtos.SetRelayStateSucceed(relay.Id, relay.RelayState));
                return server.Reply(r, ClientMessageId.RELAY_SET_STATE_RESULT, new ClientRelayDtos.SetRelayStateResult(Success, null));
            });

            // device properties: ids and values are kept as hex in the store.
            server.Handle(ClientMessageId.DEVICE_PROPERTY_GET_REQUEST, (s, r) =>
            {
                var request = server.Read<ClientDevicePropertyDtos.GetDevicePropertyRequest>(r);
                var device = store.DeviceOrBeacon(request.DeviceId);
                string value = null;
                var status = device == null ? DeviceNotFound : device.Properties.TryGetValue(Hex(request.Property), out value) ? Success : 3;
                return server.Reply(r, ClientMessageId.DEVICE_PROPERTY_GET_RESPONSE, new ClientDevicePropertyDtos.GetDevicePropertyResponse(request.DeviceId, request.Property, value == null ? null : Convert.FromHexString(value), status));
            });
            server.Handle(ClientMessageId.DEVICE_PROPERTIES_GET_REQUEST, (s, r) =>
            {
                var request = server.Read<ClientDevicePropertyDtos.GetDevicePropertiesRequest>(r);
                var device = store.DeviceOrBeacon(request.DeviceId);
                var properties = device?.Properties.Select(p => new ClientDevicePropertyDtos.DeviceProperty(Convert.FromHexString(p.Key), Convert.FromHexString(p.Value))).ToArray();
                return server.Reply(r, ClientMessageId.DEVICE_PROPERTIES_GET_RESPONSE, new ClientDevicePropertyDtos.GetDevicePropertiesResponse(request.DeviceId, properties, device == null ? DeviceNotFound : Success));
            });
            server.Handle(ClientMessageId.DEVICE_PROPERTY_READ_REQUEST, (s, r) =>
            {
                var request = server.Read<ClientDevicePropertyDtos.ReadDevicePropertyRequest>(r);
                var device = store.DeviceOrBeacon(request.DeviceId);
                if (device == null)
                    return server.Reply(r, ClientMessageId.DEVICE_PROPERTY_READ_RESPONSE, new ClientDevicePropertyDtos.ReadDevicePropertyResponse(DeviceNotFound));
                if (!device.Connected)
                    return server.Reply(r, ClientMessageId.DEVICE_PROPERTY_READ_RESPONSE, new ClientDevicePropertyDtos.ReadDevicePropertyResponse(2));

                // The device answers the read with the value it holds, or fails it.
                if (device.Properties.TryGetValue(Hex(request.Property), out var value))
                    server.Push(ClientMessageId.DEVICE_PROPERTY_READ_COMPLETE, SubscriptionEventType.DevicePropertyReadComplete,
                        new ClientDevicePropertyDtos.ReadDevicePropertyComplete(device.Id, request.Property, Convert.FromHexString(value)));
                else
                    server.Push(ClientMessageId.DEVICE_PROPERTY_READ_FAILED, SubscriptionEventType.DevicePropertyReadFailed,
                        new ClientDevicePropertyDtos.ReadDevicePropertyFailed(device.Id, request.Property, 1, 0));
                return server.Reply(r, ClientMessageId.DEVICE_PROPERTY_READ_RESPONSE, new ClientDevicePropertyDtos.ReadDevicePropertyResponse(Success));
            });
            server.Handle(ClientMessageId.DEVICE_PROPERTY_WRITE_REQUEST, (s, r) =>
            {
                var request = server.Read<ClientDevicePropertyDtos.WriteDevicePropertyRequest>(r);
                var device = store.DeviceOrBeacon(request.DeviceId);
                var status = device == null ? DeviceNotFound : !device.Connected ? 2 : Success;
                if (status == Success)
                {
                    var key = Hex(request.Property);
                    device.Properties.TryGetValue(key, out var old);
                    device.Properties[key] = Hex(request.Value);
                    server.Push(ClientMessageId.DEVICE_PROPERTY_WRITE_COMPLETE, SubscriptionEventType.DevicePropertyWriteComplete, new ClientDevicePropertyDtos.WriteDevicePropertyComplete(device.Id, request.Property));
                    server.Push(ClientMessageId.DEVICE_PROPERTY_UPDATED, SubscriptionEventType.DevicePropertyUpdated, new ClientDevicePropertyDtos.DevicePropertyUpdated(device.Id, request.Property, request.Value));
                    if (old != device.Properties[key])
                        server.Push(ClientMessageId.DEVICE_PROPERTY_CHANGED, SubscriptionEventType.DevicePropertyChanged, new ClientDevicePropertyDtos.DevicePropertyChanged(device.Id, request.Property, request.Value));
                }

                return server.Reply(r, ClientMessageId.DEVICE_PROPERTY_WRITE_RESPONSE, new ClientDevicePropertyDtos.WriteDevicePropertyResponse(request.DeviceId, request.Property, status));
            });

            // device functionality: scan window, antenna, lock.
            server.Handle(ClientMessageId.DEVICE_GET_FUNCTIONALITY, (s, r) =>
            {
                var request = server.Read<ClientDeviceFunctionalityDtos.GetDeviceFunctionality>(r);
                var device = store.DeviceOrBeacon(request.DeviceId);
                if (device?.Connected != true)
                    return server.Reply(r, ClientMessageId.DEVICE_GET_FUNCTIONALITY_COMPLETED, new ClientDeviceFunctionalityDtos.GetDeviceFunctionalityResponse(request.DeviceId, request.Functionality, null, NotConnected));

                byte? value = request.Functionality == ScanWindow ? device.ScanWindow : request.Functionality == Antenna ? device.Antenna : request.Functionality == Lock ? device.Lock : (byte?)null;
                return server.Reply(r, ClientMessageId.DEVICE_GET_FUNCTIONALITY_COMPLETED,
                    new ClientDeviceFunctionalityDtos.GetDeviceFunctionalityResponse(device.Id, request.Functionality, value, value == null ? Error : Success));
            });
            server.Handle(ClientMessageId.DEVICE_SET_FUNCTIONALITY, (s, r) =>
            {
                var request = server.Read<ClientDeviceFunctionalityDtos.SetDeviceFunctionality>(r);
                var device = store.DeviceOrBeacon(request.DeviceId);
                if (device?.Connected != true)
                    return DeviceRequests.Completed(server, r, ClientMessageId.DEVICE_SET_FUNCTIONALITY_COMPLETED, NotConnected, "The device is not connected.");
                if (request.Value == null || request.Value.Length == 0 || request.Functionality > Lock)
                    return DeviceRequests.Completed(server, r, ClientMessageId.DEVICE_SET_FUNCTIONALITY_COMPLETED, Error, $"Functionality {request.Functionality} needs a value.");

                var value = request.Value[0];
                switch (request.Functionality)
                {
                    case ScanWindow:
                        server.Push(ClientMessageId.DEVICE_SCAN_WINDOW_UPDATE_SENT, SubscriptionEventType.DeviceScanWindowUpdateSent, new ClientDeviceFunctionalityDtos.ScanWindowUpdateSent(device.Id, value));
                        device.ScanWindow = value;
                        server.Push(ClientMessageId.DEVICE_SCAN_WINDOW_UPDATED, SubscriptionEventType.DeviceScanWindowUpdated, new ClientDeviceFunctionalityDtos.ScanWindowUpdated(device.Id, value));
                        break;
                    case Antenna:
                        server.Push(ClientMessageId.DEVICE_SELECT_ANTENNA_SENT, SubscriptionEventType.DeviceSelectAntennaSent, new ClientDeviceFunctionalityDtos.SelectAntennaSent(device.Id, value));
                        device.Antenna = value;
                        server.Push(ClientMessageId.DEVICE_SELECT_ANTENNA_SUCCEED, SubscriptionEventType.DeviceSelectAntennaSucceed, new ClientDeviceFunctionalityDtos.SelectAntennaSucceed(device.Id, value));
                        break;
                    default:
                        var multicast = request.Value.Length > 1 && request.Value[1] != 0;
                        server.Push(ClientMessageId.DEVICE_SET_LOCK_SENT, SubscriptionEventType.DeviceSetLockSent, new ClientDeviceFunctionalityDtos.SetLockSent(device.Id, value, multicast));
                        device.Lock = value;
                        server.Push(ClientMessageId.DEVICE_SET_LOCK_SUCCEED, SubscriptionEventType.DeviceSetLockSucceed, new ClientDeviceFunctionalityDtos.SetLockSucceed(device.Id, value, multicast));
                        server.Push(ClientMessageId.DEVICE_LOCK_UPDATED, SubscriptionEventType.DeviceLockUpdated, new ClientDeviceFunctionalityDtos.LockUpdated(device.Id, value));
                        break;
                }

                return DeviceRequests.Completed(server, r, ClientMessageId.DEVICE_SET_FUNCTIONALITY_COMPLETED, Success, null);
            });
        }

        private static int? EntryType(MetadataDto metadata)
        {
            if (metadata?.Items != null && metadata.Items.TryGetValue(MetadataItemKeys.RelayEntryType, out var item))
                return Convert.ToInt32(item.Value);
            return null;
        }

        private static string Hex(byte[] bytes) => Convert.ToHexString(bytes ?? new byte[0]);
    }
}
