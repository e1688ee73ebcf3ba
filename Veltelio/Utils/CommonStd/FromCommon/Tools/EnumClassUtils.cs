using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Veltelio.Utils.CommonStd.Strings;

namespace Veltelio.Utils.CommonStd.FromCommon.Tools
{
    /// <summary>
    /// TClass exists only to constrain TEnum; EnumUtil passes Enum so that any enum type qualifies.
    /// </summary>
    public abstract class EnumClassUtils<TClass> : EnumClassUtilsBase where TClass : class
    {
        /// <summary>
        /// Parses the given value into an enum value
        /// Can also parse ints sent as doubles (just uses the whole number part)
        /// </summary>
        public static TEnum? Parse<TEnum>(string value) where TEnum : struct, TClass
        {
            if (value == null)
            {
                return null;
            }

            // We will look for a whole.decimal structure and take the whole
            // eg - 123.456
            // eg - 234.6541
            // eg - 333.222
            // eg - 123.000
            var match = Regex.Match(value, @"^([0-9]+)[,.][0-9]+$",
                RegexOptions.Compiled | RegexOptions.CultureInvariant, Regex.InfiniteMatchTimeout);
            if (match.Success)
            {
                // Only the integer part is kept, so "3.9" parses as 3. Both comma and dot are
                // accepted as separators.
                value = match.Groups[1].Value;
            }

            // IsDefined rejects numeric strings with no matching member, such as "99". Flag
            // combinations that are not declared are rejected as well.
            if (!Enum.TryParse(value, true, out TEnum result) || !Enum.IsDefined(typeof(TEnum), result))
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// Parses the given value into an enum value
        /// </summary>
        public static TEnum? Parse<TEnum>(long? value) where TEnum : struct, TClass
        {
            // Formatted with the invariant culture so the digits parse the same on any locale.
            return Parse<TEnum>(value?.InvToString());
        }


        /// <summary>
        /// Parses the given value into an enum value using XmlEnum values to normalize globalized names
        /// </summary>
        public static TEnum? ParseXmlEnum<TEnum>(string value)
            where TEnum : struct, TClass
        {
            var enumType = typeof(TEnum);
            if (!XmlEnumCache.TryGetValue(enumType, out var enumToXml))
            {
                // Lookup ignores case, so "abc" and "ABC" map to the same member.
                enumToXml = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                foreach (var type in Enum.GetNames(enumType))
                {
                    // SingleOrDefault throws if a member carries more than one XmlEnum attribute.
                    // Members without the attribute are not parseable here.
                    var xmlEnumAttr = enumType.GetField(type).GetCustomAttributes(false).OfType<XmlEnumAttribute>()
                        .SingleOrDefault();
                    if (xmlEnumAttr != null)
                    {
                        enumToXml[xmlEnumAttr.Name] = (TEnum)Enum.Parse(enumType, type);
                    }
                }
                // Two threads may build the map at once; the last write wins. Both maps are equal,
                // so this is harmless.
                XmlEnumCache[enumType] = enumToXml;
            }

            if (value == null)
            {
                return null;
            }

            // Only XmlEnum names match; member names and numbers do not, so the long overload
            // finds only XmlEnum names made of digits.
            if (!enumToXml.TryGetValue(value, out var enumValue))
            {
                return null;
            }

            return (TEnum?)enumValue;
        }

        /// <summary>
        /// Parses the given long into an enum value using XmlEnum values to normalize globalized names
        /// </summary>
        public static TEnum? ParseXmlEnum<TEnum>(long? value)
            where TEnum : struct, TClass
        {
            return ParseXmlEnum<TEnum>(value?.InvToString());
        }
    }
}
