/*
 * An exception whose StackTrace returns caller-supplied text instead of the trace the runtime
 * records when it is thrown.
 */
using System;

namespace Veltelio.IndoorPositioning
{
    public class CustomTraceException : Exception
    {
        public CustomTraceException(string message, Exception innerException, string stackTrace)
            : base(message, innerException)
        {
            StackTrace = stackTrace;
        }

        public override string StackTrace { get; }
    }
}
