using System;
using System.Threading;

namespace Belretor.RENTEVAN.Common.Utils
{
    public static class ThreadPoolDispatch
    {
        /// <summary>
        /// Runs the action on a thread-pool thread, not on the caller's.
        /// </summary>
        public static void ExecuteAction(Action action)
        {
            ThreadPool.UnsafeQueueUserWorkItem(_ => action(), null);
        }
    }
}
