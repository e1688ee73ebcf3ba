/*
 * Wraps an outgoing request operation with the bookkeeping the request controller needs: the
 * correlation id of the current attempt, the retry count, and when it was created and last sent.
 * Retry replaces the Id and counts the attempt, while Created stays fixed so retries can be
 * ordered by age.
 */
namespace Belretor.RENTEVAN.API.Core.OutgoingRequests
{
    using System;
    using Belretor.RENTEVAN.Common.Validation;

    internal class RequestOperationEnvelope
    {
        #region Properties

        /// <summary>
        /// Private set because Retry replaces it, and the controller keys active operations by it.
        /// </summary>
        public Guid Id { get; private set; }

        public IOutgoingRequestOperation Operation { get; }

        public int RetryCount { get; private set; }

        public DateTime Created { get; }

        public DateTime Updated { get; private set; }

        #endregion

        #region Constructor

        public RequestOperationEnvelope(IOutgoingRequestOperation operation)
        {
            Ensure.NotNull(operation, nameof(operation));

            Id = Guid.NewGuid();
            Operation = operation;
            // Both start at the same UTC instant; Updated then moves on each send.
            Created = Updated = DateTime.UtcNow;
            RetryCount = 0;
        }

        #endregion

        #region Methods

        public void SetUpdated(DateTime updated)
        {
            Updated = updated;
        }

        public void Retry()
        {
            Id = Guid.NewGuid();
            RetryCount += 1;
        }

        #endregion

        public override string ToString()
        {
            return $"Id: '{Id:D}', Operation: [{Operation}], Retry Count: '{RetryCount}', Created: '{Created:HH:mm:ss.fff}', Updated: '{Updated:HH:mm:ss.fff}'";
        }
    }
}
