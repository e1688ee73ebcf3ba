/*
 * Result of an antenna query: the status and error text go to RequestResult, and the antenna type
 * is nullable, so a response can carry no type.
 */
using Belretor.RENTEVAN.API.Common.Messaging;

namespace Belretor.RENTEVAN.API.Client.Devices.Functionality.Antenna {
    public class GetAntennaResponse : RequestResult {
        internal GetAntennaResponse(RequestStatus status, AntennaType? antennaType, string errorMessage = null)
            : base(status, errorMessage) {
            AntennaType = antennaType;
        }

        public AntennaType? AntennaType { get; }
    }
}
