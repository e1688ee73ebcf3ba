/*
 * Fixed-size circular buffer that keeps the most recent items written; _pos is the next slot to
 * write, _filled counts valid items up to capacity, and ToArray returns them oldest first.
 */
using System;
using System.Linq;

//##-model type=template base-namespace="Veltelio.Utils"##
namespace Veltelio.Utils.CommonStd.Classes
{
    public class RingBuffer<T>
    {
        public RingBuffer(uint size) { _buffer = new T[size]; }
        
        public int Length => _buffer.Length;
        
        public void Write(T item)
        {
            Write(new [] { item });
        }

        public void Write(T[] buffer) { Write(buffer, 0, buffer.Length); }
		
        public void Write(T[] buffer, int offset, int count)
		{
			_filled = (uint)Math.Min(_buffer.Length, _filled + count);
			if (count >= _buffer.Length)
			{
				// Only the last Length items of the input survive, e.g. size 4 and 6 items copies
				// input items 2 to 5 into slots 0 to 3.
				Array.Copy(buffer, offset + count - _buffer.Length, _buffer, 0, _buffer.Length);
				_pos = 0;
				return;
			}

			// Example: size 4, _pos 3, count 3 writes one item to slot 3, wraps _pos to 0, then
			// two items to slots 0 and 1, leaving _pos at 2.
			int linearWrite = Math.Min(count, _buffer.Length - _pos);
			Array.Copy(buffer, offset, _buffer, _pos, linearWrite);
			_pos = (_pos + linearWrite) % _buffer.Length;
            int wrapWrite = count - linearWrite;
			if (wrapWrite > 0)
			{
				Array.Copy(buffer, offset + linearWrite, _buffer, _pos, wrapWrite);
				_pos = wrapWrite;
			}
		}

        public T[] ToArray()
        {
            var returned = new T[Math.Min(_filled, _buffer.Length)];
            if (_filled < _buffer.Length)
                Array.Copy(_buffer, 0, returned, 0, _filled);
            else
            {
                // Once full, the oldest item sits at _pos, so the copy starts there and wraps.
                Array.Copy(_buffer, _pos, returned, 0, _buffer.Length - _pos);
                Array.Copy(_buffer, 0, returned, _buffer.Length - _pos, _pos);
            }
            return returned;
        }
        public void Clear() {_pos = 0; _filled = 0;}
        
        private readonly T[] _buffer;
        private int _pos = 0;
        private uint _filled = 0;
    }
//##-model end-##
}
