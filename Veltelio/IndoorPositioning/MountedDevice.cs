/*
 * Wraps a DeviceEntry for a device fixed in a zone: every identity property reads through Device,
 * so assigning a new entry updates them all at once, while ClimaxState is held here and survives
 * that swap.
 */
using System;
using Veltelio.IndoorPositioningSystem.Host.ClimaxServer;
using Veltelio.UnityWebService.Client;
using DeviceType = Veltelio.UnityWebService.VeltelioTouchClient.DeviceType;

namespace Veltelio.IndoorPositioning
{
    /// <summary>
    /// A device fixed in a zone (pull cord, detector, receiver, ...), keyed by its serial.
    /// </summary>
    public class MountedDevice
    {
        /// <summary>
        /// Every derived property dereferences Device, so the entry must not be null.
        /// </summary>
        public MountedDevice(DeviceEntry device)
        {
            Device = device;
        }

        public DeviceEntry Device { get; set; }
        public string Id => Device.Serial;
        public string Name => Device.Name;
        public Guid UnityDeviceId => Device.DeviceId;
        public Guid? ZoneId => Device.ZoneId;
        public DeviceTech Tech => Device.Tech;
        public DeviceType Type => Device.Type;
        public RfStatus? ClimaxState { get; set; }

        public override string ToString()
        {
            return $"{Name} ({Id})";
        }
    }
}
