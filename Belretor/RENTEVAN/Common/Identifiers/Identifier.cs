/*
 * Wraps a byte array as a value-like identifier. The constructor and ToByteArray both clone, so no
 * caller can change the stored bytes after construction. Equality, hashing and text all follow the
 * byte contents, so two instances built from equal arrays match as dictionary keys.
 */
using System;
using System.Linq;

namespace Belretor.RENTEVAN.Common.Identifiers
{
    /// <summary>
    /// An opaque identifier given as bytes (a device property id); equal when the bytes are equal.
    /// </summary>
    public sealed class Identifier : IEquatable<Identifier>
    {
        private readonly byte[] _bytes;

        public Identifier(byte[] bytes)
        {
            if (bytes == null)
                throw new ArgumentNullException(nameof(bytes));

            // Copies the array so a caller who later writes to its own array cannot change this
            // identifier or its hash.
            _bytes = (byte[])bytes.Clone();
        }

        public byte[] ToByteArray()
        {
            return (byte[])_bytes.Clone();
        }

        public bool Equals(Identifier other)
        {
            return other != null && _bytes.SequenceEqual(other._bytes);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Identifier);
        }

        public override int GetHashCode()
        {
            var hash = new HashCode();
            hash.AddBytes(_bytes);
            return hash.ToHashCode();
        }

        public override string ToString()
        {
            // Produces uppercase hex with no separators, e.g. bytes 01 10 give "0110".
            return BitConverter.ToString(_bytes).Replace("-", string.Empty);
        }
    }
}
