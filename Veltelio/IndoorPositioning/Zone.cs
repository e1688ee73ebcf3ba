/*
 * Builds a zone from a service ZoneChild. It copies the identity fields, converts the cube map to
 * floats clamped to the finite float range, and derives its flags from the zone type, the
 * available events and the global sticky-room setting. AvgZ computes the zone's mid height once,
 * on first use, and caches it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veltelio.UnityWebService.Client;

namespace Veltelio.IndoorPositioning
{
	public class Zone : IZone
	{
		/// <summary>
		/// Built with the private constructor, so Map is null and Name is null; reading AvgZ on it
		/// returns null.
		/// </summary>
		public static readonly Zone FakeZone = new Zone();

		public Zone(ZoneChild z)
		{
			this.Id = z.ZoneId;
			this.Name = z.Name;
			// Map is a deferred Select, so every enumeration builds new Cube objects; it is null
			// when the child has no positioning data.
			this.Map = z.IndoorPositioning?.CubeMap.Select(c => new Cube(ToFloat(c.X), ToFloat(c.Y), ToFloat(c.Z), ToFloat(c.Width), ToFloat(c.Height), ToFloat(c.Depth)));
			this.Floor = z.IndoorPositioning?.FloorNumber ?? 0;
			this.ZoneHasPasientSignal = z.AvailableEvents?.Any(x => x.EventCode == AlarmTypeCodes.PatientSignal) ?? false;
			this.IsResidence = z.Type == ZoneType.Residence;
			// A zone is sticky when the setting is StickyAll, or when it is StickyRoomOnly and the
			// zone is a residence.
			this.IsStickyRoom = Program.Configuration.Settings.StickyRooms == StickyMode.StickyAll || (Program.Configuration.Settings.StickyRooms == StickyMode.StickyRoomOnly && z.Type == ZoneType.Residence);
			this.Type = z.Type;
			this.ParentZoneId = z.ParentZoneId;
			this.AvailableEvents = z.AvailableEvents ?? new List<AvailableEvent>();
		}
		private Zone()
		{
		}
		/// <summary>
		/// A double outside float range casts to infinity; for example, 1e39 becomes +∞ and is
		/// clamped to Single.MaxValue.
		/// </summary>
		private static float ToFloat(double value)
		{
			var cood = (float)value;
			if (Single.IsPositiveInfinity(cood))
			{
				cood = Single.MaxValue;
			}
			else if (Single.IsNegativeInfinity(cood))
			{
				cood = Single.MinValue;
			}
			return cood;
		}

		public Guid Id { get; set; }
		public string Name { get; set; }
		public IEnumerable<Cube> Map { get; set; }
		public int Floor { get; set; }
		public bool ZoneHasPasientSignal { get; }
		public bool IsStickyRoom { get; }
		public ZoneType Type { get; }
		public Guid? ParentZoneId { get; }
		public bool IsResidence { get; }
		public List<AvailableEvent> AvailableEvents { get; set; }

		public override string ToString()
		{
			return this.Name;
		}

		private float? _avgZ;
		/// <summary>
		/// Height of zone, avg between min Z and max Z of all cubes.
		/// </summary>
		public float? AvgZ
		{
			get
			{
				// Only a computed value is cached; with a null or empty Map the getter returns
				// null and checks again on the next read.
				if (_avgZ == null && Map != null && Map.Any())
				{
					float minVal = Single.MaxValue;
					float maxVal = Single.MinValue;
					foreach (var cube in Map)
					{
						minVal = Math.Min(minVal, cube.Z);
						maxVal = Math.Max(maxVal, cube.Z + cube.Depth);
					}
					if (minVal < Single.MaxValue && maxVal > Single.MinValue)
					{
						// Worked case: cubes at Z=0 with depth 3 and at Z=1 with depth 5 give min
						// 0 and max 6, so AvgZ is 3.
						_avgZ = (minVal + maxVal) / 2;
					}
				}
				return _avgZ;
			}
		}
	}
}
