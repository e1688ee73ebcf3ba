using System;
using System.Security.Cryptography;
using System.Text;
using Veltelio.Utils.Crypto;

namespace Utils.Crypto.Auth
{
    /// <summary>
    /// Abstraction of password constants needed for password hashing
    /// </summary>
    public static class Auth
    {
        private static readonly string[] Peppers = new string[]
                            {
                                "PEPPER_PLACEHOLDER"
                            };

        /// <summary>
        /// Generates password hash with salt, pepper and sha1
        /// </summary>
        /// <param name="password">password to hash</param>
        /// <param name="salt">out - salt used for hashing can be generated automatically or taken from account</param>
        /// <param name="pepperIndex">out - index of pepper used</param>
        /// <param name="rounds">out - number of rounds used in generating hash</param>
        /// <returns>Sha1 hashed, peppered and salted password</returns>
        public static string Sha1PasswordGenerate(string password, out string salt, out short pepperIndex, out int rounds)
        {
            salt = GenerateRandomReadablePassword(40);
            // The newest pepper is the last entry, and the index is stored with the account, so
            // entries may only be appended, never reordered or removed.
            pepperIndex = (short)(Peppers.Length - 1);
            // The round count is handed back so it can be stored, because verification must use
            // the same value.
            rounds = Crypt.Random(50000, 100000);
            return Sha1PasswordHash(password, salt, pepperIndex, rounds);
        }

        /// <summary>
        /// Generates password hash with salt, pepper and sha1
        /// </summary>
        /// <param name="password">password to hash</param>
        /// <param name="rounds">number of rounds used for hash</param>
        /// <param name="salt">out - salt used for hashing can be generated automatically or taken from account</param>
        /// <param name="pepperIndex">out - index of pepper used</param>
        /// <returns>Sha1 hashed, peppered and salted password</returns>
        public static string Sha1PasswordGenerateWithRounds(string password, int rounds, out string salt, out short pepperIndex)
        {
            salt = GenerateRandomReadablePassword(40);
            pepperIndex = (short)(Peppers.Length - 1);
            return Sha1PasswordHash(password, salt, pepperIndex, rounds);
        }

        public static string GenerateRandomReadablePassword(int length)
        {
            // This is 52 symbols, leaving out look-alikes such as 0, O, 1 and l.
            var characters = "ABCDEFGHJKLMNPQRSTUVWXYZabcdefghkmnpqrtuvwxyz2346789";
            StringBuilder builder = new StringBuilder(length);
            for (int loop = 0; loop < length; loop++)
            {
                builder.Append(characters[Crypt.Random(characters.Length)]);
            }
            return builder.ToString();
        }

        public static string GenerateRandomUnreadablePassword(int length)
        {
            var characters = "ABCDEFGHJKLMNPQRSTUVWXYZabcdefghkmnpqrtuvwxyz2346789.,-_#+=!()[];:*'";
            StringBuilder builder = new StringBuilder(length);
            for (int loop = 0; loop < length; loop++)
            {
                builder.Append(characters[Crypt.Random(characters.Length)]);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Generates password hash with salt and sha1
        /// </summary>
        /// <param name="password">password to hash</param>
        /// <param name="salt">out - salt used for hashing can be generated automatically or taken from account</param>
        /// <returns>Sha1 hashed and salted password</returns>
        public static string Sha1PasswordGenerate(string password, out string salt)
        {
            salt = GenerateRandomReadablePassword(40);
            // With null pepper and null rounds, the result can only be verified with both passed
            // as null.
            return Sha1PasswordHash(password, salt, null, new Nullable<int>());
        }

        /// <summary>
        /// Generates password hash with salt, pepper and sha1
        /// </summary>
        /// <param name="password">password to hash</param>
        /// <param name="salt">out - salt used for hashing can be generated automatically or taken from account</param>
        /// <param name="pepperIndex">out - index of pepper used</param>
        /// <returns>Sha1 hashed, peppered and salted password</returns>
        public static string Sha1PasswordGenerate(string password, out string salt, out short pepperIndex)
        {
            salt = GenerateRandomReadablePassword(40);
            pepperIndex = (short)(Peppers.Length - 1);
            return Sha1PasswordHash(password, salt, pepperIndex, new Nullable<int>());
        }

        /// <summary>
        /// Computes password hash (sha1) by given pepper, given salt and given password
        /// </summary>
        /// <param name="password">password to hash</param>
        /// <param name="salt">salt used for hashing can be generated automatically or taken from account</param>
        /// <param name="pepperIndex">index of pepper used</param>
        /// <param name="rounds">number of rounds used for hash</param>
        /// <returns>password hash</returns>
        public static string Sha1PasswordHash(string password, string salt, int? pepperIndex, int? rounds)
        {
            // Verify reaches this too, so an empty password throws there unless the stored hash is
            // blank.
            if (string.IsNullOrEmpty(password))
            {
                throw new ArgumentException("Empty password can not be hashed");
            }

            // A null salt hashes the same as an empty salt.
            if (salt == null)
            {
                salt = string.Empty;
            }

            // An index outside Peppers throws IndexOutOfRangeException here.
            string pepper = pepperIndex.HasValue ? Peppers[pepperIndex.Value] : string.Empty;
            // The order salt + password + pepper is part of every stored hash, so changing it
            // makes all existing hashes fail to verify.
            string saltedPassword = salt + password + pepper;

            byte[] data = Encoding.UTF8.GetBytes(saltedPassword);

            SHA1 sha1 = SHA1.Create();

            if (rounds.HasValue)
            {
                // Runs ComputeHash rounds-1 times, so rounds 3 gives two passes before
                // Crypt.Sha1Sum, and rounds of 1 or less does no pass, the same as null.
                for (int i = rounds.Value; i > 1; i--)
                    data = sha1.ComputeHash(data);
            }

            return Crypt.Sha1Sum(data);
        }

        /// <summary>
        /// Verifies password against given hash (sha1) using given pepper and salt
        /// </summary>
        /// <param name="password">password to verify</param>
        /// <param name="salt">salt used for hashing</param>
        /// <param name="pepperIndex">index of pepper used</param>
        /// <param name="rounds">number of rounds used for hash</param>
        /// <param name="hash">stored password hash</param>
        /// <returns>true if password matches hash</returns>
        public static bool Sha1PasswordVerify(string password, string salt, int? pepperIndex, int? rounds, string hash)
        {
            // A blank stored hash returns false before any hashing, so no exception is thrown for
            // it.
            return !string.IsNullOrWhiteSpace(hash) && FixedTimeEquals(Sha1PasswordHash(password, salt, pepperIndex, rounds), hash);
        }

        private static bool FixedTimeEquals(string left, string right)
        {
            // Only the length is compared early. After that every character is visited, so the
            // time does not depend on where the first difference is.
            if (left.Length != right.Length)
            {
                return false;
            }

            int difference = 0;
            for (int i = 0; i < left.Length; i++)
            {
                difference |= left[i] ^ right[i];
            }
            return difference == 0;
        }
    }
}
