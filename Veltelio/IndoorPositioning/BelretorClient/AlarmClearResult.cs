/*
 * Pairs a Belretor API DeviceId with a Cleared timestamp, with no logic.
 */
using System;
using Belretor.RENTEVAN.API.Common;

namespace Veltelio.IndoorPositioning.BelretorClient
{
    public class AlarmClearResult
    {
        public DeviceId DeviceId { get; set; }
        public DateTime Cleared { get; set; }
    }
}
