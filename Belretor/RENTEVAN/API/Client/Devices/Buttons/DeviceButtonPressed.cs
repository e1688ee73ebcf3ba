using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Devices.Buttons
{
    /// <summary>
    /// Event indicating a button on the specified device has been pressed.
    /// </summary>
    public class DeviceButtonPressed : ApiMessageBase, IEvent
    {
        /// <summary>
        /// The ID of the device having the button press.
        /// </summary>
        public DeviceId DeviceId { get; }

        /// <summary>
        /// ID of the pressed button.
        /// </summary>
        public byte ButtonId { get; }

        /// <summary>
        /// Create a new device ButtonPressed event.
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="buttonId"></param>
        internal DeviceButtonPressed(DeviceId deviceId, byte buttonId)
        {
            // ButtonId is a single byte, so at most 256 button IDs can be told apart.
            DeviceId = deviceId;
            ButtonId = buttonId;
        }
    }
}
