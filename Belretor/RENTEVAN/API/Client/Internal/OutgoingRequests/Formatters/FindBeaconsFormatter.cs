/*
 * Converts a beacon search into a FindAll query DTO, and turns the FindAllCompleted reply into an
 * array of Beacon objects. The request's BeaconQuery filters are copied field by field into the
 * query DTO. Each returned beacon record becomes one Beacon, in the reply's order.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using System.Linq;
using Belretor.RENTEVAN.API.Client.Beacons;
using Belretor.RENTEVAN.API.Client.Devices.DeviceMode;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using Belretor.RENTEVAN.Common.Utils;
using Belretor.RENTEVAN.Protocol.Core.Dto;
using FindAllDto = Belretor.RENTEVAN.Protocol.Client.Dto.ClientBeaconDtos.FindAll;
using FindAllCompletedDto = Belretor.RENTEVAN.Protocol.Client.Dto.ClientBeaconDtos.FindAllCompleted;
using QueryDto = Belretor.RENTEVAN.Protocol.Client.Dto.ClientBeaconDtos.Query;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{
	internal class
		FindBeaconsFormatter : OutgoingRequestFormatter<FindBeacons, Beacon[], FindAllDto, FindAllCompletedDto>
	{
		public FindBeaconsFormatter()
			: base(ClientMessageId.BEACON_FIND_ALL, ClientMessageId.BEACON_FIND_ALL_COMPLETED)
		{
		}

		protected override FindAllDto CreateDataObjectFromRequest(FindBeacons request)
		{
			BeaconQuery q = request.Query;
			// Id and Mode are cast to nullable wire types so the query can carry them as absent
			// filters. The battery bounds and both versions are copied unchanged.
			return new FindAllDto(new QueryDto((ulong?) q.Id, q.MinBatteryLevel, q.MaxBatteryLevel,
				(byte?) q.Mode, q.FirmwareVersion, q.HardwareVersion));
		}

		protected override Beacon[] CreateResponseFromDataObject(FindAllCompletedDto dto)
		{
			// A missing Beacons list yields an empty array, so callers get an array and not null.
			if (dto.Beacons == null) return new Beacon[] { };

			// For each record, the own, parent and gateway ids are each wrapped in a DeviceId.
			// Mode goes through Enumeration.Cast and LastActive is converted with FromDto.
			return dto.Beacons.Select(b => new Beacon(new DeviceId(b.Id),
				new DeviceId(b.ParentId),
				new DeviceId(b.GatewayId),
				b.BatteryLevel, Enumeration.Cast<DeviceMode>(b.Mode), b.ScanWindow, b.Firmware, b.Hardware,
				b.LastActive.FromDto())).ToArray();
		}
	}
}
