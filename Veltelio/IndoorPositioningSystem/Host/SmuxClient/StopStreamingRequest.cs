/*
 * Identifies the streaming session to stop by its session Guid alone.
 */
using System;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;

namespace Veltelio.IndoorPositioningSystem.Host.SmuxClient
{
    public class StopStreamingRequest
    {
        public Guid SessionId;
    }
}
