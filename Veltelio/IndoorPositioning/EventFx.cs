using System.Linq;
using System.Threading.Tasks;
using Veltelio.IndoorPositioningSystem.Host.ClimaxServer;
using Veltelio.IndoorPositioningSystem.Host.SmuxClient;
using Veltelio.UnityWebService.Client;
using static Veltelio.IndoorPositioning.Events;

namespace Veltelio.IndoorPositioning
{
    /// <summary>
    /// Turns what a mounted device's radio reports (a press, a pull, a cancel, a tamper) into the
    /// event it raises, and shows the input to the sessions that follow the device.
    /// </summary>
    public class EventFx : IEventFx
    {
        public async Task ReceiveAction(MountedDevice mountedDevice, DeviceAction? climaxDeviceAction, DeviceType? climaxDeviceType, string serial)
        {
            if (mountedDevice == null || climaxDeviceAction == null)
                return;

            await StreamingSubscriptions.For(mountedDevice.UnityDeviceId, StreamingTarget.ListenType.ClimaxMountedDeviceInput)
                .WriteStreamUpdate(new MountedDeviceInput { DeviceId = mountedDevice.UnityDeviceId, Action = climaxDeviceAction.ToString(), Type = climaxDeviceType?.ToString() });

            (AlarmTypeCodes, AlarmStateCodes)? raised = climaxDeviceAction switch
            {
                DeviceAction.ButtonNormalPress or DeviceAction.ButtonLongPress or DeviceAction.Pulled
                    or DeviceAction.Key1 or DeviceAction.Key2 or DeviceAction.Key3 or DeviceAction.Key4
                    => (PatientSignalOf(mountedDevice), AlarmStateCodes.On),
                DeviceAction.ButtonCancelPress or DeviceAction.Cancel => (PatientSignalOf(mountedDevice), AlarmStateCodes.Reset),
                DeviceAction.Tamper => (AlarmTypeCodes.SabotageTriggered, AlarmStateCodes.On),
                DeviceAction.PronePosition => (AlarmTypeCodes.PronePositionAlarm, AlarmStateCodes.On),
                _ => null
            };

            if (raised.HasValue)
                Program.EventHandler.RegisterEventFromMountedDevice(mountedDevice, raised.Value.Item1, raised.Value.Item2);
        }

        /// <summary>
        /// The event the device's emergency trigger names, else patient signal.
        /// </summary>
        private static AlarmTypeCodes PatientSignalOf(MountedDevice mountedDevice)
        {
            return mountedDevice.Device.EventTriggers?.FirstOrDefault(t => t.TriggerAction == EventTriggerAction.EmergencyPressed && t.EventType.HasValue)?.EventType
                   ?? AlarmTypeCodes.PatientSignal;
        }
    }
}
