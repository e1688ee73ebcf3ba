/*
 * Declares the operations offered by a Belretor client. They cover connection lifecycle and health
 * (Connect, Disconnect, IsDead, IsHealthy, LastDeath), lookups of devices, beacons and network
 * nodes, alarm handling, device properties and priority, antenna and scan-window settings, and
 * relay entries. Most calls are asynchronous. Most of them carry a logDec or requester string next
 * to their real arguments.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.Common;
using Microsoft.Extensions.Caching.Memory;
using Newtonsoft.Json;
using Veltelio.UnityWebService.Client;

namespace Veltelio.IndoorPositioning.BelretorClient;
public interface IBelretorClient
{
    Task<Alarm> GetAlarm(string logDec, string trackerId);
    bool UsingBelretor { get; set; }

    DateTime? Initialized { get; }

    bool IsDead { get; }

    bool IsHealthy { get; }

    DateTime LastDeath { get; }

    /// <summary>
    /// windowSize is a byte, so it ranges from 0 to 255; the result is nullable.
    /// </summary>
    Task<byte?> SetBeaconScanWindow(string beaconId, byte windowSize, string requester, bool throwErrors);

    Task<Device[]> GetDevices(string logDec);

    Task<GetAntennaResponse> GetAntenna(string beaconUpdateAntennaGet, string key);

    Task<AntennaType?> SelectAntenna(string beaconId, AntennaType antennaType, string requester, bool throwErrors);

    void Disconnect();

    void Connect();

    Task RequestExistingAlarms();

    Task SetDevicePriority(string trackerId, bool priority, string logDec, bool waitForConnection);

    Task<AlarmClearResult> ClearAlarm(string trackerId, string requester);

    Task<DevicePriority> GetDevicePriority(string id, string logDec);

    Task<SetDevicePropertyResponse> SetDeviceProperty(string logDec, string trackerId, string property, byte[] value);

    Task<List<RelayEntry>> GetRelayEntries(string beaconId, string requester);

    Task<SetRelayStateSucceed> SetRelayState(string relayId, RelayState relayState, string requester);

    /// <summary>
    /// An entry is addressed by the same identifier-plus-type pair that AddRelayEntry takes.
    /// </summary>
    Task<RelayEntryRemoved> RemoveRelayEntry(string relayId, ulong relayEntryIdentifier, RelayEntryType type, string requester);

    /// <summary>
    /// Each radius action is a RelayState bit mask, so Relay1|Relay2 gives 0xC0 and names the first
    /// two relays. signalRadius is an sbyte, which limits it to -128 through 127.
    /// </summary>
    Task<RelayEntryAdded> AddRelayEntry(string relayId, ulong relayEntryIdentifier, RelayEntryType type, sbyte signalRadius, byte priority, TimeSpan onEnterRadiusDelay, RelayState onEnterRadiusAction, TimeSpan onLeaveRadiusDelay, RelayState onLeaveRadiusAction, string requester);
    Task<NetworkNode[]> GetNetworkNodes(string logDec);
    Task<BelretorBeacon[]> GetBeacons(string logDec);
    Task SendTextToTracker(string id, string text);
    Task<BelretorBeacon> GetBeacon(string logDec, string Id);
    Task<Device> GetDevice(string logDec, string Id);
    Task<GetDevicePropertiesResponse> GetDeviceProperties(string logDec, string Id);
    Task<DeviceModeUpdated> SwitchDeviceMode(string deviceIdString, DeviceMode mode, string logDec);
    Task<DevicesDisconnected> DisconnectDevices(string beaconId, string logDec);
    Task<GetLockResponse> GetLock(string logDec, string id);
    Task<ReadDevicePropertyResult> ReadDeviceProperty(string requester, string deviceMac, string propertyId);
}
