/*
 * Runs queued actions on the consumer of a MarshallerThreadQueueProcessor. Marshal enqueues the
 * actions, and Process runs each ExecAction and passes any exception to the error handler set
 * through HandleErrors. Start and Stop forward to the processor and swallow any exception it
 * throws.
 */
using System;
using System.Threading;
using Belretor.RENTEVAN.API.Core.Messaging.Marshaller;
using Belretor.RENTEVAN.Common.Collections;
using Belretor.RENTEVAN.Common.Utils;
using Belretor.RENTEVAN.Common.Validation;

namespace Belretor.RENTEVAN.API.Core.Messaging.Marshaller
{
    internal class ConnectionMarshaller : IConnectionMarshaller
    {
        private readonly MarshallerThreadQueueProcessor _processor;
        /// <summary>
        /// Replaced atomically, and read into a local once per error, so a concurrent replacement
        /// cannot change it between the null check and the call.
        /// </summary>
        private Action<Exception> _errorHandler;

        public ConnectionMarshaller(IQueue<CleanableAction> queue)
        {
            Ensure.NotNull(queue, nameof(queue));

            _processor = new MarshallerThreadQueueProcessor(queue, Process);
        }

        public void Start()
        {
            ExceptionHelper.Supress(() => _processor.Start());
        }

        public void Stop()
        {
            ExceptionHelper.Supress(() => _processor.Stop());
        }

        public bool IsStopped => _processor.IsStopped;

        public void HandleErrors(Action<Exception> errorHandler)
        {
            // A null handler is ignored rather than clearing the current one.
            if (errorHandler != null)
                Interlocked.Exchange(ref _errorHandler, errorHandler);
        }

        public bool Marshal(Action execAction, Action cancelAction)
        {
            var cmd = new CleanableAction(execAction, cancelAction);

            // Try to enqueue exec action - if queue is full spin-wait until queue is drained.
            if (!_processor.TryEnqueue(cmd))
            {
                var wait = new SpinWait();

                while (!_processor.TryEnqueue(cmd))
                {
                    wait.SpinOnce();
                    if (_processor.IsStopped)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public bool Marshal(Action execAction)
        {
            return Marshal(execAction, null);
        }

        private void Process(CleanableAction action)
        {
            try
            {
                action.ExecAction();
            }
            catch (Exception ex)
            {
                // One failing action does not stop later ones; its exception goes to the error
                // handler, and is discarded if no handler is set.
                HandleError(ex);
            }
        }

        private void HandleError(Exception exception)
        {
            var handler = _errorHandler;
            if (handler != null)
                ExceptionHelper.Supress(() => handler(exception));
        }
    }
}
