/*
 * Payload for TransportClosed; the constructor stores the given exception unchecked, so it may be
 * null.
 */
using System;

namespace Belretor.RENTEVAN.API.Common.ConnectionEvents
{
	public class TransportClosedEventArgs : System.EventArgs
	{
		public Exception Exception { get; }
		public TransportClosedEventArgs(Exception ex)
		{
			Exception = ex;
		}
	}
}
