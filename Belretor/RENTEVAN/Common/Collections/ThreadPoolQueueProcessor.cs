using System;
using System.Threading;

namespace Belretor.RENTEVAN.Common.Collections
{
    /// <summary>
    /// Consumes the queue on thread-pool threads, one item at a time and in order: a drain is
    /// scheduled when an item arrives and none is running.
    /// </summary>
    public class ThreadPoolQueueProcessor<T> : IQueueProcessor<T>
    {
        private readonly IQueue<T> _queue;
        private readonly Action<T> _consumer;
        private int _count;
        private int _draining;
        private volatile bool _stopRequested;

        public ThreadPoolQueueProcessor(IQueue<T> queue, Action<T> consumer)
        {
            _queue = queue ?? throw new ArgumentNullException(nameof(queue));
            _consumer = consumer ?? throw new ArgumentNullException(nameof(consumer));
        }

        public int Count => Volatile.Read(ref _count);

        public bool TryEnqueue(T item)
        {
            if (_stopRequested || !_queue.TryEnqueue(item))
                return false;

            Interlocked.Increment(ref _count);
            ScheduleDrain();
            return true;
        }

        public void RequestStop()
        {
            _stopRequested = true;
        }

        private void ScheduleDrain()
        {
            if (Interlocked.CompareExchange(ref _draining, 1, 0) == 0)
                ThreadPool.UnsafeQueueUserWorkItem(_ => Drain(), null);
        }

        private void Drain()
        {
            while (!_stopRequested && _queue.TryDequeue(out var item))
            {
                Interlocked.Decrement(ref _count);
                _consumer(item);
            }

            Interlocked.Exchange(ref _draining, 0);
            // An item queued after the last dequeue but before the flag was released is drained now.
            if (!_stopRequested && Count > 0)
                ScheduleDrain();
        }
    }
}
