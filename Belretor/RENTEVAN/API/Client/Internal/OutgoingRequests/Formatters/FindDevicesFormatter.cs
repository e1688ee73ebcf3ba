/*
 * Converts a device search into a FindAll query DTO and the FindAllCompleted reply into a Device
 * array. It follows the same shape as the beacon search. The differences are that the query adds
 * ModelNumber and each device carries Lock and no parent or gateway ids.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using System.Linq;
using Belretor.RENTEVAN.API.Client.Devices;
using Belretor.RENTEVAN.API.Client.Devices.DeviceMode;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using Belretor.RENTEVAN.Common.Utils;
using Belretor.RENTEVAN.Protocol.Core.Dto;
using FindAllDto = Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceDtos.FindAll;
using FindAllCompletedDto = Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceDtos.FindAllCompleted;
using QueryDto = Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceDtos.Query;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{
	internal class
		FindDevicesFormatter : OutgoingRequestFormatter<FindDevices, Device[], FindAllDto, FindAllCompletedDto>
	{
		public FindDevicesFormatter()
			: base(ClientMessageId.DEVICE_FIND_ALL, ClientMessageId.DEVICE_FIND_ALL_COMPLETED)
		{
		}

		protected override FindAllDto CreateDataObjectFromRequest(FindDevices request)
		{
			DeviceQuery q = request.Query;
			// Id and Mode are cast to nullable wire types, so unset filters can travel as absent.
			// The other filters copy across, with ModelNumber placed between the battery bounds
			// and Mode.
			return new FindAllDto(new QueryDto((ulong?) q.Id, q.MinBatteryLevel, q.MaxBatteryLevel, q.ModelNumber,
				(byte?) q.Mode, q.FirmwareVersion, q.HardwareVersion));
		}

		protected override Device[] CreateResponseFromDataObject(FindAllCompletedDto dto)
		{
			// A null Devices list becomes an empty array and not null.
			if (dto.Devices == null) return new Device[] { };

			// One Device is built per record, in reply order. The raw id is wrapped in a DeviceId,
			// Mode goes through Enumeration.Cast and LastActive through FromDto.
			return dto.Devices.Select(d => new Device(new DeviceId(d.Id),
				d.BatteryLevel,
				d.ModelNumber,
				Enumeration.Cast<DeviceMode>(d.Mode), d.Firmware, d.Hardware, d.Lock,
				d.LastActive.FromDto())).ToArray();
		}
	}
}
