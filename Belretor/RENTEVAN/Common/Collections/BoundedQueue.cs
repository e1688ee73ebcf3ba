using System;

namespace Belretor.RENTEVAN.Common.Collections
{
    /// <summary>
    /// Fixed-capacity FIFO ring under a lock, shared by SpscQueue and MpmcQueue.
    /// </summary>
    public abstract class BoundedQueue<T> : IQueue<T>
    {
        private readonly object _lock = new object();
        private readonly T[] _items;
        private int _head;
        private int _count;

        protected BoundedQueue(int capacity)
        {
            if (capacity <= 0)
                throw new ArgumentOutOfRangeException(nameof(capacity));

            _items = new T[capacity];
        }

        public bool TryEnqueue(T item)
        {
            lock (_lock)
            {
                if (_count == _items.Length)
                    return false;

                _items[(_head + _count) % _items.Length] = item;
                _count++;
                return true;
            }
        }

        public bool TryDequeue(out T item)
        {
            lock (_lock)
            {
                if (_count == 0)
                {
                    item = default(T);
                    return false;
                }

                item = _items[_head];
                _items[_head] = default(T);
                _head = (_head + 1) % _items.Length;
                _count--;
                return true;
            }
        }
    }

    /// <summary>
    /// Bounded queue with one producer and one consumer (a subscription's event queue).
    /// </summary>
    public class SpscQueue<T> : BoundedQueue<T>
    {
        public SpscQueue(int capacity) : base(capacity) { }
    }

    /// <summary>
    /// Bounded queue for many producers and consumers (a connection's send queue).
    /// </summary>
    public class MpmcQueue<T> : BoundedQueue<T>
    {
        public MpmcQueue(int capacity) : base(capacity) { }

        public bool TryDequeue(ref T item)
        {
            if (!TryDequeue(out T dequeued))
                return false;

            item = dequeued;
            return true;
        }
    }
}
