/*
 * Switches the current thread's UI culture for a using block and restores the previous culture on
 * Dispose; CurrentCulture, which drives number and date formatting, is left as it was. Dispose
 * must run on the same thread for the restore to reach it.
 */
using System;
using System.Globalization;
using System.Threading;

namespace Veltelio.Utils.CommonStd {
    public class ThreadLocale : IDisposable {
        private readonly CultureInfo _previousUiCulture;

        public ThreadLocale(CultureInfo newUiCulture) {
            _previousUiCulture = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentUICulture = newUiCulture;
        }

        public ThreadLocale(string uiCulture) {
            _previousUiCulture = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(uiCulture);
        }

        public void Dispose() {
            Thread.CurrentThread.CurrentUICulture = _previousUiCulture;
        }
    }
}
