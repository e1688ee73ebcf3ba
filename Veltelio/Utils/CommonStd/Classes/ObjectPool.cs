using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Veltelio.Utils.CommonStd.Logging;
using Veltelio.Utils.CommonStd.Tasks;

namespace Veltelio.Utils.CommonStd.Classes
{
    /// <summary>
    /// Intended for memory streams which should be pooled.
    /// </summary>
    public class ObjectPool<T> : ObjectPoolBase where T : class
    {
        private readonly string _name;
        private readonly Func<T> _generator;
        private readonly Action<T> _recycle;

        private long _poolSize = 0;
        private readonly FromCommon.Classes.SlimBlockingQueue<T> _queue = new FromCommon.Classes.SlimBlockingQueue<T>();
        private readonly Queue<int> _cullQueue = new Queue<int>();

        public ObjectPool(Func<T> generator, Action<T> cleaner, 
            [CallerFilePath] string callerFile = null, [CallerLineNumber] int? callerLine = default)
        {
            _name = $"{nameof(ObjectPool<T>)} of {typeof(T).Name} (Id:{PoolId})";
            Logger.Debug($"Created {_name} @ {callerFile}:{callerLine}");
            _generator = generator;
            // The recycle action runs the cleaner before the object goes back into the queue, so a
            // reused object is already reset.
            _recycle = t =>
            {
                cleaner?.Invoke(t);
                _queue.Add(t);
            };
        }

        public ObjectPool(Func<T> generator,
            [CallerFilePath] string callerFile = null, [CallerLineNumber] int? callerLine = default)
            : this(generator, null, callerFile, callerLine)
        {
        }

        public long Available => _queue.Count();
        public long PoolSize => Interlocked.Read(ref _poolSize);
        
        public DisposablePoolObject<T> Get()
        {
            if (_queue.TryTake(out T value))
                return new DisposablePoolObject<T>(value, _recycle);
            // PoolSize counts every object ever created and not yet culled, including ones
            // currently handed out.
            Interlocked.Increment(ref _poolSize);
            return new DisposablePoolObject<T>(_generator.Invoke(), _recycle);
        }

        /// <summary>
        /// Keeps the surplus over the last three cycles and trims only the minimum of them, so only
        /// idle capacity that persisted for all three cycles is freed.
        /// </summary>
        protected override void Cull()
        {
            while (_cullQueue.Count >= 3)
                _cullQueue.Dequeue();
            long poolActual = Interlocked.Read(ref _poolSize);
            // 4/5 allows for a fast default 1 second culling to cull a 1k buffer fully in 60-ish seconds
            long poolLimit = 1 + poolActual * 4/5;
            long itemsAvailable = Available;
            _cullQueue.Enqueue((int)Math.Max(0, itemsAvailable - poolLimit));
            // 3 cull cycles before trimming the pool is weird, but it results in fairly stable buffer size
            // Also, empirically, it makes GC.GetTotalMemory(true) and the Task Manager reported memory match better
            int cull = _cullQueue.Count == 3 ? _cullQueue.Min() : 0;
            Logger.Debug($"{_name} available:{itemsAvailable}/{poolActual} limit:{poolLimit} array:{string.Join(",",_cullQueue)} cull:{cull}");
            for (int i = cull; i > 0; i--)
            {
                if (!_queue.TryTake(out T item))
                    break;
                Interlocked.Decrement(ref _poolSize);
                if (item is IDisposable disposable)
                    disposable.Dispose();
            }
        }
    }

    public abstract class ObjectPoolBase
    {
        /// <summary>
        /// A list of first in first out items, use a queue to utilize this, and remove stale items from this
        /// </summary>
        private static readonly List<WeakReference<ObjectPoolBase>> Pools = new List<WeakReference<ObjectPoolBase>>();
        
        /// <summary>
        /// Runs every minute and culls every live pool. Pools that were collected are dropped from
        /// the list, and walking backwards keeps the indices valid while removing.
        /// </summary>
        private static readonly DoubleAsyncTask CleanupTask = new DoubleAsyncTask( ()=>
        {
            lock (Pools)
            {
                for (int i = Pools.Count-1; i >= 0; i--)
                {
                    if (Pools[i].TryGetTarget(out ObjectPoolBase pool))
                        pool.Cull();
                    else
                        Pools.RemoveAt(i);
                }
            }
            return Task.CompletedTask;
        }){AutoPoke = TimeSpan.FromMinutes(1)};

        protected readonly long PoolId;
        private static long _poolCounter = 0;

        protected abstract void Cull();

        /// <summary>
        /// Registration holds only a weak reference, so the global list does not keep pools alive.
        /// </summary>
        protected ObjectPoolBase()
        {
            PoolId = Interlocked.Increment(ref _poolCounter);
            lock (Pools)
                Pools.Insert(0, new WeakReference<ObjectPoolBase>(this));
        }
    }
    
    /// <summary>
    /// The lifetime expectation of an object obtained from a pool is "using", which it is suitable for including in a using
    /// scope.
    /// </summary>
    public class DisposablePoolObject<T> : IDisposable
    {
        public readonly T Value;
        private Action<T> _recycle;
        public DisposablePoolObject(T value, Action<T> recycle)
        {
            Value = value;
            _recycle = recycle;
        }
        /// <summary>
        /// Idempotent: the value goes back to the pool at most once, even if Dispose is called
        /// twice or from several threads.
        /// </summary>
        public void Dispose()
        {
            lock (this)
            {
                if (_recycle == null)
                    return;
                _recycle.Invoke(Value);
                _recycle = null;
            }
        }
    }
}
