/*
 * Maps a SetProfile request to the profile Set message sent under DEVICE_PROFILE_SET, and maps the
 * RequestCompleted reply to a SetProfileResult.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Devices.Profiles;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;

using Response = Belretor.RENTEVAN.API.Client.Devices.Profiles.SetProfileResult;
using Request = Belretor.RENTEVAN.API.Client.Devices.Profiles.SetProfile;
using RequestDto = Belretor.RENTEVAN.Protocol.Client.Dto.ClientDeviceProfileDtos.Set;
using ResultDtoReceived = Belretor.RENTEVAN.Protocol.Core.Dto.CommonDtos.RequestCompleted;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{
    internal class SetProfileFormatter : OutgoingRequestFormatter<Request, Response, RequestDto, ResultDtoReceived>
    {
        public SetProfileFormatter() : base(
            ClientMessageId.DEVICE_PROFILE_SET,
            ClientMessageId.DEVICE_PROFILE_SET_COMPLETED)
        { }

        /// <summary>
        /// The device id is converted with ToULong. The profile id and profile parameter are
        /// forwarded as they are, in that argument order.
        /// </summary>
        protected override RequestDto CreateDataObjectFromRequest(Request request) =>
            new RequestDto(
                request.DeviceId.ToULong(),
                request.ProfileId,
                request.ProfileParameter);

        /// <summary>
        /// The status is a plain cast to the result's enum, so unknown values are not rejected; the
        /// error is copied.
        /// </summary>
        protected override Response CreateResponseFromDataObject(ResultDtoReceived dto)
            => new Response((Response.RequestStatus) dto.Status, dto.Error);
    }
}
