/*
 * Blocking queue built on the monitor of its inner Queue<T>: every member locks it, and each add
 * pulses one waiting thread. CompleteAdding pulses all waiting threads, so blocked takers wake and
 * return null once the queue is empty.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Veltelio.Utils.CommonStd.FromCommon.Classes
{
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
        Monitor.PulseAll(_queue);
      }
    }

    public void Add(T item, Action<T> onAdded = null)
    {
      lock (_queue)
      {
        if (_complete)
          throw new InvalidOperationException("Collection marked as complete with regards to additions");

        // The callback runs under the lock before the item is queued; if it throws, the item is
        // not added.
        onAdded?.Invoke(item);
        _queue.Enqueue(item);
        Monitor.Pulse(_queue);
      }
    }

    public T Take()
    {
      return AddAndTake(null);
    }

    public bool TryTake(out T item, int millisecondsTimeout = 0)
    {
      lock (_queue)
      {
        // Waits at most once, so if another thread takes the item first or the timeout passes, the
        // result is false with a null item.
        if (_queue.Count == 0 && !_complete && (millisecondsTimeout > 0))
          Monitor.Wait(_queue, millisecondsTimeout);

        item = (_queue.Count == 0) ? null : _queue.Dequeue();
        return item != null;
      }
    }

    public bool TryPeek(out T item, int millisecondsTimeout = 0)
    {
      lock (_queue)
      {
        if (_queue.Count == 0 && !_complete && (millisecondsTimeout > 0))
          Monitor.Wait(_queue, millisecondsTimeout);

        item = (_queue.Count == 0) ? null : _queue.Peek();
        return item != null;
      }
    }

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

        // Loops because being woken does not mean an item is still there.
        while (_queue.Count == 0 && !_complete)
        {
          Monitor.Wait(_queue);
        }

        return (_queue.Count == 0) ? null : _queue.Dequeue();
      }
    }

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
}
