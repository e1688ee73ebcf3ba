/*
 * Maps the DevicePrioritySet DTO, aliased DtoDevicePrioritySet so it does not clash with the API
 * event of the same name, into a DevicePrioritySet event for DEVICE_PRIORITY_ON_SUCCEED.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Devices.DevicePriority;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.Subscriptions;
using Belretor.RENTEVAN.Common.Utils;
using Belretor.RENTEVAN.Protocol.Client.Dto;
using static Belretor.RENTEVAN.Protocol.Client.Dto.ClientDevicePriorityDtos;
using DevicePrioritySet = Belretor.RENTEVAN.API.Client.Devices.DevicePriority.DevicePrioritySet;
using DtoDevicePrioritySet = Belretor.RENTEVAN.Protocol.Client.Dto.ClientDevicePriorityDtos.DevicePrioritySet;

namespace Belretor.RENTEVAN.API.Client.Internal.Subscriptions.Formatters
{
    internal class DevicePrioritySetFormatter : SubscriptionFormatter<DevicePrioritySet, DtoDevicePrioritySet>
    {
        public DevicePrioritySetFormatter() 
            : base(ClientMessageId.DEVICE_PRIORITY_ON_SUCCEED, (ushort)SubscriptionEventType.DevicePrioritySet)
        {
        }

        /// <summary>
        /// The device id goes through an explicit DeviceId conversion and the priority passes
        /// through as received; the last constructor argument is null rather than taken from the
        /// DTO.
        /// </summary>
        protected override DevicePrioritySet CreateEvent(DtoDevicePrioritySet dto) =>
            new DevicePrioritySet((DeviceId) dto.DeviceId, dto.Priority, null);
    }
}
