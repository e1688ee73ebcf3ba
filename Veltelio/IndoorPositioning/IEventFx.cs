/*
 * Single-method contract that receives an action from a mounted device. The Climax action and
 * device type are both nullable and come with the device serial.
 */
using Veltelio.IndoorPositioningSystem.Host.ClimaxServer;
using System.Threading.Tasks;
using Belretor.RENTEVAN.API.Common;
using Microsoft.Extensions.Caching.Memory;
using Newtonsoft.Json;
using Veltelio.IndoorPositioningSystem.Host;
using Veltelio.UnityWebService.Client;

namespace Veltelio.IndoorPositioning;
public interface IEventFx
{
    Task ReceiveAction(MountedDevice mountedDevice, DeviceAction? climaxDeviceAction, DeviceType? climaxDeviceType, string serial);
}
