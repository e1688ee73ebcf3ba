using System;

namespace Belretor.RENTEVAN.Common.Utils
{
    public static class ExceptionHelper
    {
        /// <summary>
        /// Runs the action and swallows whatever it throws.
        /// </summary>
        public static void Supress(Action action)
        {
            try
            {
                action();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs the function and returns its result, or default(T) when it throws.
        /// </summary>
        public static T Suppress<T>(Func<T> func)
        {
            try
            {
                return func();
            }
            catch (Exception)
            {
                return default(T);
            }
        }
    }
}
