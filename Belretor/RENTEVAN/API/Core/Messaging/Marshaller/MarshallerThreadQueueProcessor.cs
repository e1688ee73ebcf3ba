/*
 * Queue processor for CleanableAction. Its Clean drains every item still queued and calls each
 * one's CleanAction if it has one, never its ExecAction.
 */
using System;
using Belretor.RENTEVAN.Common.Collections;

namespace Belretor.RENTEVAN.API.Core.Messaging.Marshaller
{
    public class MarshallerThreadQueueProcessor : ThreadQueueProcessor<CleanableAction>
    {
        public MarshallerThreadQueueProcessor(IQueue<CleanableAction> queue, Action<CleanableAction> consumer, TimeSpan? threadStopWaitTimeout = null) 
            : base(queue, consumer, threadStopWaitTimeout)
        {
        }

        protected override void Clean()
        {
            while (_queue.TryDequeue(out var action))
            {
                action.CleanAction?.Invoke();
            }
        }
    }
}
