/*
 * Defers a Func<Task> until a due time derived from the last completion plus a delay. Run either
 * starts the task at once or registers a weak reference in a static list. A shared 100 ms timer
 * scans that list, launches due tasks on the thread pool and drops collected ones. The non-generic
 * DoubleAsyncTask stores a parameterless delegate as the generic state, and RunTask invokes it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Veltelio.Utils.CommonStd.OperationContext;

namespace Veltelio.Utils.CommonStd.Tasks
{
	public abstract class DoubleAsyncTaskBase
	{
		protected class DelayedTask
		{
			public static readonly Random RandomGenerator = new Random();

			private static readonly Timer LowResTimer;
			
			private static readonly List<WeakReference<DelayedTask>> Tasks = new List<WeakReference<DelayedTask>>();

			static DelayedTask()
			{
				LowResTimer = new Timer(RunTasks, LowResTimer, TimeSpan.FromMilliseconds(100), TimeSpan.FromMilliseconds(100));
			}

			/// <summary>
			/// Runs tasks that are up for execution.
			/// </summary>
			private static void RunTasks(object state)
			{
				// Skips this tick rather than blocking a pool thread when Run is adding or an
				// earlier tick is still scanning.
				if (Monitor.TryEnter(Tasks) == false)
					return;

				try
				{
					var now = DateTime.UtcNow;

					// Iterate backwards and remove disposed/null enties as we go
					for (var i = Tasks.Count - 1; i >= 0; i--)
					{
						var delayedTask = Tasks[i].TargetOrNull();
						if (delayedTask == null)
						{
							Tasks.RemoveAt(i);
							continue;
						}

						if (delayedTask._dueTime > now)
							continue;

						delayedTask.CancelDelay();

						Task.Run(delayedTask._task);

						Tasks.RemoveAt(i);
					}
				}
				finally
				{
					Monitor.Exit(Tasks);
				}
			}


			public DelayedTask(Func<Task> task, DateTime? lastTime, TimeSpan? delayTime, uint randomPercent)
			{
				_delaying = true;

				_task = task;
				_dueTime = DateTime.MinValue;
				if (lastTime != null && delayTime != null)
				{
					// For example, with the last completion 2 s ago and a 5 s delay, waitTime is
					// 3000 ms before randomization. A null lastTime or delay, or an elapsed wait,
					// leaves _dueTime at MinValue, so the task runs immediately.
					var waitTime = (int)(lastTime.Value.Add(delayTime.Value) - DateTime.UtcNow).TotalMilliseconds;
					if (waitTime > 0)
						_dueTime = DateTime.UtcNow.AddMilliseconds(RandomGenerator.NextPercent(waitTime, randomPercent));
				}
			}

			public bool IsDelaying => _delaying;

			public async Task Run()
			{
				// When deferred, this returns before the task executes, so awaiting Run does not
				// await the task.
				if (_dueTime > DateTime.UtcNow)
				{
					lock (Tasks)
					{
						Tasks.Add(new WeakReference<DelayedTask>(this));
					}

					return;
				}

				CancelDelay();

				await _task();
			}

			public bool CancelDelay()
			{
				// Returns whether a delay was pending, letting callers tell a cut-short delay from
				// no delay.
				var old = _delaying;

				_delaying = false;
				_dueTime = DateTime.MinValue;

				return old;
			}

			private volatile bool _delaying;
			
			private readonly Func<Task> _task;

			private DateTime _dueTime;
		}

	}

	public class DoubleAsyncTask : DoubleAsyncTask<DoubleAsyncTask.Delegate>
	{
		public new delegate Task Delegate();

		public DoubleAsyncTask()
			: base()
		{
		}

		public DoubleAsyncTask(Delegate task)
			: base(RunTask, task)
		{
		}

		public DoubleAsyncTask(Delegate task, TimeSpan delay, uint randomDelayPercent = 0)
			: base(RunTask, task, delay, randomDelayPercent)
		{
		}

		public void SetTask(Delegate task, TimeSpan? delay = null)
		{
			base.SetTask(RunTask, delay);

			SetState(task);
		}

		/// <summary>
		/// Hides the generic SetTask so RunTask cannot be replaced as the stored delegate.
		/// </summary>
		public new void SetTask(DoubleAsyncTask<Delegate>.Delegate task, TimeSpan? delay = null)
		{
			throw new Exception("Can't use this method on a DoubleAsyncTask - Use the generic version instead.");
		}

		private static async Task RunTask(Delegate task)
		{
			await task();
		}
	}
}
