/*
 * Describes a streaming session: its Guid, how long it lasts, and the devices to follow, each with
 * the kinds of update wanted. It uses public fields, which Newtonsoft serializes like properties.
 */
using System.Collections.Generic;
using System;

namespace Veltelio.IndoorPositioningSystem.Host.SmuxClient
{
    public class StartStreamingRequest
    {
        public Guid SessionId;

        public TimeSpan Duration;
        public List<StreamingTarget> Targets;
    }

    public class StreamingTarget
    {
        /// <summary>
        /// Enables to subscribe to changes of one device
        /// </summary>
        public Guid DeviceId;

        /// <summary>
        /// One target may ask for several update kinds. The list is null unless assigned.
        /// </summary>
        public List<ListenType> Type;

        /// <summary>
        /// The values are numbered 0 to 5 in declaration order. Newtonsoft writes them as those
        /// numbers unless a string enum converter is configured.
        /// </summary>
        public enum ListenType
        {
            DeviceUpdate,
            SignalUpdate,
            BeaconUpdate,
            CalculationUpdate,
            DeviceUsage,
            ClimaxMountedDeviceInput
        }
    }
}
