/*
 * Expresses a lock command as a SetDeviceFunctionality message with the Lock functionality code
 * under DEVICE_SET_FUNCTIONALITY, and turns the RequestCompleted reply into a functionality
 * RequestResult.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using System;
using Belretor.RENTEVAN.API.Client.Devices.Functionality;
using Belretor.RENTEVAN.API.Client.Devices.Functionality.Lock;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using Belretor.RENTEVAN.Common.Utils;
using RequestDto = Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceFunctionalityDtos.SetDeviceFunctionality;
using RequestDtoResult = Belretor.RENTEVAN.Protocol.Core.Dto.CommonDtos.RequestCompleted;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{
    internal class SetLockFormatter : OutgoingRequestFormatter<
        SetLockRequest, RequestResult, RequestDto, RequestDtoResult >
    {
        public SetLockFormatter() : base(ClientMessageId.DEVICE_SET_FUNCTIONALITY, ClientMessageId.DEVICE_SET_FUNCTIONALITY_COMPLETED)
        { }

        /// <summary>
        /// The payload holds two bytes in a fixed order: the lock value first, then the Multicast
        /// value converted by Convert.ToByte, which gives 1 for true and 0 for false when it is a
        /// bool.
        /// </summary>
        protected override RequestDto CreateDataObjectFromRequest(SetLockRequest request) => new RequestDto(
            request.DeviceId.ToULong(),
            (int) DeviceFunctionality.Lock,
            new[] { request.Lock, Convert.ToByte(request.Multicast) });

        /// <summary>
        /// The status goes through Enumeration.Cast, and the error is copied as received.
        /// </summary>
        protected override RequestResult CreateResponseFromDataObject(RequestDtoResult dto) => new RequestResult(
            Enumeration.Cast<RequestResult.RequestStatus>(dto.Status),
            dto.Error);
    }
}
