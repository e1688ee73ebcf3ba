/*
 * Runs asynchronous delegates to completion on the calling thread, and adds helpers for timed
 * waits, for adapting tasks to the IAsyncResult callback pattern and for fire-and-forget work.
 * RunSyncPreserveContext installs a private single-threaded SynchronizationContext, posts the
 * delegate to it and pumps that context's queue on the current thread, so continuations that
 * captured the context run there too. The posted wrapper stores any exception on the context and,
 * in its finally block, queues the item that stops the pump. The pump rethrows a stored exception
 * wrapped in AggregateException, and the caller's previous context is put back afterwards.
 */
using Veltelio.Utils.CommonStd.Logging;
using Veltelio.Utils.CommonStd.OperationContext;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Veltelio.Utils.CommonStd.Tasks
{
    public static class AsyncHelper
    {
        private sealed class ExclusiveSynchronizationContext : SynchronizationContext
        {
            /// <summary>
            /// Post sets this after each enqueue. Set comes after the lock is released, so a Post
            /// that lands between the loop's empty check and WaitOne still leaves the event set,
            /// and the loop wakes for that work.
            /// </summary>
            private readonly AutoResetEvent _workItemsWaiting = new AutoResetEvent(false);
            private readonly Queue<Tuple<SendOrPostCallback, object>> _items = new Queue<Tuple<SendOrPostCallback, object>>();
            /// <summary>
            /// Written only by the callback that EndMessageLoop queues, which runs on the loop
            /// thread, so items queued ahead of it run before the loop exits.
            /// </summary>
            private bool _done;
            public Exception InnerException { get; set; }

            public override void Send(SendOrPostCallback d, object state)
            {
                // Synchronous Send is refused; callbacks run only through the queue.
                throw new NotSupportedException("We cannot send to our same thread");
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                lock (_items)
                {
                    _items.Enqueue(Tuple.Create(d, state));
                }

                _workItemsWaiting.Set();
            }

            public void EndMessageLoop()
            {
                // The flag is set through the queue rather than directly, so it takes effect only
                // after everything posted before it has run.
                Post(_ => { _done = true; }, null);
            }

            public void BeginMessageLoop()
            {
                while (!_done)
                {
                    Tuple<SendOrPostCallback, object> task = null;
                    lock (_items)
                    {
                        // The item is taken under the lock but invoked outside it, so other
                        // threads can keep posting while it runs.
                        if (_items.Count > 0)
                        {
                            task = _items.Dequeue();
                        }
                    }
                    if (task != null)
                    {
                        task.Item1(task.Item2);
                        // Checked after each callback. Once the wrapped delegate has failed, the
                        // loop throws at once, and later queued items, including the stop item,
                        // are not run.
                        if (InnerException != null) // the method threw an exeption
                        {
                            throw new AggregateException("AsyncHelpers.Run method threw an exception.", InnerException);
                        }
                    }
                    else
                    {
                        // When the queue is empty, the loop blocks until the next Post signals the
                        // event.
                        _workItemsWaiting.WaitOne();
                    }
                }
            }

            public override SynchronizationContext CreateCopy()
            {
                // Returning the same instance means that copies of the captured context still post
                // to this queue and this loop.
                return this;
            }
        }

        /// <summary>
        /// Blocks until the Task returned by task completes. If that Task faults, the exception
        /// reaches the caller as the inner exception of an AggregateException.
        /// </summary>
        public static void RunSyncPreserveContext(Func<Task> task)
        {
            SynchronizationContext oldContext = SynchronizationContext.Current;
            var synch = new ExclusiveSynchronizationContext();
            SynchronizationContext.SetSynchronizationContext(synch);
            synch.Post(async _ =>
            {
                try
                {
                    await task();
                }
                catch (Exception e)
                {
                    synch.InnerException = e;
                    throw;
                }
                finally
                {
                    // Runs on success and on failure, and queues the stop item behind any pending
                    // work.
                    synch.EndMessageLoop();
                }
            }, null);
            try
            {
                synch.BeginMessageLoop();
            }
            // Restored also when the loop throws, so the thread does not keep a stopped context.
            finally
            {
                SynchronizationContext.SetSynchronizationContext(oldContext);
            }
        }

        /// <summary>
        /// Works like the non-generic overload. The final continuation writes ret on this thread
        /// before the loop ends, so ret is set by the time it is returned.
        /// </summary>
        public static T RunSyncPreserveContext<T>(Func<Task<T>> task)
        {
            SynchronizationContext oldContext = SynchronizationContext.Current;
            var synch = new ExclusiveSynchronizationContext();
            SynchronizationContext.SetSynchronizationContext(synch);
            T ret = default;
            synch.Post(async _ =>
            {
                try
                {
                    ret = await task();
                }
                catch (Exception e)
                {
                    synch.InnerException = e;
                    throw;
                }
                finally
                {
                    synch.EndMessageLoop();
                }
            }, null);
            try
            {
                synch.BeginMessageLoop();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(oldContext);
            }
            return ret;
        }

        /// <summary>
        /// Races task against a timer, and on timeout task keeps running. For example, with a
        /// 2-second timeout, a task that finishes after 0.5 seconds gives Success true with its
        /// result, and one that finishes after 3 seconds gives Success false. Reading Result on a
        /// task that faulted or was canceled in time throws.
        /// </summary>
        public static async Task<WaitResult<T>> WaitFor<T>(Task<T> task, TimeSpan timeout)
        {
            Task completedTask = await Task.WhenAny(task, Task.Delay(timeout, CancellationToken.None));
            if (completedTask != task)
                return new WaitResult<T>(false); // timed out
            return new WaitResult<T>(true) { Result = task.Result };
        }

        /// <summary>
        /// Returns true when the source's task completed within timeout, and the value is
        /// discarded. A faulted or canceled task throws through the inner WaitFor.
        /// </summary>
        public static async Task<bool> WaitFor<T>(TaskCompletionSource<T> taskSource, TimeSpan timeout)
        {
            var res = await WaitFor(taskSource.Task, timeout);
            return res.Success;
        }

        /// <summary>
        /// Unlike the generic overload, this never reads the outcome, so a faulted or canceled task
        /// that finishes in time still yields true.
        /// </summary>
        public static async Task<bool> WaitFor(Task task, TimeSpan timeout)
        {
            Task completedTask = await Task.WhenAny(task, Task.Delay(timeout, CancellationToken.None));
            return completedTask == task;
        }

        /// <summary>
        /// Adapts a task to the Begin/End pattern: the returned IAsyncResult carries state, and
        /// callback receives it once the outcome is known.
        /// </summary>
        public static IAsyncResult HandleCallback<T>(this Task<T> task, AsyncCallback callback, object state)
        {
            return HandleCallbackInternal<T>(task, callback, state);
        }

        public static IAsyncResult HandleCallback(this Task task, AsyncCallback callback, object state)
        {
            return HandleCallbackInternal<object>(task, callback, state);
        }

        /// <summary>
        /// If the task already carries the same state object (compared by reference), it is
        /// returned as is. Otherwise a TaskCompletionSource created with state mirrors the task's
        /// outcome, because a task's AsyncState cannot be changed after creation.
        /// </summary>
        private static IAsyncResult HandleCallbackInternal<T>(this Task task, AsyncCallback callback, object state)
        {
            if (task.AsyncState == state)
            {
                task.ContinueWith(t => callback?.Invoke(t));
                return task;
            }

            var tcs = new TaskCompletionSource<T>(state);
            task.ContinueWith(
                t =>
                {
                    if (t.IsFaulted)
                    {
                        if (t.Exception != null)
                        {
                            // InnerExceptions is passed so that the mirror holds the original
                            // exceptions rather than one nested AggregateException.
                            tcs.TrySetException(t.Exception.InnerExceptions);
                        }
                    }
                    else if (t.IsCanceled)
                    {
                        tcs.TrySetCanceled();
                    }
                    else
                    {
                        // For a non-generic Task, which arrives with T as object, the cast yields
                        // null and the result is set to null.
                        var resultTask = t as Task<T>;
                        tcs.TrySetResult(resultTask != null ? resultTask.Result : default);
                    }

                    // Called after the mirror is completed, so an End method that the callback
                    // calls on tcs.Task finds a finished task.
                    callback?.Invoke(tcs.Task);
                },
                CancellationToken.None,
                TaskContinuationOptions.None,
                TaskScheduler.Default);
            return tcs.Task;
        }

        /// <summary>
        /// Returns at once. Exceptions from action are logged and never passed to the caller.
        /// </summary>
        public static void RunBackgroundTask(Action action)
        {
            Task.Run(() =>
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Logger.Exception(e, "Unhandled background thread exception");
                }
            });
        }

        public static void RunBackgroundTaskPreserveScope(Func<Task> task)
        {
            // Captured on the calling thread before Task.Run, so the worker restores the caller's
            // scope.
            var scope = OperationContextScope.Save();

            Task.Run(async () =>
            {
                try
                {
                    // The restored scope is disposed when the delegate's Task completes or throws,
                    // before the exception is logged.
                    using (scope.Restore())
                    {
                        await task();
                    }
                }
                catch (Exception e)
                {
                    Logger.Exception(e, "Unhandled background thread exception");
                }
            });
        }

        /// <summary>
        /// Result of WaitFor&lt;T&gt;. When Success is false the wait timed out, and Result stays
        /// at its default.
        /// </summary>
        public class WaitResult<T>
        {
            public readonly bool Success;
            public T Result;

            internal WaitResult(bool success)
            {
                Success = success;
            }
        }
    }
}
