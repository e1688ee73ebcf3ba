// The Unity stand-in's store (see UnityStandIn.cs): what unity-store.json holds, in the API's own DTO shapes.
using System;
using System.Collections.Generic;
using Veltelio.UnityWebService.Client;

namespace Stubs.Unity
{
    public class UnityStore
    {
        public List<StoreUser> Users { get; set; } = new();

        /// <summary>Keys accepted with the "application" scheme.</summary>
        public List<string> ApplicationKeys { get; set; } = new();

        /// <summary>Service ids accepted with the "clientdevice" scheme.</summary>
        public List<string> ClientDevices { get; set; } = new();

        public string ServerVersion { get; set; }

        /// <summary>How far the server's clock is ahead of this machine's.</summary>
        public TimeSpan ServerTimeOffset { get; set; }

        public GetTrafficServerResponse TrafficServer { get; set; }

        public Dictionary<string, string> ServerConfig { get; set; } = new();

        public List<StoreProject> Projects { get; set; } = new();
    }

    public class StoreUser
    {
        public Guid UserId { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public Guid TokenId { get; set; }
        public string TokenSecret { get; set; }
        public List<Guid> Projects { get; set; } = new();
    }

    public class StoreProject
    {
        public Guid ProjectId { get; set; }
        public string Name { get; set; }
        public DateTime LastModifiedTimeUtc { get; set; }

        /// <summary>The project's own (top) zone; every other zone descends from it.</summary>
        public Guid ZoneId { get; set; }

        public List<ProjectController> Controllers { get; set; } = new();
        public List<ZoneChild> Zones { get; set; } = new();
        public List<DeviceEntry> Devices { get; set; } = new();

        /// <summary>Events that are on; the API answers codes below 950 as alarms, the rest as alerts.</summary>
        public List<AlarmEntryDto> ActiveEvents { get; set; } = new();

        public List<ProjectAlarmParameter> EventParameters { get; set; } = new();
        public IpsSettings IpsSettings { get; set; }
    }
}
