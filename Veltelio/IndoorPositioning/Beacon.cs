using System;
using Veltelio.Utils.CommonStd.Classes;
using Veltelio.UnityWebService.Client;
using Veltelio.IndoorPositioning.Core;

namespace Veltelio.IndoorPositioning;

public class Beacon
{
    public DeviceEntry Device { get; set; }
    public Beacon(DeviceEntry device, Zone zone, int calibrationOffset, AntennaMode? antennaMode)
    {
        this.Reset(device, zone, calibrationOffset, antennaMode);
    }

    /// <summary>
    /// Any Device with a null XyzPosition yields a position with null components rather than
    /// throwing.
    /// </summary>
    public void Reset(DeviceEntry device, Zone zone, int calibrationOffset, AntennaMode? antennaMode)
    {
        Device = device;
        this.Position = new Position3D(this.Device.XyzPosition?.X, this.Device.XyzPosition?.Y, this.Device.XyzPosition?.Z);
        this.Zone = zone;
        this.Calibration = calibrationOffset;
        this.ResetAntennaModeTo = antennaMode;
    }

    /// <summary>
    /// These delegate to Device, so replacing it through Reset changes all of them at once.
    /// </summary>
    public string Id => this.Device.Serial;
    public Guid Guid => this.Device.DeviceId;
    public string Name => this.Device.Name;
    public Position3D Position { get; set; }
    public Zone Zone { get; set; }
    public int Floor => this.Zone.Floor;
    /// <summary>
    /// Null whenever wandering detection is absent or disabled, even if a threshold value is
    /// stored.
    /// </summary>
    public int? WanderingSignalThreshold => (this.Device.WanderingDetection?.IsEnabled ?? false) ? this.Device.WanderingDetection.SignalThreshold : null;

    /// <summary>
    /// Boost in signal strength
    /// Client settable after initial model server construction
    /// </summary>
    public int Calibration { get; set; }
    public AntennaMode? ResetAntennaModeTo { get; set; }
    /// <summary>
    /// False whenever wandering detection is absent or disabled, regardless of the override flag.
    /// </summary>
    public bool WanderingOverridesPositioning => (this.Device.WanderingDetection?.IsEnabled ?? false) && this.Device.WanderingDetection.WanderingDetectionOverridesPositioning;

    public override string ToString()
    {
        return this.Name;
    }

    /// <summary>
    /// Last time this beacon was seen uploading positioning data
    /// </summary>
    public DateTime? LastSeen { get; private set; }

    /// <summary>
    /// First time this beacon was seen uploading positioning data
    /// </summary>
    public DateTime? FirstSeen { get; private set; }

    /// <summary>
    /// Last time this beacon was seen communicating with Belretor device
    /// </summary>
    public DateTime? BelretorLastSeen { get; set; }

    /// <summary>
    /// Signal strength as of BelretorLastSeen.
    /// </summary>
    public sbyte? NetworkSignalStrength { get; set; }

    public BufferedNetworkStream ClimaxTcpClient { get; set; }

    /// <summary>
    /// FirstSeen is set only once, to the same instant as LastSeen, until ResetFirstSeen clears it.
    /// </summary>
    public void AddOrUpdateSeenAndFirstSeen()
    {
        this.LastSeen = ServerTime.UtcNow;
        if (this.FirstSeen == null)
        {
            this.FirstSeen = this.LastSeen;
        }
    }

    /// <summary>
    /// Updates LastSeen and FirstSeen if they contain a value. Returns true if it did so.
    /// </summary>
    public bool UpdateSeenAndFirstSeen()
    {
        // Should only update if it's already alive.
        if (this.LastSeen == null)
        {
            return false;
        }

        // After ResetFirstSeen, this also restarts FirstSeen because LastSeen is still set.
        this.AddOrUpdateSeenAndFirstSeen();
        return true;
    }

    /// <summary>
    /// LastSeen is left intact, so the beacon still counts as alive for UpdateSeenAndFirstSeen.
    /// </summary>
    public void ResetFirstSeen()
    {
        this.FirstSeen = null;
    }
}
