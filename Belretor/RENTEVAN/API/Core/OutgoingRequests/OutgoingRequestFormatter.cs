/*
 * Two abstract bases turn a typed request into a MessagePackage and a response package back into a
 * typed response. Both reject a package whose message id is not ResponseMessageId, then
 * deserialize its data into TResponseData and hand it to the subclass's
 * CreateResponseFromDataObject. The three-argument variant builds a package from only the message
 * id and correlation id. The four-argument variant has the subclass build a TRequestData,
 * serializes it with any metadata the request holds, and checks the two ids with Ensure.NotEqual.
 */
namespace Belretor.RENTEVAN.API.Core.OutgoingRequests
{
    using System;
    using Belretor.RENTEVAN.Common;
    using Common.Exceptions;
    using Common.Messaging;
    using Belretor.RENTEVAN.Common.Serialization;
    using Belretor.RENTEVAN.Common.Validation;
    using Protocol.Core.Dto;

    public abstract class OutgoingRequestFormatter<TRequest, TResponse, TResponseData> : IOutgoingRequestFormatter<TRequest, TResponse>
        where TRequest : IOutgoingRequest<TResponse>
    {
        #region Properties

        public ushort RequestMessageId { get; }

        public ushort ResponseMessageId { get; }

        #endregion

        #region Constructor

        protected OutgoingRequestFormatter(ushort requestMessageId, ushort responseMessageId)
        {
            RequestMessageId = requestMessageId;
            ResponseMessageId = responseMessageId;
        }

        #endregion

        #region Methods

        public Protocol.Core.Protocol.MessagePackage CreatePackageFromRequest(TRequest request, Guid correlationId, ISerializer<byte[]> serializer)
        {
            // Neither the request nor the serializer is read here; the package carries only the id
            // and correlation id.
            return new Protocol.Core.Protocol.MessagePackage(
                messageId: RequestMessageId,
                correlationId: correlationId);
        }

        public TResponse CreateResponseFromPacage(Protocol.Core.Protocol.MessagePackage package, ISerializer<byte[]> serializer)
        {
            if (package.MessageId != ResponseMessageId)
                throw new APIException($"Response and package message type mismatch. Expected '{ResponseMessageId}', Actual '{package.MessageId}'");

            // Metadata returned by the serializer is discarded.
            var responseObject = serializer.Deserialize<TResponseData>(package.Data, out _);

            return CreateResponseFromDataObject(responseObject);
        }

        #endregion

        protected abstract TResponse CreateResponseFromDataObject(TResponseData dto);
    }

    public abstract class OutgoingRequestFormatter<TRequest, TResponse, TRequestData, TResponseData> : IOutgoingRequestFormatter<TRequest, TResponse>
        where TRequest : IOutgoingRequest<TResponse>
    {
        #region Properties

        public ushort RequestMessageId { get; }

        public ushort ResponseMessageId { get; }

        #endregion

        #region Constructor

        protected OutgoingRequestFormatter(ushort requestMessageId, ushort responseMessageId)
        {
            Ensure.NotEqual(requestMessageId, responseMessageId, nameof(requestMessageId));

            RequestMessageId = requestMessageId;
            ResponseMessageId = responseMessageId;
        }

        #endregion

        #region Methods

        public Protocol.Core.Protocol.MessagePackage CreatePackageFromRequest(TRequest request, Guid correlationId, ISerializer<byte[]> serializer)
        {
            var requestData = CreateDataObjectFromRequest(request);

            // Requests implementing IMetadataHolder pass their metadata as a DTO; a null Metadata,
            // like a request without the interface, serializes with null metadata.
            var data = (request is IMetadataHolder metadataHolder)
                ? serializer.Serialize(requestData, metadataHolder.Metadata?.ToDto())
                : serializer.Serialize(requestData, null);

            // Packages built here always have version 0 and flags NONE.
            return new Protocol.Core.Protocol.MessagePackage(
                messageId: RequestMessageId,
                version: 0,
                correlationId: correlationId,
                data: data,
                flags: Protocol.Core.Protocol.MessageFlags.NONE);
        }

        public TResponse CreateResponseFromPacage(Protocol.Core.Protocol.MessagePackage package, ISerializer<byte[]> serializer)
        {
            // A mismatch throws before deserializing, so a package of another type never reaches
            // CreateResponseFromDataObject.
            if(package.MessageId != ResponseMessageId)
                throw new APIException($"Response and package message type mismatch. Expected '{ResponseMessageId}', Actual '{package.MessageId}'");

            var responseObject = serializer.Deserialize<TResponseData>(package.Data, out var metadataDto);

            return CreateResponseFromDataObject(responseObject);
        }

        #endregion

        #region Abstract

        /// <summary>
        /// Maps the request to the object the serializer writes as the package data.
        /// </summary>
        protected abstract TRequestData CreateDataObjectFromRequest(TRequest request);

        protected abstract TResponse CreateResponseFromDataObject(TResponseData dto);

        #endregion
    }
}
