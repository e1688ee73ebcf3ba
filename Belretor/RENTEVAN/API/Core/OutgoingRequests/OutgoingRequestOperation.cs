/*
 * Carries one outgoing request through its exchange with the server. CreateRequestPackage passes
 * the request, the caller's correlation id and the serializer to the formatter.
 * ProcessIncomingPackage then sorts each reply by message id into the expected response, one of
 * the preset error replies, or an unexpected message. The returned OperationResult tells the
 * caller either to stop tracking the request (Finish) or to send it again (Retry). The
 * TaskCompletion is resolved only on Finish paths.
 */
namespace Belretor.RENTEVAN.API.Core.OutgoingRequests
{
    using System;
    using System.Text;
    using Common;
    using Common.Exceptions;
    using Common.Messaging;
    using Belretor.RENTEVAN.Common.Serialization;
    using Belretor.RENTEVAN.Common.Threading;
    using Belretor.RENTEVAN.Common.Utils;
    using Formatters;
    using Protocol.Core.Dto;
    using Protocol.Core.Protocol;

    /// <summary>
    /// Binds one request to its formatter and completion. The completion receives exactly one
    /// outcome per handled reply, or a failure.
    /// </summary>
    internal sealed class OutgoingRequestOperation<TRequest, TResponse> : IOutgoingRequestOperation
        where TRequest : IOutgoingRequest<TResponse>
    {
        #region Fields

        private readonly TRequest _request;

        private readonly TaskCompletion<TResponse> _completion;

        private readonly ISerializer<byte[]> _serializer;

        private readonly IOutgoingRequestFormatter<TRequest, TResponse> _formatter;

        #endregion

        #region Properties

        public Guid Id { get; }

        public IRequestFormatter Formatter => _formatter;

        #endregion

        #region Constructor

        public OutgoingRequestOperation(TRequest request, TaskCompletion<TResponse> completion, IOutgoingRequestFormatter<TRequest, TResponse> formatter, ISerializer<byte[]> serializer)
        {
            // Id identifies the operation in logs and messages. It is separate from the
            // correlation id each CreateRequestPackage call receives, so a re-send under a new
            // correlation id keeps the same Id.
            Id = Guid.NewGuid();

            _request = request;
            _completion = completion;
            _serializer = serializer;
            _formatter = formatter;
        }

        #endregion

        #region Methods

        public MessagePackage CreateRequestPackage(Guid correlationId)
        {
            return _formatter.CreatePackageFromRequest(_request, correlationId, _serializer);
        }

        public OperationResult ProcessIncomingPackage(MessagePackage package)
        {
            try
            {
                // The expected response id is checked before the preset error ids. Any other id
                // fails the request.
                return package.MessageId == _formatter.ResponseMessageId
                    ? ProcessResponse(package)
                    : package.MessageId switch
                    {
                        _ when package.MessageId == MessagePackageIdPreset.BadRequest => ProcessBadRequest(package),
                        _ when package.MessageId == MessagePackageIdPreset.NotHandled => ProcessNotHandled(package),
                        _ when package.MessageId == MessagePackageIdPreset.NotAuthorized => ProcessNotAuthorized(package),
                        _ => ProcessUnexpectedResponse(package)
                    };
            }
            catch (Exception exception)
            {
                // Any exception from decoding or handling fails the completion, such as the
                // formatter's message id mismatch or a deserialization error. Returning Finish
                // then tells the caller to stop tracking the request.
                Fail(exception);
                return OperationResult.Finish;
            }
        }

        public void Fail(Exception exception)
        {
            _completion.Fail(exception);
        }

        private void Succeed(TResponse response)
        {
            _completion.Complete(response);
        }

        #endregion

        #region internal

        private OperationResult ProcessResponse(MessagePackage package)
        {
            // The formatter checks the message id again and deserializes the payload. An exception
            // here reaches the catch in ProcessIncomingPackage.
            var response = _formatter.CreateResponseFromPacage(package, _serializer);
            Succeed(response);

            return OperationResult.Finish;
        }

        private OperationResult ProcessNotAuthorized(MessagePackage package)
        {
            var errorDto = _serializer.Deserialize<ErrorDto>(package.Data, out _);

            // An empty message gives the default exception. The code is added only when it is
            // present.
            if (!string.IsNullOrEmpty(errorDto.Message))
            {
                // For Message 'denied' and Code 5 this gives "Authorization error: 'denied'. Code
                // '5'". Without a code, the text ends after the period and its trailing space.
                var exceptionMsg = $"Authorization error: '{errorDto.Message}'. " + (errorDto.Code.HasValue ? $"Code '{errorDto.Code}'" : "");

                Fail(new NotAuthorizedException(exceptionMsg));
            }
            else
            {
                Fail(new NotAuthorizedException());
            }

            return OperationResult.Finish;
        }

        private OperationResult ProcessBadRequest(MessagePackage package)
        {
            // BadRequest replies carry the same ErrorDto shape as NotAuthorized, but they fail
            // with ServerErrorException and a "Server error" prefix.
            var errorDto = _serializer.Deserialize<ErrorDto>(package.Data, out _);

            if (!string.IsNullOrEmpty(errorDto.Message))
            {
                var exceptionMsg = $"Server error: '{errorDto.Message}'. " + (errorDto.Code.HasValue ? $"Code '{errorDto.Code}'" : "");

                Fail(new ServerErrorException(exceptionMsg));
            }
            else
            {
                Fail(new ServerErrorException());
            }

            return OperationResult.Finish;
        }

        private OperationResult ProcessNotHandled(MessagePackage package)
        {
            var notHandledDto = _serializer.Deserialize<NotHandledDto>(package.Data, out _);

            // ControllerNotSet and QueueFull are treated as temporary server conditions and send
            // the request again. Every other reason fails it.
            switch (notHandledDto.Reason)
            {
                // NotReady and Busy return Retry and leave the completion untouched. The outcome
                // is then decided by a later reply or by the caller's retry handling.
                case NotHandledDto.NotHandledReason.NotReady:
                case NotHandledDto.NotHandledReason.Busy:
                    return OperationResult.Retry;
                default:
                    // The reason's enum name is printed, followed by the server message only when
                    // that message is non-empty.
                    var exceptionMsg = $"Unknown NotHandledReason: '{notHandledDto.Reason}'. {(!string.IsNullOrEmpty(notHandledDto.Message) ? $"Message: '{notHandledDto.Message}'" : "")}";
                    Fail(new NotHandledException(exceptionMsg));

                    return OperationResult.Finish;
            }
        }

        private OperationResult ProcessUnexpectedResponse(MessagePackage package)
        {
            var sb = new StringBuilder();
            // The exception text lists both message ids, this operation's ToString, the package
            // flags and correlation id, and a dump of the raw payload, so replies of the wrong
            // type can be diagnosed.
            sb.AppendLine($"Unexpected message received. Expected: '{_formatter.ResponseMessageId}', Received: '{package.MessageId}'.");

            sb.AppendLine($"Operation - [{this}]");
            sb.AppendLine($"Network Package - Flags: '{package.Flags}', CorrelationId: '{package.CorrelationId}'");
            sb.AppendLine("Data dump:");
            sb.AppendLine(Binary.DumpToString(package.Data));

            Fail(new UnexpectedMessageException(sb.ToString()));

            return OperationResult.Finish;
        }

        #endregion

        public override string ToString()
        {
            // Only the type names, the Id, and the request's and formatter's own ToString output
            // appear here. The serializer and completion are left out.
            return $"Request Type: '{typeof(TRequest).Name}', Response Type: '{typeof(TResponse).Name}', Id: '{Id:D}', Request: [{_request}], Formatter: [{_formatter}]";
        }
    }
}
