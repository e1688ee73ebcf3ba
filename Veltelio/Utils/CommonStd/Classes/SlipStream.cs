/*
 * An in-memory pipe: Write appends bytes to a pooled buffer, and Read drains them in order, one
 * flushed chunk at a time. In blocking mode, Read waits on a monitor and ReadAsync awaits a task
 * source until data arrives or Stop is called. Write, Stop and Clear wake both kinds of waiter
 * through Pulse. Without blocking, a read of an empty stream returns 0 at once.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Veltelio.Utils.CommonStd.Classes;

public class SlipStream : SimpleNoSeekStream<SlipStream>
{
    /// <summary>
    /// Created by a waiting ReadAsync under the lock; Pulse completes it so the reader checks the
    /// buffer again.
    /// </summary>
    private volatile TaskCompletionSource<bool> _readWaitTask;
    private readonly bool _blocking;
    private readonly PoolMemoryStream _bytes = new();

    public SlipStream(bool blocking = false) => _blocking = blocking;


    public override async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancel)
    {
        if (_blocking)
        {
            while (true)
            {
                lock(_bytes)
                {
                    // Checking and creating the source under the lock Pulse takes means a write
                    // after this check still completes it.
                    if (_stopped || Length != 0)
                        break;
                    _readWaitTask = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                }

                var waitTask = _readWaitTask;
                using (cancel.Register(() => waitTask.TrySetCanceled()))
                    await waitTask.Task;
                _readWaitTask = null;
            }
        }

        // After Stop with nothing buffered this returns 0, which stream callers read as end of
        // data.
        return Read(buffer, offset, count);
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        var totalRead = 0;
        if (_blocking)
            lock(_bytes)
                while (!_stopped && Length == 0)
                    Monitor.Wait(_bytes);

        // Keeps copying chunk by chunk until count is met or nothing is left, so one call can
        // return bytes from several writes.
        while (count > 0 && Length > 0 && InnerRead(buffer, offset, count) is > 0 and var toRead)
        {
            totalRead += toRead;
            offset += toRead;
            count -= toRead;
        }

        return totalRead;
    }

    private int InnerRead(byte[] buffer, int offset, int count)
    {
        // Refills from the pooled buffer only once the current chunk is used up.
        if (_chunk?.Length is null or 0)
            _chunk = _bytes.FlushToArray();
        if (_chunk?.Length is null or 0)
            return 0;

        int toRead;
        var chunkSize = BytesLeftInCurrentChunk;
        
        // Example: a 10-byte chunk at position 4 with count 4 gives chunkSize 6, so 4 bytes are
        // copied and the position moves to 8.
        if (chunkSize <= count)
        {
            toRead = chunkSize;
            Array.Copy(_chunk, _chunkPos, buffer, offset, toRead);
            _chunk = null;
            _chunkPos = 0;
        }
        else
        {
            toRead = count;
            Array.Copy(_chunk, _chunkPos, buffer, offset, count);
            _chunkPos += count;
        }

        return toRead;
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        _bytes.Add(buffer, offset, count);
        
        // Readers are woken even by an empty write; the flag only becomes the async source's
        // result.
        Pulse(count > 0);
    }

    public void Stop()
    {
        // Set before pulsing so woken readers stop waiting and drain what is left.
        _stopped = true;
        Pulse(false);
    }

    private volatile bool _stopped;
    private byte[] _chunk;
    private int _chunkPos;

    private int BytesLeftInCurrentChunk => _chunk?.Length - _chunkPos ?? 0;
    /// <summary>
    /// Unflushed bytes plus the unread tail of the current chunk.
    /// </summary>
    public override long Length => _bytes.Size + BytesLeftInCurrentChunk;

    public void Clear()
    {
        _chunk = null;
        _chunkPos = 0;
        _bytes.Clear();
        Pulse(false);
    }

    protected override void Dispose(bool disposing)
    {
        if(!disposing) return;
        
        Stop();
        _bytes.Dispose();
    }

    void Pulse(bool hasData) {
        // In non-blocking mode no reader ever waits, so there is nothing to wake.
        if (_blocking)
            lock (_bytes)
            {
                Monitor.PulseAll(_bytes);
                _readWaitTask?.TrySetResult(hasData);
                return;
            }
    }
}
