/*
 * Request, reply and record types that the client side exchanges for zones and their beacons,
 * serialized with protobuf-net. Requests such as CreateZone or AddBeacon carry ids and values. The
 * lookup replies carry Zone records, which nest ZoneBeacon entries with DateTimeDto timestamps.
 * Every type sets its readonly fields only in its public constructor. The private parameterless
 * constructor lets protobuf-net build an empty instance and fill the fields from the wire.
 */
using System;
using Belretor.RENTEVAN.Protocol.Core.Dto;
using ProtoBuf;

namespace Belretor.RENTEVAN.Protocol.Client.Dto
{
  public static class ClientZoneDtos
  {
    [ProtoContract]
    public class CreateZone
    {
      /// <summary>
      /// The ProtoMember number identifies the value on the wire, not the field name. Renumbering a
      /// member therefore breaks compatibility with peers that use the old number, even though the
      /// C# code still compiles.
      /// </summary>
      [ProtoMember(1)] public readonly string Name;

      CreateZone() { }

      public CreateZone(string name)
      {
        Name = name;
      }
    }

    [ProtoContract]
    public class RemoveZone
    {
      [ProtoMember(1)] public readonly Guid Id;

      RemoveZone() { }

      public RemoveZone(Guid id)
      {
        Id = id;
      }
    }

    [ProtoContract]
    public class RenameZone
    {
      [ProtoMember(1)] public readonly Guid Id;
      [ProtoMember(2)] public readonly string Name;

      RenameZone() { }

      public RenameZone(Guid id,
        string name)
      {
        Id = id;
        Name = name;
      }
    }

    [ProtoContract]
    public class AddBeacon
    {
      [ProtoMember(1)] public readonly Guid ZoneId;
      [ProtoMember(2)] public readonly ulong BeaconId;
      /// <summary>
      /// sbyte limits the requested radius to -128..127. ZoneBeacon.Radius is an int, so every
      /// value sent here fits when it is read back in a Zone.
      /// </summary>
      [ProtoMember(3)] public readonly sbyte BeaconRadius;

      AddBeacon() { }

      public AddBeacon(Guid zoneId,
        ulong beaconId,
        sbyte beaconRadius)
      {
        ZoneId = zoneId;
        BeaconId = beaconId;
        BeaconRadius = beaconRadius;
      }
    }

    [ProtoContract]
    public class UpdateBeacon
    {
      [ProtoMember(1)] public readonly Guid ZoneId;
      [ProtoMember(2)] public readonly ulong BeaconId;
      /// <summary>
      /// This has the same sbyte range as AddBeacon, so the same -128..127 limit applies when
      /// changing an existing beacon.
      /// </summary>
      [ProtoMember(3)] public readonly sbyte BeaconRadius;

      UpdateBeacon() { }

      public UpdateBeacon(Guid zoneId,
        ulong beaconId,
        sbyte beaconRadius)
      {
        ZoneId = zoneId;
        BeaconId = beaconId;
        BeaconRadius = beaconRadius;
      }
    }

    [ProtoContract]
    public class RemoveBeacon
    {
      [ProtoMember(1)] public readonly Guid ZoneId;
      [ProtoMember(2)] public readonly ulong BeaconId;

      RemoveBeacon() { }

      public RemoveBeacon(Guid zoneId,
        ulong beaconId)
      {
        ZoneId = zoneId;
        BeaconId = beaconId;
      }
    }

    [ProtoContract]
    public class CreateOperationCompleted :
      CommonDtos.RequestCompleted
    {
      /// <summary>
      /// Numbering starts at 3 here, and any tags the base RequestCompleted declares must stay
      /// distinct from it.
      /// </summary>
      [ProtoMember(3)] public readonly Guid Id;

      CreateOperationCompleted() { }

      /// <summary>
      /// status and error are handed to the base constructor, which runs before Id is assigned.
      /// </summary>
      public CreateOperationCompleted(
        Guid id,
        byte status,
        string error
      ) : base(status, error)
      {
        Id = id;
      }
    }

    [ProtoContract]
    public class GetZone
    {
      [ProtoMember(1)] public readonly Guid Id;

      GetZone() { }

      public GetZone(Guid id)
      {
        Id = id;
      }
    }

    [ProtoContract]
    public class GetZoneCompleted
    {
      [ProtoMember(1)] public readonly Zone Zone;

      GetZoneCompleted() { }

      public GetZoneCompleted(Zone zone)
      {
        Zone = zone;
      }
    }

    [ProtoContract]
    public class GetAllZonesCompleted
    {
      /// <summary>
      /// protobuf-net writes nothing for an empty array. A receiver may therefore find Zones null
      /// rather than empty when there are no zones, so readers should check for null before
      /// iterating.
      /// </summary>
      [ProtoMember(1)] public readonly Zone[] Zones;

      GetAllZonesCompleted() { }

      public GetAllZonesCompleted(Zone[] zones)
      {
        Zones = zones;
      }
    }

    [ProtoContract]
    public class FindZones
    {
      [ProtoMember(1)] public readonly ZoneQuery Query;

      FindZones() { }

      public FindZones(ZoneQuery query)
      {
        Query = query;
      }
    }

    [ProtoContract]
    public class FindZonesCompleted
    {
      /// <summary>
      /// The same null-for-empty rule as GetAllZonesCompleted.Zones applies, for example when a
      /// query matches nothing.
      /// </summary>
      [ProtoMember(1)] public readonly Zone[] Zones;

      FindZonesCompleted() { }

      public FindZonesCompleted(Zone[] zones)
      {
        Zones = zones;
      }
    }

    [ProtoContract]
    public class Zone
    {
      [ProtoMember(1)] public readonly Guid Id;
      [ProtoMember(2)] public readonly string Name;
      [ProtoMember(3)] public readonly DateTimeDto Created;
      [ProtoMember(4)] public readonly DateTimeDto Modified;
      /// <summary>
      /// A zone with no beacons can arrive with Beacons null rather than as a zero-length array.
      /// </summary>
      [ProtoMember(5)] public readonly ZoneBeacon[] Beacons;

      Zone() { }

      public Zone(Guid id,
        string name,
        DateTimeDto created,
        DateTimeDto modified,
        ZoneBeacon[] beacons)
      {
        Id = id;
        Name = name;
        Created = created;
        Modified = modified;
        Beacons = beacons;
      }
    }

    [ProtoContract]
    public class ZoneBeacon
    {
      [ProtoMember(1)] public readonly ulong Id;
      [ProtoMember(2)] public readonly int Radius;
      [ProtoMember(3)] public readonly DateTimeDto Added;

      ZoneBeacon() { }

      public ZoneBeacon(ulong id,
        int radius,
        DateTimeDto added)
      {
        Id = id;
        Radius = radius;
        Added = added;
      }
    }

    [ProtoContract]
    public class ZoneQuery
    {
      /// <summary>
      /// Each criterion is a nullable, optional member. A null value is left off the wire and
      /// arrives as null, so a query can omit an id, name or limit independently.
      /// </summary>
      [ProtoMember(1, IsRequired = false)] public readonly Guid? Id;
      [ProtoMember(2, IsRequired = false)] public readonly string Name;
      /// <summary>
      /// A Limit of 0 has a value, so it is written and stays distinct from a null Limit after a
      /// round trip.
      /// </summary>
      [ProtoMember(3, IsRequired = false)] public readonly int? Limit;

      ZoneQuery() { }

      public ZoneQuery(
        Guid? id,
        string name,
        int? limit
      )
      {
        Id = id;
        Name = name;
        Limit = limit;
      }
    }
  }
}
