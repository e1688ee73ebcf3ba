/*
 * Captures the operation context once, splits the source into dop partitions and runs them
 * concurrently. Each partition awaits body item by item with the context restored, and a body
 * exception faults the returned task.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Veltelio.Utils.CommonStd.OperationContext;

namespace Veltelio.Utils.CommonStd.Tasks
{
	public static class EnumerableTaskExtensions
	{
		public static Task ParallelForEachAsync<T>(this IEnumerable<T> source, int dop, Func<T, Task> body)
		{
			var opContext = OperationContextScope.Save();
			return Task.WhenAll(Partitioner.Create(source).GetPartitions(dop).AsParallel()
				.Select(async partition =>
				{
					using (partition)
						while (partition.MoveNext())
							using (opContext.Restore())
								await body(partition.Current);
				}));
		}
	}
}
