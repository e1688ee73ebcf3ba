using JetBrains.Annotations;
using Logger = Veltelio.Utils.CommonStd.Logging.Logger;
using Veltelio.Utils.CommonStd.OperationContext;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Veltelio.Utils.CommonStd.Threading;

namespace Veltelio.Utils.CommonStd.Tasks
{
	/// <summary>
	/// Merges repeated pokes into one run of the delegate; _stage1 holds the saved context of a
	/// pending run and _stage2 lets only one run execute at a time.
	/// </summary>
	public class DoubleAsyncTask<T> : DoubleAsyncTaskBase, IDisposable
	{
		/// <summary>
		/// When true this task object will queue up runnings of the task.
		/// </summary>
		public bool Queue { get; set; } = true;

		public delegate Task Delegate(T state);

		private Delegate _task;
		
		private readonly object _lock = new object();

		private readonly SemaphoreSlim _stage2 = new SemaphoreSlim(1, 1);
		
		private readonly List<TaskCompletionSource<bool>> _waiters = new List<TaskCompletionSource<bool>>();

		private readonly Toggle _disposed = new Toggle();

		private TimeSpan? _delayTime;
		private DelayedTask _delayedTask;
		private TimeSpan? _overrideDelay;
		private DateTime? _lastCompletionTime;

		private readonly uint _randomDelayPercent;

		private T _state;

		private OperationContextScope.SavedScope _stage1;

		private Guid? _autoPokeTenantId;
		private Timer _autoPokeTimer;


		protected DoubleAsyncTask()
		{
		}

		public DoubleAsyncTask([NotNull] Delegate task, [CanBeNull] T state)
		{
			_task = task;
			_state = state;
		}

		public DoubleAsyncTask(Delegate task, [CanBeNull] T state, TimeSpan delay, uint randomDelayPercent = 0)
			: this(task, state)
		{
			if (randomDelayPercent > 100)
				throw new ArgumentException($"Random Delay Percent must be 0<=randomDelayPercent<=100 ({randomDelayPercent})");

			_delayTime = delay;
			_randomDelayPercent = randomDelayPercent;
		}

		public void SetState(T state)
		{
			_state = state;
		}

		public async Task PokeAndWait()
		{
#pragma warning disable CS0618
			var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
#pragma warning restore CS0618
			lock(_waiters)
				_waiters.Add(tcs);

			PokeHard();

			await tcs.Task;
		}

		public void PokeAndWaitLegacySync()
		{
			// Bridges the async completion to a blocking wait; Monitor.Wait releases syncLock, so
			// the continuation can take it and pulse.
			var syncLock = new object();
			
			lock (syncLock)
			{
#pragma warning disable CS0618
				var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
				tcs.Task.ContinueWith(task =>
				{
					lock (syncLock)
						Monitor.Pulse(syncLock);
				});
#pragma warning restore CS0618
				lock (_waiters)
					_waiters.Add(tcs);

				PokeHard();

				Monitor.Wait(syncLock);
			}
		}

		/// <summary>
		/// Cancels any pending delay and starts the task as soon as possible.
		/// </summary>
		public void PokeHard() => Poke(true);

		/// <summary>
		/// Overrides the delay used before the next run of the task.
		/// </summary>
		public void OverrideNextDelay(TimeSpan overrideDelay)
		{
			lock (_lock)
				_overrideDelay = overrideDelay;
		}

		public void Poke() => Poke(false);

		private void Poke(bool hard)
		{
			if (_task == null)
				throw new NullReferenceException("DoubleAsyncTask not initialized");

			var stopDelay = false;

			lock (_lock)
			{
				if (hard)
					stopDelay = _delayedTask?.CancelDelay() ?? false;

				if (hard)
					OverrideNextDelay(TimeSpan.Zero);

				// A run is already pending, or a delay was just cut short so its queued run will
				// start now; either way this poke is merged into it.
				if (_stage1 != null || stopDelay || _delayedTask?.IsDelaying == true)
					return;

				_stage1 = OperationContextScope.Save();
			}

			AsyncHelper.RunBackgroundTask(async () =>
			{
				try
				{
					await _stage2.WaitAsync();

					// Captured once so the clearing of _stage1 before the run and in the finally
					// block agree, even if Queue changes mid-run.
					var clearStage1BeforeRun = Queue;

					OperationContextScope.SavedScope taskContext;
					
					// clear _stage1 - doing it here will prevent new "pokes" from being skipped as we are about to start processing the work queue
					lock (_lock)
					{
						// The context saved by the first poke of this batch is the one every
						// merged poke runs under.
						taskContext = _stage1;

						async Task Task()
						{
							// restore the original OperationContext
							using (taskContext.Restore())
							{
								// wrap up all awaiters
								List<TaskCompletionSource<bool>> waiters;
								lock (_waiters)
								{
									// Waiters are snapshotted before the run, so a waiter added
									// during the run is completed by the next run instead.
									waiters = _waiters.ToList();
									_waiters.Clear();
								}

								try
								{
									// run the task, then notify the waiters that processing is done
									await _task(_state);

									foreach (var waiter in waiters)
										waiter.TrySetResult(true);
								}
								catch (Exception ex)
								{
									// A failed run is logged and its waiters are faulted with the
									// exception, so PokeAndWait callers in that batch are released.
									Logger.Exception(ex, ex.Message);

									foreach (var waiter in waiters)
										waiter.TrySetException(ex);
								}
								finally
								{
									lock (_lock)
									{
										_lastCompletionTime = DateTime.UtcNow;

										// only clear Stage1 here if it was NOT cleared previously
										if (clearStage1BeforeRun == false)
											_stage1 = null;
									}

									// Released on every path, including failure, or no later run
									// could pass _stage2.
									_stage2.Release();
								} // finally

							} // using
						} // Task


						// The delay is counted from the previous completion; with no earlier run,
						// the task starts at once.
						_delayedTask = new DelayedTask(Task, _lastCompletionTime, _overrideDelay ?? _delayTime, _randomDelayPercent);
						_overrideDelay = null;

						// clear the stage1 lock if Queue == true - we want to allow it to take in more "pokes" during the processing of a queue
						if (clearStage1BeforeRun)
							_stage1 = null;

					} // lock (_lock)

					await _delayedTask.Run();
				}
				catch (ObjectDisposedException)
				{
					// Disposing releases _stage2 under a waiting poke; that is expected then and
					// is swallowed.
					if (_disposed.Value)
						return;

					throw;
				}
			});
		}

		/// <summary>
		/// Endless loop performing repeating Poke(false)'s as specified.
		/// </summary>
		public TimeSpan AutoPoke
		{
			set
			{
				// Captured on the setting thread so timer-driven pokes run under the same tenant.
				_autoPokeTenantId = OperationContext.OperationContext.TenantId;

				if (_autoPokeTimer == null)
					_autoPokeTimer = new Timer(OnAutoPokeTimer, new WeakReference<DoubleAsyncTask<T>>(this), value, value);
				else _autoPokeTimer.Change(value, value);
			}
		}

		private static void OnAutoPokeTimer(object state)
		{
			var reference = state as WeakReference<DoubleAsyncTask<T>>;
			if (!(state is WeakReference<DoubleAsyncTask<T>>))
				throw new Exception("AutoPoke timer has an invalid state object (not a WeakReference<DoubleAsyncTask<T>>)");

			if (!reference.TryGetTarget(out var task))
				return;

			using (new OperationContextScope(tenantId:task._autoPokeTenantId))
				task.Poke();
		}

		/// <summary>
		/// Change the task delegate used.
		/// </summary>
		public void SetTask(Delegate task, TimeSpan? delay = null)
		{
			_task = task;
			if (delay != null)
				_delayTime = delay;
		}

		public bool HasTask => _task != null;

		/// <summary>
		/// Holding this blocks any run from starting until ReleaseSyncLock is called.
		/// </summary>
		public void GetSyncLock()
		{
			_stage2.Wait();
		}

		public void ReleaseSyncLock()
		{
			_stage2.Release();
		}

		/// <summary>
		/// Cleanup any timers (and possibly synchronous locks).
		/// </summary>
		public void Dispose()
		{
			if (_disposed.Set(true) == false)
				return;

			_autoPokeTimer?.Dispose();
			_stage2.Dispose();
		}
	}
}
