/*
 * Extension methods that hash byte arrays, UTF-8 strings or GUIDs with HashDepot's XXHash at 32 or
 * 64 bits, always using one fixed seed.
 */
using System;
using System.Text;
using HashDepot;

namespace Veltelio.Utils.Crypto
{
	public static class XxHash
	{
		/// <summary>
		/// Changing the seed changes every hash these methods return.
		/// </summary>
		private const uint Seed = 424242;

		public static uint GetXxHash32Code(this byte[] buffer) => XXHash.Hash32(buffer, Seed);
		public static uint GetXxHash32Code(this string text) => XXHash.Hash32(Encoding.UTF8.GetBytes(text), Seed);

		/// <summary>
		/// The GUID is hashed as its 32 lowercase hex digits without hyphens, so the result equals
		/// hashing that string directly.
		/// </summary>
		public static uint GetXxHash32Code(this Guid value) =>
			XXHash.Hash32(Encoding.UTF8.GetBytes(value.ToString().Replace("-","")), Seed);

		public static ulong GetXxHash64Code(this byte[] buffer) => XXHash.Hash64(buffer, Seed);
		public static ulong GetXxHash64Code(this string text) => XXHash.Hash64(Encoding.UTF8.GetBytes(text), Seed);

		public static ulong GetXxHash64Code(this Guid value) =>
			XXHash.Hash64(Encoding.UTF8.GetBytes(value.ToString().Replace("-","")), Seed);
	}
}
