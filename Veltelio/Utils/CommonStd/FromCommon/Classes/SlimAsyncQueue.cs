/*
 * Queues items for asynchronous consumers, with a one-slot SemaphoreSlim acting as an async lock
 * around the item queue, the queue of pending takers and the completion flag. An add hands its
 * item straight to the oldest pending taker when there is one. A taker gets a queued item, gets
 * null after completion, or waits on a TaskCompletionSource.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Veltelio.Utils.CommonStd.FromCommon.Classes
{
  public class SlimAsyncQueue<T> where T : class
  {
    private readonly Queue<T> _queue = new Queue<T>();
    private readonly Queue<TaskCompletionSource<T>> _waiters = new Queue<TaskCompletionSource<T>>();
    private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);
    private bool _complete = false;

    public async Task<int> CountAsync() => await CountAsync(CancellationToken.None);
    public async Task<int> CountAsync(CancellationToken ct)
    {
      await _semaphore.WaitAsync(ct);
      try { return _queue.Count; }
      finally { _semaphore.Release(); }
    }

    public async Task CompleteAddingAsync() => await CompleteAddingAsync(CancellationToken.None);
    public async Task CompleteAddingAsync(CancellationToken ct)
    {
      await _semaphore.WaitAsync(ct);
      try
      {
        // Pending waiters are released here with null, since no later add can end them.
        _complete = true;
        while (_waiters.Count > 0)
          _waiters.Dequeue().TrySetResult(null);
      }
      finally { _semaphore.Release(); }
    }

    public async Task AddAsync(T item) => await AddAsync(item, CancellationToken.None);
    public async Task AddAsync(T item, CancellationToken ct)
    {
      await _semaphore.WaitAsync(ct);
      try
      {
        if (_complete)
          throw new InvalidOperationException("Collection marked as complete with regards to additions");

        // A waiter whose token was cancelled already has a result, so TrySetResult fails and the
        // next waiter is tried; the item is queued only when no waiter accepts it.
        while (_waiters.Count > 0)
          if (_waiters.Dequeue().TrySetResult(item))
            return;
        _queue.Enqueue(item);
      }
      finally { _semaphore.Release(); }
    }

    public async Task ClearAsync() => await ClearAsync(CancellationToken.None);
    public async Task ClearAsync(CancellationToken ct)
    {
      await _semaphore.WaitAsync(ct);
      try { _queue.Clear(); }
      finally { _semaphore.Release(); }
    }

    public async Task<T> TakeAsync() => await TakeAsync(CancellationToken.None);
    public async Task<T> TakeAsync(CancellationToken ct)
    {
      // A null item means take without adding.
      return await AddAndTakeAsync(null, ct);
    }

    public async Task<T> AddAndTakeAsync(T item) => await AddAndTakeAsync(item, CancellationToken.None);
    public async Task<T> AddAndTakeAsync(T item, CancellationToken ct)
    {
      TaskCompletionSource<T> tcs;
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

        // An added item goes to the back, so AddAndTakeAsync returns that same item only when the
        // queue was empty; otherwise it returns the oldest item.
        if (_queue.Count > 0)
          return _queue.Dequeue();
        if (_complete)
          return null;

        // Continuations run asynchronously, so an AddAsync that completes this source while
        // holding the semaphore does not run the taker's code inline.
        tcs = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        // Cancellation ends the wait with TaskCanceledException when the task is awaited; the
        // cancelled source stays in _waiters until an add or completion removes it.
        reg = ct.Register(() => tcs.TrySetCanceled());

        ct.ThrowIfCancellationRequested();

        _waiters.Enqueue(tcs);
      }
      finally { _semaphore.Release(); }

      var result = await tcs.Task;
      reg.Dispose();
      return result;
    }
  }
}
