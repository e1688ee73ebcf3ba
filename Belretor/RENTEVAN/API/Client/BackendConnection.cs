/*
 * Builds backend connections and tells each one how to translate the request and result types and
 * the stand-alone types the client works with. The short Create overloads only fill in defaults: a
 * fresh random connection id, no authentication token and ConnectionSettings.Default. They then
 * forward to the full overload, which checks its arguments and drives a ConnectionBuilder. That
 * builder receives ConfigureFormatterResolver as a callback, so this class supplies the formatter
 * table but the builder decides when to fill its resolver with it. The class has no fields, so
 * separate Create calls share nothing here.
 */
namespace Belretor.RENTEVAN.API.Client
{
    using System;
    using System.Net;
    using System.Reflection;
    using Belretor.RENTEVAN.API.Client.Alarms;
    using Belretor.RENTEVAN.API.Client.AlarmCounter;
    using Belretor.RENTEVAN.API.Client.Devices;
    using Belretor.RENTEVAN.API.Client.Devices.Buttons;
    using Belretor.RENTEVAN.API.Client.Devices.DeviceProperty;
    using Belretor.RENTEVAN.API.Client.Devices.DevicePriority;
    using Belretor.RENTEVAN.API.Client.Devices.Functionality;
    using Belretor.RENTEVAN.API.Client.Devices.Functionality.Antenna;
    using Belretor.RENTEVAN.API.Client.Devices.Functionality.Lock;
    using Belretor.RENTEVAN.API.Client.Devices.Functionality.ScanWindow;
    using Belretor.RENTEVAN.API.Client.Devices.Profiles;
    using Belretor.RENTEVAN.API.Client.Devices.Usage;
    using Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters;
    using Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters.Alarm;
    using Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters.AlarmCounter;
    using Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters.DeviceProperties;
    using Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters;
    using Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters.DeviceProperty;
    using Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters.Relay;
    using Belretor.RENTEVAN.API.Client.Messages;
    using Belretor.RENTEVAN.API.Client.Sensors.Pressure;
    using Belretor.RENTEVAN.API.Common;
    using Belretor.RENTEVAN.API.Common.Authentication;
    using Belretor.RENTEVAN.API.Core.Connection;
    using Belretor.RENTEVAN.API.Core.Formatters;
    using Belretor.RENTEVAN.Common.Utils;
    using Belretor.RENTEVAN.Common.Validation;

    /// <summary>
    /// Callers get back only the IBackendConnection interface, and every overload funnels into the
    /// one Create that does the checking and building.
    /// </summary>
    public static class BackendConnection
    {
        /// <summary>
        /// Simplest form: a new random id per call, no authentication, default settings and the
        /// version of this assembly. For example, two calls with the same endpoint give two
        /// connections whose ids differ, because Guid.NewGuid runs on each call.
        /// </summary>
        public static IBackendConnection Create(IPEndPoint endPoint)
        {
            return Create(Guid.NewGuid(), endPoint, null, ConnectionSettings.Default);
        }

        /// <summary>
        /// Keeps the caller's id instead of generating one, so the same id can be passed again on a
        /// later Create. The check on connectionId in the full overload still applies to it.
        /// </summary>
        public static IBackendConnection Create(Guid connectionId, IPEndPoint endPoint)
        {
            return Create(connectionId, endPoint, null, ConnectionSettings.Default);
        }

        /// <summary>
        /// The token is forwarded unchecked here and in the full overload. This overload differs
        /// from the token-less ones only in what reaches WithAuthentication.
        /// </summary>
        public static IBackendConnection Create(IPEndPoint endPoint, IAuthenticationToken authenticationToken)
        {
            return Create(Guid.NewGuid(), endPoint, authenticationToken, ConnectionSettings.Default);
        }

        /// <summary>
        /// Settings are not checked here. A null settings argument travels on and is caught by
        /// Ensure.NotNull in the full overload under the parameter name "settings".
        /// </summary>
        public static IBackendConnection Create(IPEndPoint endPoint, ConnectionSettings settings)
        {
            return Create(Guid.NewGuid(), endPoint, null, settings);
        }

        /// <summary>
        /// Combines a token with custom settings while still generating a fresh id. The arguments
        /// are reordered into the full overload's order, with the id first.
        /// </summary>
        public static IBackendConnection Create(IPEndPoint endPoint, IAuthenticationToken authenticationToken, ConnectionSettings settings)
        {
            return Create(Guid.NewGuid(), endPoint, authenticationToken, settings);
        }

        /// <summary>
        /// All other overloads end here. The version parameter is optional: only when it is null is
        /// the product version read from the assembly containing BackendConnection; any other
        /// string is used as given.
        /// </summary>
        public static IBackendConnection Create(Guid connectionId, IPEndPoint endPoint, IAuthenticationToken authenticationToken, ConnectionSettings settings, string version = null)
        {
            // The checks run before the builder is created, so a bad id, endpoint or settings
            // object stops the call before any connection is built. The token and version are left
            // unchecked because the shorter overloads pass null for them.
            Ensure.NotEmptyGuid(connectionId, "connectionId");
            Ensure.NotNull(endPoint, "endPoint");
            Ensure.NotNull(settings, "settings");

            // Each With call adds one piece, and Build comes last so that the id, token, settings,
            // formatter callback and version are all set first. ConfigureFormatterResolver is
            // passed as a method group and not called here, so its registrations run only when the
            // builder invokes it. Example: Create(endPoint) arrives here with a new Guid, a null
            // token and ConnectionSettings.Default, and the version falls back to the assembly
            // lookup.
            return new ConnectionBuilder(endPoint)
                    .WithId(connectionId)
                    .WithAuthentication(authenticationToken)
                    .WithSettings(settings)
                    .WithFormatterResolver(ConfigureFormatterResolver)
                    .WithVersion(version ?? ApplicationVersion.GetProductVersion(Assembly.GetAssembly(typeof(BackendConnection))))
                    .Build();
        }

        /// <summary>
        /// Fills the resolver that ConnectionBuilder hands over. Two forms appear:
        /// RegisterFormatterFor&lt;TRequest, TResult&gt; ties a request type to the type its answer
        /// is read into, while RegisterFormatterFor&lt;T&gt; registers one type with no paired
        /// result. Each call creates new formatter instances, so two resolvers filled by this
        /// method never share formatter objects.
        /// </summary>
        private static void ConfigureFormatterResolver(IFormatterResolver formatterResolver)
        {
            // The single-device request maps to Device, while the list and search requests both
            // map to Device[]. The result type alone does not tell these apart; each request type
            // has its own formatter.
            formatterResolver.RegisterFormatterFor<GetDevice, Device>(new GetDeviceFormatter());
            formatterResolver.RegisterFormatterFor<GetDevices, Device[]>(new GetDevicesFormatter());
            formatterResolver.RegisterFormatterFor<FindDevices, Device[]>(new FindDevicesFormatter());

            // Prefixes such as Beacons. and Zones. resolve against the enclosing
            // Belretor.RENTEVAN.API.Client namespace, not through the using directives at the top.
            formatterResolver.RegisterFormatterFor<Beacons.GetBeacon, Beacons.Beacon>(new GetBeaconFormatter());
            formatterResolver.RegisterFormatterFor<Beacons.GetBeacons, Beacons.Beacon[]>(new GetBeaconsFormatter());
            formatterResolver.RegisterFormatterFor<Beacons.FindBeacons, Beacons.Beacon[]>(new FindBeaconsFormatter());

            formatterResolver.RegisterFormatterFor<Zones.GetZone, Zones.Zone>(new GetZoneFormatter());
            formatterResolver.RegisterFormatterFor<Zones.GetZones, Zones.Zone[]>(new GetZonesFormatter());
            formatterResolver.RegisterFormatterFor<Zones.FindZones, Zones.Zone[]>(new FindZonesFormatter());

            // SendMessage is the only message request here with its own result type; the other
            // three read messages back as Message or Message[].
            formatterResolver.RegisterFormatterFor<SendMessage, SendMessageResult>(new SendMessageFormatter());
            formatterResolver.RegisterFormatterFor<GetMessage, Message>(new GetMessageFormatter());
            formatterResolver.RegisterFormatterFor<GetMessages, Message[]>(new GetMessagesFormatter());
            formatterResolver.RegisterFormatterFor<FindMessages, Message[]>(new FindMessagesFormatter());

            // Each zone change returns its own result type instead of a shared one. The scan
            // window, antenna and lock setters further down, by contrast, share RequestResult.
            formatterResolver.RegisterFormatterFor<Zones.CreateZone, Zones.CreateZoneResult>(new CreateZoneFormatter());
            formatterResolver.RegisterFormatterFor<Zones.RenameZone, Zones.RenameZoneResult>(new RenameZoneFormatter());
            formatterResolver.RegisterFormatterFor<Zones.RemoveZone, Zones.RemoveZoneResult>(new RemoveZoneFormatter());

            formatterResolver.RegisterFormatterFor<Zones.AddZoneBeacon, Zones.AddZoneBeaconResult>(new AddZoneBeaconFormatter());
            formatterResolver.RegisterFormatterFor<Zones.UpdateZoneBeacon, Zones.UpdateZoneBeaconResult>(new UpdateZoneBeaconFormatter());
            formatterResolver.RegisterFormatterFor<Zones.RemoveZoneBeacon, Zones.RemoveZoneBeaconResult>(new RemoveZoneBeaconFormatter());

            // The two network-tree requests have different shapes. GetNetworkNodes reads straight
            // into a NetworkNode array, while the extended form has a request and response pair of
            // its own.
            formatterResolver.RegisterFormatterFor<NetworkTree.GetNetworkNodes, NetworkTree.NetworkNode[]>(new GetNetworkNodesFormatter());
            formatterResolver.RegisterFormatterFor<NetworkTree.GetNetworkNodesExtendedRequest, NetworkTree.GetNetworkNodesExtendedResponse>(new GetNetworkNodesExtendedFormatter());

            // GetProfile is served by GetDeviceProfileFormatter, whose name does not match the
            // request's. Trace profile reads by request type, not by formatter name.
            formatterResolver.RegisterFormatterFor<GetProfile, Profile>(new GetDeviceProfileFormatter());
            formatterResolver.RegisterFormatterFor<SetProfile, SetProfileResult>(new SetProfileFormatter());

            formatterResolver.RegisterFormatterFor<GetDeviceUsage, DeviceUsage>(new GetDeviceUsageFormatter());
            formatterResolver.RegisterFormatterFor<GetDeviceUsages, DeviceUsage[]>(new GetDeviceUsagesFormatter());

            // Pressure, temperature and humidity follow the same pattern of one reading or an
            // array of readings. PressureReading is written unqualified because of the
            // Sensors.Pressure using directive, while the request types keep their prefix.
            formatterResolver.RegisterFormatterFor<Sensors.Pressure.GetPressureReading, PressureReading>(new GetPressureReadingFormatter());
            formatterResolver.RegisterFormatterFor<Sensors.Pressure.GetPressureReadings, PressureReading[]>(new GetPressureReadingsFormatter());

            formatterResolver.RegisterFormatterFor<Sensors.Temperature.GetTemperatureReading, Sensors.Temperature.TemperatureReading>(new GetTemperatureReadingFormatter());
            formatterResolver.RegisterFormatterFor<Sensors.Temperature.GetTemperatureReadings, Sensors.Temperature.TemperatureReading[]>(new GetTemperatureReadingsFormatter());

            formatterResolver.RegisterFormatterFor<Sensors.Humidity.GetHumidityReading, Sensors.Humidity.HumidityReading>(new GetHumidityReadingFormatter());
            formatterResolver.RegisterFormatterFor<Sensors.Humidity.GetHumidityReadings, Sensors.Humidity.HumidityReading[]>(new GetHumidityReadingsFormatter());

            // Switching a light on and switching it off both yield LightSwitchResult. The
            // direction is carried only by the request type and its formatter.
            formatterResolver.RegisterFormatterFor<Devices.Lights.SwitchLightOn, Devices.Lights.LightSwitchResult>(new SwitchLightOnFormatter());
            formatterResolver.RegisterFormatterFor<Devices.Lights.SwitchLightOff, Devices.Lights.LightSwitchResult>(new SwitchLightOffFormatter());

            // The scan window, antenna and lock setters all answer with the shared RequestResult,
            // while each getter has its own response type.
            formatterResolver.RegisterFormatterFor<SetScanWindow, RequestResult>(new SetScanWindowFormatter());
            formatterResolver.RegisterFormatterFor<GetScanWindowRequest, GetScanWindowResponse>(new GetScanWindowFormatter());

            formatterResolver.RegisterFormatterFor<SelectAntenna, RequestResult>(new SelectAntennaFormatter());
            formatterResolver.RegisterFormatterFor<GetAntennaRequest, GetAntennaResponse>(new GetAntennaFormatter());

            formatterResolver.RegisterFormatterFor<GetLockRequest, GetLockResponse>(new GetLockFormatter());
            formatterResolver.RegisterFormatterFor<SetLockRequest, RequestResult>(new SetLockFormatter());

            // UpdateRiserMode and GetRiserGCount each pair with their own Result type. Later
            // single-type registrations reuse these operation names: RiserModeUpdated,
            // RiserModeUpdateFailed, RiserGCountUpdated and RiserGCountGetFailed.
            formatterResolver.RegisterFormatterFor<RiserTrackers.UpdateRiserMode, RiserTrackers.UpdateRiserModeResult>(new UpdateRiserModeFormatter());
            formatterResolver.RegisterFormatterFor<RiserTrackers.GetRiserGCount, RiserTrackers.GetRiserGCountResult>(new GetRiserGCountFormatter());

            formatterResolver.RegisterFormatterFor<Devices.DeviceMode.SwitchDeviceMode, Devices.DeviceMode.SwitchDeviceModeResult>(new SwitchDeviceModeFormatter());

            // This pair shares the Beacons.Disconnect namespace with DevicesDisconnected and
            // DevicesDisconnectionFailed, which are registered further down.
            formatterResolver.RegisterFormatterFor<Beacons.Disconnect.DisconnectDevicesRequest, Beacons.Disconnect.DisconnectDevicesResponse>(new DisconnectDevicesFormatter());

            // Each of the four relay requests has its own response type. The single-type relay
            // registrations at the end of the method come from the same Beacons.Relay namespace.
            formatterResolver.RegisterFormatterFor<Beacons.Relay.AddRelayEntryRequest, Beacons.Relay.AddRelayEntryResponse>(new AddRelayEntryFormatter());
            formatterResolver.RegisterFormatterFor<Beacons.Relay.SetRelayStateRequest, Beacons.Relay.SetRelayStateResponse>(new SetRelayStateFormatter());
            formatterResolver.RegisterFormatterFor<Beacons.Relay.RemoveRelayEntryRequest, Beacons.Relay.RemoveRelayEntryResponse>(new RemoveRelayEntryFormatter());
            formatterResolver.RegisterFormatterFor<Beacons.Relay.GetRelayEntriesRequest, Beacons.Relay.GetRelayEntriesResponse>(new GetRelayEntriesFormatter());

            // Device priority mixes both forms in one group. SetDevicePriorityRequest has a paired
            // response, while DevicePrioritySet and DevicePrioritySetFailed are registered alone.
            // GetDevicePriority reads into the DevicePriority type, which is reached through
            // Client.Devices.DevicePriority.
            formatterResolver.RegisterFormatterFor<SetDevicePriorityRequest, SetDevicePriorityResponse>(new SetDevicePriorityFormatter());
            formatterResolver.RegisterFormatterFor<DevicePrioritySet>(new DevicePrioritySetFormatter());
            formatterResolver.RegisterFormatterFor<DevicePrioritySetFailed>(new DevicePrioritySetFailedFormatter());
            formatterResolver.RegisterFormatterFor<GetDevicePriority, Client.Devices.DevicePriority.DevicePriority>(new GetDevicePriorityFormatter());

            // Clearing and force-clearing an alarm have separate result types and separate
            // formatters, so a change to one does not reach the other.
            formatterResolver.RegisterFormatterFor<ClearAlarm, AlarmClearResult>(new ClearAlarmFormatter());
            formatterResolver.RegisterFormatterFor<GetAlarm, Alarm>(new GetAlarmFormatter());
            formatterResolver.RegisterFormatterFor<GetAlarms, Alarm[]>(new GetAlarmsFormatter());
            formatterResolver.RegisterFormatterFor<FindAlarms, Alarm[]>(new FindAlarmsFormatter());
            formatterResolver.RegisterFormatterFor<ForceClearAlarm, AlarmForceClearResult>(new ForceClearAlarmFormatter());

            // Only a get request is registered for the alarm counter. AlarmCounterUpdated is
            // registered separately in the single-type form below.
            formatterResolver.RegisterFormatterFor<GetAlarmCounterRequest, GetAlarmCounterResponse>(new GetAlarmCounterFormatter());

            // Both reading and writing a property come in two layers: a request and response pair,
            // then Complete and Failed types registered alone. DevicePropertyUpdated and
            // DevicePropertyChanged are distinct types with distinct formatters.
            formatterResolver.RegisterFormatterFor<GetDevicePropertyRequest, GetDevicePropertyResponse>(new GetDevicePropertyFormatter());
            formatterResolver.RegisterFormatterFor<GetDevicePropertiesRequest, GetDevicePropertiesResponse>(new GetDevicePropertiesFormatter());
            formatterResolver.RegisterFormatterFor<WriteDevicePropertyRequest, WriteDevicePropertyResponse>(new WriteDevicePropertyFormatter());
            formatterResolver.RegisterFormatterFor<WriteDevicePropertyComplete>(new WriteDevicePropertyCompleteFormatter());
            formatterResolver.RegisterFormatterFor<WriteDevicePropertyFailed>(new WriteDevicePropertyFailedFormatter());
            formatterResolver.RegisterFormatterFor<DevicePropertyUpdated>(new DevicePropertyUpdatedFormatter());
            formatterResolver.RegisterFormatterFor<DevicePropertyChanged>(new DevicePropertyChangedFormatter());
            formatterResolver.RegisterFormatterFor<ReadDevicePropertyRequest, ReadDevicePropertyResponse>(new ReadDevicePropertyFormatter());
            formatterResolver.RegisterFormatterFor<ReadDevicePropertyComplete>(new ReadDevicePropertyCompleteFormatter());
            formatterResolver.RegisterFormatterFor<ReadDevicePropertyFailed>(new ReadDevicePropertyFailedFormatter());

            // GetApiVersionRequest sits in Gateways, alongside GatewayConnected and
            // GatewayDisconnected, which are registered later.
            formatterResolver.RegisterFormatterFor<Gateways.GetApiVersionRequest, Gateways.GetApiVersionResponse>(new GetApiVersionFormatter());

            // The GPIO config and level reads return state types rather than response types. The
            // write uses SetGpioRequest and SetGpioResponse, and GpioSet and GpioSetFailed appear
            // again in the single-type form further down.
            formatterResolver.RegisterFormatterFor<Sensors.Gpio.GetGpioConfig, Sensors.Gpio.GpioConfigState>(new GetGpioConfigFormatter());
            formatterResolver.RegisterFormatterFor<Sensors.Gpio.GetGpioLevel, Sensors.Gpio.GpioLevelState>(new GetGpioLevelFormatter());
            formatterResolver.RegisterFormatterFor<Sensors.Gpio.SetGpioRequest, Sensors.Gpio.SetGpioResponse>(new SetGpioFormatter());

            // From here to the end of the method every registration uses the single-type form: one
            // type and one formatter, with no paired result.
            formatterResolver.RegisterFormatterFor<Messages.MessageSent>(new MessageSentFormatter());
            formatterResolver.RegisterFormatterFor<Messages.MessageDelivered>(new MessageDeliveredFormatter());
            formatterResolver.RegisterFormatterFor<Messages.MessageDeliveryFailed>(new MessageDeliveryFailedFormatter());
            formatterResolver.RegisterFormatterFor<Messages.MessageRead>(new MessageReadFormatter());
            formatterResolver.RegisterFormatterFor<Alarms.AlarmClearSent>(new AlarmClearSentFormatter());
            formatterResolver.RegisterFormatterFor<Alarms.AlarmCleared>(new AlarmClearedFormatter());
            formatterResolver.RegisterFormatterFor<Alarms.AlarmRaised>(new AlarmRaisedFormatter());
            formatterResolver.RegisterFormatterFor<Alarms.AlarmClearFailed>(new AlarmClearFailedFormatter());
            formatterResolver.RegisterFormatterFor<AlarmCounter.AlarmCounterUpdated>(new AlarmCounterUpdatedFormatter());
            // Signal, heartbeat, battery level and battery voltage are four separate device types.
            // DeviceBatteryUpdated and DeviceBatteryVoltageUpdated are distinct registrations, not
            // one.
            formatterResolver.RegisterFormatterFor<Devices.DeviceSignalUpdated>(new DeviceSignalUpdatedFormatter());
            formatterResolver.RegisterFormatterFor<Devices.DeviceHeartbeatReported>(new DeviceHeartbeatReportedFormatter());
            formatterResolver.RegisterFormatterFor<Devices.DeviceBatteryUpdated>(new DeviceBatteryUpdatedFormatter());
            formatterResolver.RegisterFormatterFor<Devices.DeviceBatteryVoltageUpdated>(new DeviceBatteryVoltageUpdatedFormatter());
            // The beacon signal and battery types are named like the device ones, but they are
            // separate types in Beacons with their own formatters.
            formatterResolver.RegisterFormatterFor<Beacons.BeaconSignalUpdated>(new BeaconSignalUpdatedFormatter());
            formatterResolver.RegisterFormatterFor<Beacons.BeaconBatteryUpdated>(new BeaconBatteryUpdatedFormatter());
            formatterResolver.RegisterFormatterFor<Beacons.BeaconConnected>(new BeaconConnectedFormatter());
            formatterResolver.RegisterFormatterFor<Beacons.BeaconDisconnected>(new BeaconDisconnectedFormatter());
            // Unqualified names such as ProfileUpdated, DeviceUsageUpdated and
            // PressureReadingUpdated depend on the enclosing namespace or the using directives at
            // the top. Removing one of those directives can stop these lines from compiling.
            formatterResolver.RegisterFormatterFor<ProfileUpdated>(new ProfileUpdatedFormatter());
            formatterResolver.RegisterFormatterFor<ProfileUpdateFailed>(new ProfileUpdateFailedFormatter());
            formatterResolver.RegisterFormatterFor<DeviceUsageUpdated>(new DeviceUsageUpdatedFormatter());
            formatterResolver.RegisterFormatterFor<PressureReadingUpdated>(new PressureReadingUpdatedFormatter());
            // The full Belretor.RENTEVAN.API.Client prefix here names the same namespaces that the
            // shorter Sensors. and Devices. prefixes reach elsewhere in this method.
            formatterResolver.RegisterFormatterFor<Belretor.RENTEVAN.API.Client.Sensors.Temperature.TemperatureReadingUpdated>(new TemperatureReadingUpdatedFormatter());
            formatterResolver.RegisterFormatterFor<Belretor.RENTEVAN.API.Client.Sensors.Humidity.HumidityReadingUpdated>(new HumidityReadingUpdatedFormatter());
            // Light switching is split by direction, and each direction has a success type and a
            // failed type.
            formatterResolver.RegisterFormatterFor<Belretor.RENTEVAN.API.Client.Devices.Lights.LightSwitchedOn>(new LightSwitchedOnFormatter());
            formatterResolver.RegisterFormatterFor<Belretor.RENTEVAN.API.Client.Devices.Lights.LightSwitchedOff>(new LightSwitchedOffFormatter());
            formatterResolver.RegisterFormatterFor<Belretor.RENTEVAN.API.Client.Devices.Lights.LightSwitchOnFailed>(new LightSwitchOnFailedFormatter());
            formatterResolver.RegisterFormatterFor<Belretor.RENTEVAN.API.Client.Devices.Lights.LightSwitchOffFailed>(new LightSwitchOffFailedFormatter());
            formatterResolver.RegisterFormatterFor<Belretor.RENTEVAN.API.Client.Devices.Buttons.DeviceButtonPressed>(new DeviceButtonPressedFormatter());
            formatterResolver.RegisterFormatterFor<DeviceConnected>(new DeviceConnectedFormatter());
            formatterResolver.RegisterFormatterFor<DeviceDisconnected>(new DeviceDisconnectedFormatter());
            formatterResolver.RegisterFormatterFor<Gateways.GatewayConnected>(new GatewayConnectedFormatter());
            formatterResolver.RegisterFormatterFor<Gateways.GatewayDisconnected>(new GatewayDisconnectedFormatter());
            // Scan window, antenna and lock each have a Sent type, a success type and a Failed
            // type. The success type is ScanWindowUpdated for scan window, and
            // SelectAntennaSucceed and SetLockSucceed for the other two. Lock additionally has
            // LockUpdated.
            formatterResolver.RegisterFormatterFor<Devices.Functionality.ScanWindow.ScanWindowUpdated>(new ScanWindowUpdatedFormatter());
            formatterResolver.RegisterFormatterFor<Devices.Functionality.ScanWindow.ScanWindowUpdateSent>(new ScanWindowUpdateSentFormatter());
            formatterResolver.RegisterFormatterFor<Devices.Functionality.ScanWindow.ScanWindowUpdateFailed>(new ScanWindowUpdateFailedFormatter());
            // Acceleration and GNSS live under Sensors, but unlike pressure, temperature and
            // humidity they have no request registered in this method.
            formatterResolver.RegisterFormatterFor<Sensors.Acceleration.AccelerationVectorUpdated>(new AccelerationVectorUpdatedFormatter());
            formatterResolver.RegisterFormatterFor<Sensors.Gnss.GnssReadingUpdated>(new GnssReadingUpdatedFormatter());
            formatterResolver.RegisterFormatterFor<Devices.Functionality.Antenna.SelectAntennaSent>(new SelectAntennaSentFormatter());
            formatterResolver.RegisterFormatterFor<Devices.Functionality.Antenna.SelectAntennaSucceed>(new SelectAntennaSucceedFormatter());
            formatterResolver.RegisterFormatterFor<Devices.Functionality.Antenna.SelectAntennaFailed>(new SelectAntennaFailedFormatter());
            formatterResolver.RegisterFormatterFor<Devices.Functionality.Lock.SetLockSent>(new SetLockSentFormatter());
            formatterResolver.RegisterFormatterFor<Devices.Functionality.Lock.SetLockSucceed>(new SetLockSucceedFormatter());
            formatterResolver.RegisterFormatterFor<Devices.Functionality.Lock.SetLockFailed>(new SetLockFailedFormatter());
            formatterResolver.RegisterFormatterFor<Devices.Functionality.Lock.LockUpdated>(new LockUpdatedFormatter());
            // RiserAngleUpdated, RiserModeStatisticsUpdated and RiserUptimeUpdated have no
            // matching request here, unlike the mode and G-count types beside them.
            formatterResolver.RegisterFormatterFor<RiserTrackers.RiserModeUpdated>(new RiserModeUpdatedFormatter());
            formatterResolver.RegisterFormatterFor<RiserTrackers.RiserModeUpdateFailed>(new RiserModeUpdateFailedFormatter());
            formatterResolver.RegisterFormatterFor<RiserTrackers.RiserAngleUpdated>(new RiserAngleUpdatedFormatter());
            formatterResolver.RegisterFormatterFor<RiserTrackers.RiserModeStatisticsUpdated>(new RiserModeStatisticsUpdatedFormatter());
            formatterResolver.RegisterFormatterFor<RiserTrackers.RiserUptimeUpdated>(new RiserUptimeUpdatedFormatter());
            formatterResolver.RegisterFormatterFor<RiserTrackers.RiserGCountUpdated>(new RiserGCountUpdatedFormatter());
            formatterResolver.RegisterFormatterFor<RiserTrackers.RiserGCountGetFailed>(new RiserGCountGetFailedFormatter());
            // These two share the Devices.DeviceMode namespace with the SwitchDeviceMode request
            // registered above.
            formatterResolver.RegisterFormatterFor<Devices.DeviceMode.DeviceModeUpdated>(new DeviceModeUpdatedFormatter());
            formatterResolver.RegisterFormatterFor<Devices.DeviceMode.DeviceModeUpdateFailed>(new DeviceModeUpdateFailedFormatter());
            formatterResolver.RegisterFormatterFor<Beacons.Disconnect.DevicesDisconnectionFailed>(new DevicesDisconnectionFailedFormatter());
            formatterResolver.RegisterFormatterFor<Beacons.Disconnect.DevicesDisconnected>(new DevicesDisconnectedFormatter());

            // The noise, CO2 and Hall-effect sensors appear only in the single-type form.
            formatterResolver.RegisterFormatterFor<Sensors.NoiseLevel.NoiseLevelReadingUpdated>(new NoiseLevelReadingUpdatedFormatter());
            formatterResolver.RegisterFormatterFor<Sensors.Co2Level.Co2LevelReadingUpdated>(new Co2LevelReadingUpdatedFormatter());
            formatterResolver.RegisterFormatterFor<Sensors.HallEffect.HallEffectStatusUpdated>(new HallEffectStatusUpdatedFormatter());

            // These four GPIO types complete the group whose read and write requests are
            // registered above.
            formatterResolver.RegisterFormatterFor<Sensors.Gpio.GpioConfigUpdated>(new GpioConfigUpdatedFormatter());
            formatterResolver.RegisterFormatterFor<Sensors.Gpio.GpioLevelUpdated>(new GpioLevelUpdatedFormatter());
            formatterResolver.RegisterFormatterFor<Sensors.Gpio.GpioSet>(new GpioSetFormatter());
            formatterResolver.RegisterFormatterFor<Sensors.Gpio.GpioSetFailed>(new GpioSetFailedFormatter());

            formatterResolver.RegisterFormatterFor<ModelNumber.ModelNumberUpdated>(new ModelNumberUpdatedFormatter());

            // Relay entries and relay state each have a success type and a failed type.
            // RelayActivated stands alone, with no failed counterpart in this list.
            formatterResolver.RegisterFormatterFor<Beacons.Relay.RelayActivated>(new RelayActivatedFormatter());
            formatterResolver.RegisterFormatterFor<Beacons.Relay.RelayEntryAdded>(new RelayEntryAddedFormatter());
            formatterResolver.RegisterFormatterFor<Beacons.Relay.RelayEntryAddFailed>(new RelayEntryAddFailedFormatter());
            formatterResolver.RegisterFormatterFor<Beacons.Relay.RelayEntryRemoved>(new RelayEntryRemovedFormatter());
            formatterResolver.RegisterFormatterFor<Beacons.Relay.RelayEntryRemoveFailed>(new RelayEntryRemoveFailedFormatter());
            formatterResolver.RegisterFormatterFor<Beacons.Relay.SetRelayStateSucceed>(new SetRelayStateSucceedFormatter());
            formatterResolver.RegisterFormatterFor<Beacons.Relay.SetRelayStateFailed>(new SetRelayStateFailedFormatter());
        }
    }
}
