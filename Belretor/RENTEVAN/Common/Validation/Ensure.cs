/*
 * Guard helpers for argument checks. Each checks one condition and throws an ArgumentException
 * subtype that carries the argument name; when the check passes it returns without effect.
 */
using System;

namespace Belretor.RENTEVAN.Common.Validation
{
    /// <summary>
    /// Argument checks; each throws the matching Argument*Exception naming the argument.
    /// </summary>
    public static class Ensure
    {
        public static void NotNull<T>(T argument, string argumentName) where T : class
        {
            if (argument == null)
                throw new ArgumentNullException(argumentName);
        }

        public static void NotNullOrEmpty(string argument, string argumentName)
        {
            // An empty string also raises ArgumentNullException, not a plain ArgumentException.
            if (string.IsNullOrEmpty(argument))
                throw new ArgumentNullException(argumentName, $"{argumentName} is null or empty.");
        }

        public static void NotEmptyGuid(Guid argument, string argumentName)
        {
            if (argument == Guid.Empty)
                throw new ArgumentException($"{argumentName} is an empty Guid.", argumentName);
        }

        public static void NotDefault<T>(T argument, string argumentName) where T : struct
        {
            // Compares with the struct's own Equals, so 0 is rejected for an int and Guid.Empty
            // for a Guid.
            if (argument.Equals(default(T)))
                throw new ArgumentException($"{argumentName} has the default value.", argumentName);
        }

        public static void Positive(int number, string argumentName)
        {
            // Zero fails here but passes NonNegative below.
            if (number <= 0)
                throw new ArgumentOutOfRangeException(argumentName, number, $"{argumentName} should be positive.");
        }

        public static void NonNegative(int number, string argumentName)
        {
            if (number < 0)
                throw new ArgumentOutOfRangeException(argumentName, number, $"{argumentName} should be non-negative.");
        }

        public static void PowerOfTwo(int number, string argumentName)
        {
            // n & (n - 1) clears the lowest set bit, so it is zero only when exactly one bit is
            // set: 8 & 7 = 0 passes, while 12 & 11 = 8 fails. The <= 0 test rejects 0 and also
            // int.MinValue, whose single set bit would otherwise pass.
            if (number <= 0 || (number & (number - 1)) != 0)
                throw new ArgumentOutOfRangeException(argumentName, number, $"{argumentName} should be a power of two.");
        }

        public static void GreaterThanOrEqual<T>(T value, T min, string argumentName) where T : IComparable<T>
        {
            if (value.CompareTo(min) < 0)
                throw new ArgumentOutOfRangeException(argumentName, value, $"{argumentName} should be at least {min}.");
        }

        public static void LessThanOrEqual<T>(T value, T max, string argumentName) where T : IComparable<T>
        {
            if (value.CompareTo(max) > 0)
                throw new ArgumentOutOfRangeException(argumentName, value, $"{argumentName} should be at most {max}.");
        }

        public static void InclusiveBetween<T>(T value, T min, T max, string argumentName) where T : IComparable<T>
        {
            // Both bounds are inclusive: with min 1 and max 10, both 1 and 10 pass and 11 fails.
            if (value.CompareTo(min) < 0 || value.CompareTo(max) > 0)
                throw new ArgumentOutOfRangeException(argumentName, value, $"{argumentName} should be between {min} and {max}.");
        }

        public static void NotEqual<T>(T value, T other, string argumentName) where T : IEquatable<T>
        {
            if (value.Equals(other))
                throw new ArgumentException($"{argumentName} should not equal {other}.", argumentName);
        }

        public static void InEnum<TEnum>(TEnum value, string argumentName) where TEnum : struct, Enum
        {
            // Enum.IsDefined accepts only declared values, so a combination of flags fails unless
            // that exact combination is declared.
            if (!Enum.IsDefined(typeof(TEnum), value))
                throw new ArgumentOutOfRangeException(argumentName, value, $"{argumentName} is not a member of {typeof(TEnum).Name}.");
        }
    }
}
