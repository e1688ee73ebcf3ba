using System;
using System.Collections.Generic;
using System.Linq;

namespace Veltelio.Utils.CommonStd.FromCommon.Tools
{
    /// <summary>
    /// Useful functions for self-describing Enums
    /// </summary>
    public class EnumUtil : EnumClassUtils<Enum>
    {
        /// <summary>
        /// Gets an IEnumerable of values for the enum
        /// </summary>
        public static IEnumerable<T> GetValues<T>()
        {
            // Throws at runtime when T is not an enum type.
            return Enum.GetValues(typeof(T)).Cast<T>();
        }
    }
}
