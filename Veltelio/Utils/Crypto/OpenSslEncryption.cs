/*
 * Encrypts strings with password-based AES-256-CBC inside an envelope made of an 8-byte header, an
 * 8-byte random salt and then the ciphertext. Both directions derive the same 32-byte key and
 * 16-byte IV from the passphrase and salt through DeriveKeyAndIv, so decrypting needs only the
 * passphrase and the envelope.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

// ReSharper disable IdentifierTypo

namespace Veltelio.Utils.Crypto
{
	///C# implementation of an OpenSSL-style password cipher
	///to make encryption compatible between js and C#.
	public class OpenSslEncryption
	{
		/// <summary>
		/// Bytes 0–7 (the header written by OpenSslEncrypt) are skipped, bytes 8–15 are the salt,
		/// and the rest is ciphertext; an input shorter than 16 bytes gives a negative array length
		/// and throws.
		/// </summary>
		public static string OpenSslDecrypt(byte[] encrypted, string passphrase)
		{
			var salt = new byte[8];
			var cipherText = new byte[encrypted.Length - salt.Length - 8];
			Buffer.BlockCopy(encrypted, 8, salt, 0, salt.Length);
			Buffer.BlockCopy(encrypted, salt.Length + 8, cipherText, 0, cipherText.Length);

			DeriveKeyAndIv(passphrase, salt, out var key, out var iv);
			return DecryptStringFromBytesAes(cipherText, key, iv);
		}

		public static byte[] OpenSslEncrypt(string plainText, string passphrase)
		{
			var salt = new byte[8];
			var rng = new RNGCryptoServiceProvider();
			// Every salt byte is non-zero.
			rng.GetNonZeroBytes(salt);

			DeriveKeyAndIv(passphrase, salt, out var key, out var iv);
			var encrypted = EncryptStringToBytesAes(plainText, key, iv);

			// Example: "hi" is 2 bytes of text, which padding brings to one 16-byte block, so the
			// result is 8 + 8 + 16 = 32 bytes.
			var result = new byte[salt.Length + encrypted.Length + 8];
			Buffer.BlockCopy(Encoding.ASCII.GetBytes("Salted__"), 0, result, 0, 8);
			Buffer.BlockCopy(salt, 0, result, 8, salt.Length);
			Buffer.BlockCopy(encrypted, 0, result, salt.Length + 8, encrypted.Length);

			return result;
		}

		/// <summary>
		/// Each round hashes the previous hash, the password and the salt with SHA-256, adding 32
		/// bytes per round, and the loop stops once at least 48 bytes exist. Round one is
		/// SHA256(password‖salt) and becomes the key; round two is SHA256(h1‖password‖salt), and
		/// its first 16 bytes become the IV.
		/// </summary>
		private static void DeriveKeyAndIv(string passphrase, byte[] salt, out byte[] key, out byte[] iv)
		{
			var concatenatedHashes = new List<byte>(48);
			var password = Encoding.UTF8.GetBytes(passphrase);
			var currentHash = new byte[0];

			var sha256 = SHA256.Create();

			var enoughBytesForKey = false;

			while (!enoughBytesForKey)
			{
				var preHash = new byte[currentHash.Length + password.Length + salt.Length];

				Buffer.BlockCopy(currentHash, 0, preHash, 0, currentHash.Length);
				Buffer.BlockCopy(password, 0, preHash, currentHash.Length, password.Length);
				Buffer.BlockCopy(salt, 0, preHash, currentHash.Length + password.Length, salt.Length);

				currentHash = sha256.ComputeHash(preHash);

				concatenatedHashes.AddRange(currentHash);

				if (concatenatedHashes.Count >= 48)
					enoughBytesForKey = true;
			}

			key = new byte[32];
			iv = new byte[16];
			concatenatedHashes.CopyTo(0, key, 0, 32);
			concatenatedHashes.CopyTo(32, iv, 0, 16);

			sha256.Clear();
			sha256 = null;
		}

		/// <summary>
		/// A null or empty string throws ArgumentNullException, so empty text cannot be encrypted.
		/// </summary>
		private static byte[] EncryptStringToBytesAes(string plainText, byte[] key, byte[] iv)
		{
			if (plainText == null || plainText.Length <= 0)
				throw new ArgumentNullException("plainText");
			if (key == null || key.Length == 0)
				throw new ArgumentNullException("key");
			if (iv == null || iv.Length == 0)
				throw new ArgumentNullException("iv");

			byte[] encrypted;

			RijndaelManaged rijAlg = null;
			try
			{
				rijAlg = new RijndaelManaged
				{
					Mode = CipherMode.CBC,
					KeySize = 256,
					BlockSize = 128,
					Key = key,
					IV = iv
				};

				var encryptor = rijAlg.CreateEncryptor(rijAlg.Key, rijAlg.IV);

				using (var msEncrypt = new System.IO.MemoryStream())
				{
					using (var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
					using (var swEncrypt = new System.IO.StreamWriter(csEncrypt))
					{
						swEncrypt.Write(plainText);
						swEncrypt.Flush();
						// Closing the writer also closes the CryptoStream, which writes the final
						// padded block; ToArray called before that would miss it.
						swEncrypt.Close();
						encrypted = msEncrypt.ToArray();
					}
				}
			}
			finally
			{
				rijAlg?.Clear();
			}

			return encrypted;
		}

		/// <summary>
		/// A wrong passphrase usually shows up as a CryptographicException when the PKCS7 padding
		/// does not check out.
		/// </summary>
		private static string DecryptStringFromBytesAes(byte[] cipherText, byte[] key, byte[] iv)
		{
			if (cipherText == null || cipherText.Length == 0)
				throw new ArgumentNullException("cipherText");
			if (key == null || key.Length == 0)
				throw new ArgumentNullException("key");
			if (iv == null || iv.Length == 0)
				throw new ArgumentNullException("iv");

			RijndaelManaged rijAlg = null;

			rijAlg = new RijndaelManaged
			{
				Mode = CipherMode.CBC,
				Padding = PaddingMode.PKCS7,
				KeySize = 256,
				BlockSize = 128,
				Key = key,
				IV = iv
			};

			string plaintext;

			var decryptor = rijAlg.CreateDecryptor(rijAlg.Key, rijAlg.IV);

			using var msDecrypt = new System.IO.MemoryStream(cipherText);
			using var csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read);
			using var srDecrypt = new System.IO.StreamReader(csDecrypt);

			plaintext = srDecrypt.ReadToEnd();
			srDecrypt.Close();

			return plaintext;
		}
	}
}
