/*
 * Event reporting a device's model number as a plain int; unlike the message events, its
 * constructor is public, so code outside this assembly can create it.
 */
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Common.Messaging;
using Belretor.RENTEVAN.Common;

namespace Belretor.RENTEVAN.API.Client.ModelNumber
{
    public class ModelNumberUpdated : ApiMessageBase, IEvent
    {
        public DeviceId DeviceId { get; }
        public int ModelNumber { get; }

        public ModelNumberUpdated(DeviceId deviceId, int modelNumber) : base()
        {
            DeviceId = deviceId;
            ModelNumber = modelNumber;
        }
    }
}
