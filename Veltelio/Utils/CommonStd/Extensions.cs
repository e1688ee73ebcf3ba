/*
 * Small extension helpers: SelectFunc and SelectAction pass the receiver into a delegate so a
 * value can be piped inline, the async overload awaits the delegate's task, and TargetOrNull
 * unwraps a weak reference.
 */
using System;
using System.Threading.Tasks;

using Veltelio.Utils.CommonStd.Localization;

namespace Veltelio.Utils.CommonStd {
    public static class Extensions {
        public static TTarget SelectFunc<TSource, TTarget>(this TSource source, Func<TSource, TTarget> func) {
            return func.Invoke(source);
        }

        public static async Task<TTarget> SelectFunc<TSource, TTarget>(this TSource source, Func<TSource, Task<TTarget>> func) {
            return await func.Invoke(source);
        }

        public static void SelectAction<TSource>(this TSource source, Action<TSource> func) {
            func.Invoke(source);
        }
        
        /// <summary>
        /// Returns null once the target has been collected.
        /// </summary>
        public static T TargetOrNull<T>(this WeakReference<T> weak) where T : class {
            return weak.TryGetTarget(out T ret) ? ret : default;
        }
    }
}
