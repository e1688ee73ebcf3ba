using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Devices.Functionality
{
    /// <summary>
    /// A device functionality change (scan window, antenna, lock) was sent to the device.
    /// </summary>
    public interface ISetDeviceFunctionalitySent : IEvent
    {
    }

    /// <summary>
    /// The device applied the functionality change.
    /// </summary>
    public interface ISetDeviceFunctionalitySucceed : IEvent
    {
    }

    /// <summary>
    /// The device did not apply the functionality change.
    /// </summary>
    public interface ISetDeviceFunctionalityFailed : IEvent
    {
    }
}
