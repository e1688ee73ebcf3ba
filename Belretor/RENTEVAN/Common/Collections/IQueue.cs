namespace Belretor.RENTEVAN.Common.Collections
{
    public interface IQueue<T>
    {
        /// <summary>
        /// False when the queue is full.
        /// </summary>
        bool TryEnqueue(T item);

        bool TryDequeue(out T item);
    }
}
