/*
 * Provides two producer/consumer queues of reference types. SlimBlockingQueue guards its queue
 * with Monitor: adders pulse one waiting thread, takers loop on Monitor.Wait, and CompleteAdding
 * wakes them all so takers facing an empty queue return null. SlimAsyncQueue guards its item queue
 * and a queue of waiting TaskCompletionSources with a one-slot SemaphoreSlim. A taker that finds
 * no item parks a waiter, AddAsync hands an item straight to the first waiter that still accepts
 * it, and completion cancels the waiters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Veltelio.Utils.CommonStd.Classes
{
    /// <summary>
    /// T is a class so that null can mean no item in the take methods.
    /// </summary>
    public class SlimBlockingQueue<T> where T : class
    {
        private readonly Queue<T> _queue = new Queue<T>();
        private bool _complete = false;

        public int Count()
        {
            lock (_queue)
                return _queue.Count;
        }

        public void CompleteAdding()
        {
            lock (_queue)
            {
                _complete = true;
                // Wakes every blocked taker; those that find the queue empty return null.
                Monitor.PulseAll(_queue);
            }
        }

        public void Add(T item, Action<T> onAdded = default(Action<T>))
        {
            lock (_queue)
            {
                if (_complete)
                    throw new InvalidOperationException("Collection marked as complete with regards to additions");
                // Runs inside the lock before the item is queued, so no taker sees the item first;
                // if it throws, nothing is queued.
                onAdded?.Invoke(item);
                _queue.Enqueue(item);
                Monitor.Pulse(_queue);
            }
        }

        /// <summary>
        /// Blocks until an item arrives; returns null only after CompleteAdding with the queue
        /// empty.
        /// </summary>
        public T Take()
        {
            return AddAndTake(null);
        }

        public T[] TakeAll()
        {
            lock (_queue)
            {
                // Loops because another taker can empty the queue between the pulse and this
                // thread getting the lock back.
                while (_queue.Count == 0 && !_complete)
                    Monitor.Wait(_queue);
                if (_queue.Count == 0)
                    return null;
                T[] returned = _queue.ToArray();
                _queue.Clear();
                return returned;
            }
        }

        public bool TryTake(out T item, int millisecondsTimeout = 0)
        {
            lock (_queue)
            {
                // Waits at most once, so a wake-up whose item another thread already took returns
                // false before the timeout; a timeout of 0 never waits.
                if (_queue.Count == 0 && !_complete && millisecondsTimeout > 0)
                    Monitor.Wait(_queue, millisecondsTimeout);
                item = _queue.Count == 0 ? null : _queue.Dequeue();
                return item != null;
            }
        }

        public bool TryPeek(out T item, int millisecondsTimeout = 0)
        {
            lock (_queue)
            {
                if (_queue.Count == 0 && !_complete && millisecondsTimeout > 0)
                    Monitor.Wait(_queue, millisecondsTimeout);
                item = _queue.Count == 0 ? null : _queue.Peek();
                return item != null;
            }
        }

        /// <summary>
        /// A non-null item is queued before taking, and the oldest item is returned, which is the
        /// given item only if the queue was empty; no pulse is sent because this thread takes at
        /// once.
        /// </summary>
        public T AddAndTake(T item)
        {
            lock (_queue)
            {
                if (item != null)
                {
                    if (_complete)
                        throw new InvalidOperationException("Collection marked as complete with regards to additions");
                    _queue.Enqueue(item);
                }
                while (_queue.Count == 0 && !_complete)
                    Monitor.Wait(_queue);
                return _queue.Count == 0 ? null : _queue.Dequeue();
            }
        }

        /// <summary>
        /// Returns a copy, so callers can enumerate it without holding the lock.
        /// </summary>
        public IEnumerable<T> ToArray()
        {
            lock (_queue)
                return _queue.ToArray();
        }

        public void Clear()
        {
            lock (_queue)
                _queue.Clear();
        }
    }

    public class SlimAsyncQueue<T> where T : class
    {
        private readonly Queue<T> _queue = new Queue<T>();
        private readonly Queue<TaskCompletionSource<T>> _waiters = new Queue<TaskCompletionSource<T>>();
        /// <summary>
        /// Used as a mutex that can be awaited with a cancellation token; every method holds it
        /// while touching _queue, _waiters or _complete.
        /// </summary>
        private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);
        private bool _complete = false;

        public async Task<int> CountAsync()
        {
            return await CountAsync(CancellationToken.None);
        }

        public async Task<int> CountAsync(CancellationToken ct)
        {
            await _semaphore.WaitAsync(ct);
            try
            {
                return _queue.Count;
            }
            finally
            {
                _semaphore.Release();
            }
        }

        public async Task CompleteAddingAsync()
        {
            await CompleteAddingAsync(CancellationToken.None);
        }

        public async Task CompleteAddingAsync(CancellationToken ct)
        {
            await _semaphore.WaitAsync(ct);
            try
            {
                _complete = true;
                // Pending TakeAsync calls then throw TaskCanceledException.
                foreach (var waiter in _waiters)
                {
                    waiter.TrySetCanceled();
                }
                return;
            }
            finally
            {
                _semaphore.Release();
            }
        }

        public async Task AddAsync(T item)
        {
            await AddAsync(item, CancellationToken.None);
        }

        public async Task AddAsync(T item, CancellationToken ct)
        {
            await _semaphore.WaitAsync(ct);
            try
            {
                if (_complete)
                    throw new InvalidOperationException("Collection marked as complete with regards to additions");
                // Waiters already cancelled by their token refuse the result, so the loop skips
                // them; the item is queued only if no waiter takes it.
                while (_waiters.Count > 0)
                {
                    if (_waiters.Dequeue().TrySetResult(item))
                        return;
                }
                _queue.Enqueue(item);
            }
            finally
            {
                _semaphore.Release();
            }
        }

        public async Task ClearAsync()
        {
            await ClearAsync(CancellationToken.None);
        }

        public async Task ClearAsync(CancellationToken ct)
        {
            await _semaphore.WaitAsync(ct);
            try
            {
                // Only items are cleared; parked waiters keep waiting.
                _queue.Clear();
            }
            finally
            {
                _semaphore.Release();
            }
        }

        public async Task<T> TakeAsync()
        {
            return await TakeAsync(CancellationToken.None);
        }

        public async Task<T> TakeAsync(CancellationToken ct)
        {
            return await AddAndTakeAsync(null, ct);
        }

        public async Task<T> AddAndTakeAsync(T item)
        {
            return await AddAndTakeAsync(item, CancellationToken.None);
        }

        /// <summary>
        /// Returns the oldest item; with an empty queue it parks a waiter and releases the
        /// semaphore before awaiting, so AddAsync can complete it.
        /// </summary>
        public async Task<T> AddAndTakeAsync(T item, CancellationToken ct)
        {
            TaskCompletionSource<T> source;
            await _semaphore.WaitAsync(ct);
            CancellationTokenRegistration reg;
            try
            {
                ct.ThrowIfCancellationRequested();
                if (item != null)
                {
                    if (_complete)
                        throw new InvalidOperationException("Collection marked as complete with regards to additions");
                    _queue.Enqueue(item);
                }
                ct.ThrowIfCancellationRequested();
                if (_queue.Count > 0)
                    return _queue.Dequeue();
                // Completed and empty ends in TaskCanceledException, unlike the null from the
                // blocking queue.
                if (_complete)
                    throw new TaskCanceledException();
                // Asynchronous continuations keep the taker's code from running inside AddAsync
                // while AddAsync still holds the semaphore.
                source = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
                reg = ct.Register(() => { source.TrySetCanceled(); });
                // Checked after registering so a token cancelled before Register throws here
                // instead of parking an already cancelled waiter.
                ct.ThrowIfCancellationRequested();
                _waiters.Enqueue(source);
            }
            finally
            {
                _semaphore.Release();
            }
            var returnValue = await source.Task;
            reg.Dispose();
            return returnValue;
        }
    }
}
