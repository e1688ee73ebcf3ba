using System;
using System.Threading.Tasks;

namespace Belretor.RENTEVAN.Common.Threading
{
    /// <summary>
    /// A result settled once by the connection for a caller awaiting Task. Continuations run
    /// asynchronously, so a caller's code never runs on the connection's thread; later settle
    /// calls are ignored.
    /// </summary>
    public class TaskCompletion<T>
    {
        private readonly TaskCompletionSource<T> _source = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);

        public Task<T> Task => _source.Task;

        public void Complete(T result)
        {
            _source.TrySetResult(result);
        }

        public void Complete()
        {
            _source.TrySetResult(default(T));
        }

        public void Fail(Exception exception)
        {
            _source.TrySetException(exception ?? new InvalidOperationException("Operation failed."));
        }

        public void Cancel()
        {
            _source.TrySetCanceled();
        }
    }
}
