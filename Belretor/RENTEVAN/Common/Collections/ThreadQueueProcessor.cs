using System;
using System.Threading;

namespace Belretor.RENTEVAN.Common.Collections
{
    /// <summary>
    /// Consumes the queue on a dedicated thread between Start and Stop. Stop waits for the
    /// thread (stopWait, 5 s by default), then calls Clean for what is left in the queue.
    /// </summary>
    public abstract class ThreadQueueProcessor<T>
    {
        protected readonly IQueue<T> _queue;
        private readonly Action<T> _consumer;
        private readonly TimeSpan _stopWait;
        private readonly AutoResetEvent _signal = new AutoResetEvent(false);
        private Thread _thread;
        private volatile bool _stopRequested;
        private volatile bool _stopped = true;

        protected ThreadQueueProcessor(IQueue<T> queue, Action<T> consumer, TimeSpan? stopWait)
        {
            _queue = queue ?? throw new ArgumentNullException(nameof(queue));
            _consumer = consumer ?? throw new ArgumentNullException(nameof(consumer));
            _stopWait = stopWait ?? TimeSpan.FromSeconds(5);
        }

        public bool IsStopped => _stopped;

        public void Start()
        {
            if (!_stopped)
                return;

            _stopRequested = false;
            _stopped = false;
            _thread = new Thread(Run) { IsBackground = true, Name = GetType().Name };
            _thread.Start();
        }

        public void Stop()
        {
            _stopRequested = true;
            _signal.Set();
            var thread = _thread;
            if (thread != null && thread != Thread.CurrentThread)
                thread.Join(_stopWait);

            Clean();
        }

        public bool TryEnqueue(T item)
        {
            if (_stopRequested || !_queue.TryEnqueue(item))
                return false;

            _signal.Set();
            return true;
        }

        /// <summary>
        /// Called by Stop once the thread is done, for items still queued.
        /// </summary>
        protected virtual void Clean()
        {
        }

        private void Run()
        {
            try
            {
                while (!_stopRequested)
                {
                    if (_queue.TryDequeue(out var item))
                    {
                        _consumer(item);
                    }
                    else
                    {
                        _signal.WaitOne(100);
                    }
                }
            }
            finally
            {
                _stopped = true;
            }
        }
    }
}
