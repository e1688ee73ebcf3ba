/*
 * Pairs the action a marshaller runs with the one MarshallerThreadQueueProcessor.Clean calls for
 * items still queued.
 */
using System;

namespace Belretor.RENTEVAN.API.Core.Messaging.Marshaller
{
    public class CleanableAction
    {
        public Action ExecAction { get; }
        public Action CleanAction { get; }

        public CleanableAction(Action execAction, Action cleanAction)
        {
            ExecAction = execAction;
            CleanAction = cleanAction;
        }
    }
}
