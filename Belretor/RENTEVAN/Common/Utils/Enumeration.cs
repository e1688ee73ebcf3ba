using System;

namespace Belretor.RENTEVAN.Common.Utils
{
    public static class Enumeration
    {
        /// <summary>
        /// Turns a wire value (any integral type, or an enum of another type) into TEnum by number.
        /// </summary>
        public static TEnum Cast<TEnum>(object value) where TEnum : struct, Enum
        {
            var underlying = Convert.ChangeType(value, Enum.GetUnderlyingType(typeof(TEnum)));
            return (TEnum)Enum.ToObject(typeof(TEnum), underlying);
        }
    }
}
