/*
 * Coerces an object to a target type. It tries the target type's TypeDescriptor converter first,
 * then the source type's converter, and finally a plain cast.
 */
using System;
using System.ComponentModel;

namespace Veltelio.Utils.CommonStd.FromCommon.Tools
{
    public static class SledgeHammerConverter
    {
        public static bool TryConvert<T>(object source, out T target, Type type)
        {
            // A null source reports failure with default(T) rather than attempting a cast.
            if (source == null)
            {
                target = default(T);

                return false;
            }

            if (source.GetType() != type)
            {
                try
                {
                    var converter = TypeDescriptor.GetConverter(type);
                    if (converter.CanConvertFrom(source.GetType()))
                    {
                        // Strings take the invariant-culture path, so "1.5" parses the same
                        // whatever the thread culture is.
                        target = (source is string sourceString
                                      ? (T)converter.ConvertFromInvariantString(sourceString)
                                      : (T)converter.ConvertFrom(source));
                    }
                    else
                    {
                        converter = TypeDescriptor.GetConverter(source.GetType());
                        target = (T)converter.ConvertTo(source, type);
                    }

                    return true;
                }
                catch
                {
                    // don't mask these failures...
                }
            }

            // Reached when the types already match or either converter threw. A failing cast here
            // throws InvalidCastException instead of returning false.
            target = (T)source;

            return true;
        }

        public static bool TryConvert<T>(object source, out T target)
        {
            return TryConvert(source, out target, typeof(T));
        }
    }
}
