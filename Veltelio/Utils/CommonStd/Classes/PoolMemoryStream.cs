using System;
using System.IO;

namespace Veltelio.Utils.CommonStd.Classes
{
    /// <summary>
    /// Allocation and cleanup of memory stream buffer issue fix module.
    /// It is observed that each memory stream instance has a initialization of 453 byte allocations.
    /// And, a memory stream instances usually grows to a big buffer which can further grow to GC issue.
    /// I found that the GC take more CPU resources and time than allocation.
    /// I see that allocation is not an issue these days. So, tradeoff by using larger buffer allocations.
    /// Not tested to finalize the buffer allocation sizes.
    /// Added some numbers to experiment further the buffer allocation sizes for tradeoff between CPU w. GC.
    /// </summary>
    public class PoolMemoryStream : IDisposable
    {
        public static readonly byte[] EmptyArray = new byte[0];
        
        private readonly object _lock = new object();

        /// <summary>
        /// Recycled streams are truncated, and capacity above 4096 is shrunk back, so pooled
        /// buffers do not keep large allocations alive.
        /// </summary>
        private static readonly ObjectPool<MemoryStream> MemoryStreamPool = new ObjectPool<MemoryStream>(
            ()=>new MemoryStream(PreferredChunkSize),
            v =>
            {
                v.SetLength(0);
                if (v.Capacity > PreferredChunkSize)
                    v.Capacity = PreferredChunkSize;
            });

        /// <summary>
        /// Lazily rented from the pool on the first Add and returned by Clear, so an instance left
        /// empty holds no pooled stream.
        /// </summary>
        DisposablePoolObject<MemoryStream> _poolObject;

        public void Add(params byte[] bytes)
        {
            Add(bytes, 0, bytes.Length);
        }
        
        /// <summary>
        /// Originally, this class was gonna clone the buffer data to be threadsafe
        /// But the cloning is not a neccesary thread availability guarantee - only
        /// the internal data structures need to be preserved. It's the responsibility
        /// of the caller to not do any funny business with writes from other threads
        /// </summary>
        public void Add(byte[] buffer, int offset, int count)
        {
            if (count == 0)
                return;
            lock (_lock)
                GetStream().Write(buffer, offset, count);
        }

        private MemoryStream GetStream()
        {
            // Must be called with _lock held, because the lazy rent is not atomic.
            return (_poolObject ?? (_poolObject = MemoryStreamPool.Get())).Value;
        }

        public void Clear()
        {
            lock(_lock)
            {
                _poolObject?.Dispose();
                _poolObject = null;
            }
        }

        private const int PreferredChunkSize = 4096;

        public long Size
        {
            get
            {
                lock(_lock)
                    return _poolObject?.Value.Length ?? 0;
            }
        }

        public byte[] FlushToArray()
        {
            lock (_lock)
            {
                // Size takes the same lock again, which works because Monitor locks are reentrant.
                if (Size == 0)
                    return EmptyArray;
                byte[] returned = GetStream().ToArray();
                // The copy is taken before Clear returns the stream to the pool, where it is
                // truncated.
                Clear();
                return returned;
            }
        }

        public void Dispose() { Clear(); }
    }
}
