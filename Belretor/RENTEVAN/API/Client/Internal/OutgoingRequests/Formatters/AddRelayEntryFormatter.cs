/*
 * Turns an AddRelayEntryRequest into the protocol AddRelayEntry object sent under RELAY_ENTRY_ADD.
 * It also turns the AddRelayEntryResult that comes back into an AddRelayEntryResponse. Both
 * overrides only map fields, with no validation.
 */
using Belretor.RENTEVAN.Protocol.Client.Protocol;
using Belretor.RENTEVAN.API.Client.Beacons.Relay;
using Belretor.RENTEVAN.API.Common;
using Belretor.RENTEVAN.API.Core.OutgoingRequests;
using Belretor.RENTEVAN.Common.Utils;

namespace Belretor.RENTEVAN.API.Client.Internal.OutgoingRequests.Formatters
{
    using Response = Beacons.Relay.AddRelayEntryResponse;
    using Entry = Protocol.Client.Dto.ClientRelayDtos.AddRelayEntry;
    using EntryResult = Protocol.Client.Dto.ClientRelayDtos.AddRelayEntryResult;

    internal class AddRelayEntryFormatter : OutgoingRequestFormatter<AddRelayEntryRequest, Response, Entry, EntryResult>
    {
        public AddRelayEntryFormatter() : base(
            ClientMessageId.RELAY_ENTRY_ADD,
            ClientMessageId.RELAY_ENTRY_ADD_RESULT)
        { }

        protected override Entry CreateDataObjectFromRequest(AddRelayEntryRequest request)
        {
            // Arguments follow the DTO constructor order: relay id, entry identifier, radius and
            // priority, then a delay and an action for entering and for leaving. Both actions go
            // out as byte casts.
            return new Entry(
                (ulong) request.RelayId,
                request.RelayEntryIdentifier,
                request.SignalRadius,
                request.Priority,
                request.OnEnterRadiusDelay,
                (byte) request.OnEnterRadiusAction,
                request.OnLeaveRadiusDelay,
                (byte) request.OnLeaveRadiusAction);
        }

        /// <summary>
        /// The relay id comes back wrapped in a DeviceId. The status is cast straight to
        /// StatusCode, so unknown values pass through. No error text is read from this reply.
        /// </summary>
        protected override Response CreateResponseFromDataObject(EntryResult dto) 
            => new Response(new DeviceId(dto.RelayId), dto.RelayEntryIdentifier, (StatusCode) dto.Status);
    }
}
