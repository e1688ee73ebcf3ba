namespace Belretor.RENTEVAN.Common.Collections
{
    /// <summary>
    /// A queue whose items are handed one at a time, in order, to a consumer.
    /// </summary>
    public interface IQueueProcessor<T>
    {
        bool TryEnqueue(T item);

        /// <summary>
        /// Items queued and not yet handed to the consumer.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// No further item is handed to the consumer; queued items stay unprocessed.
        /// </summary>
        void RequestStop();
    }
}
