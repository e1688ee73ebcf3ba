/*
 * An Exception subclass that takes only a message.
 */
using System;

namespace Belretor.RENTEVAN.API.Core.Messaging.Marshaller
{
    internal class MarshallerProcessorStoppedException : Exception
    {
        public MarshallerProcessorStoppedException(string message) : base(message)
        {
        }
    }
}
