/*
 * Builds a shared encoding and a formatting culture once, in the static constructor, and offers a
 * formatter bound to that culture.
 */
using System.Globalization;
using System.Text;

namespace Veltelio.Utils.CommonStd.Localization {
    public static class Translation {
        public static Encoding VeltelioEncoding;
        public static CultureInfo VeltelioCulture;

        static Translation() {
            // Registration must come before GetEncoding so that code-page encodings supplied by
            // the provider can be resolved.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            VeltelioEncoding = Encoding.GetEncoding(1252);
            // The culture is cloned because InvariantCulture is read-only; clearing the currency
            // group size and separator removes thousands grouping from currency output.
            VeltelioCulture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            VeltelioCulture.NumberFormat.CurrencyGroupSizes = new[] {0};
            VeltelioCulture.NumberFormat.CurrencyGroupSeparator = string.Empty;
        }

        public static string VeltelioFormat(string format, params object[] args) {
            // With no arguments the format string comes back as is, so literal braces in it never
            // reach string.Format.
            return args.Length > 0 ? string.Format(VeltelioCulture, format, args) : format;
        }
    }
}
