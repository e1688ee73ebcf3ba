/*
 * Outcome of CreateZone. Success is derived from Status being Success, so AlreadyExists marks a
 * failure; Id holds the Guid that was passed in.
 */
using System;
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Zones
{
    public class CreateZoneResult : Response
    {
        public enum RequestStatus : byte
        {
            Success,
            AlreadyExists
        }

        public Guid Id { get; }
        public RequestStatus Status { get; }

        internal CreateZoneResult(Guid id, RequestStatus status, string errorMessage = null) : base((status == RequestStatus.Success), errorMessage)
        {
            Id = id;
            Status = status;
        }
    }
}
