/*
 * Runs an action or async function and discards any exception it throws; a null delegate does
 * nothing.
 */
using System;
using System.Threading.Tasks;

namespace Veltelio.Utils.CommonStd.Tasks
{
	public static class NoExceptions
	{
		public static async Task Run(Func<Task> func)
		{
			if (func == null)
				return;

			try
			{
				await func();
			}
			catch
			{
				// ignored
			}
		}

		public static void Run(Action action)
		{
			try
			{
				action();
			}
			catch
			{
				// ignored
			}
		}
	}
}
