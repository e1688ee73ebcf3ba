/*
 * Compile-time ISO 3166 two-letter country code constants; the England constant holds GB.
 */
namespace Veltelio.Utils.CommonStd.Strings
{
    public static class Iso3166TwoLetterCodes
    {
        public const string Norway = "NO";
        public const string Sweden = "SE";
        public const string Denmark = "DK";
        public const string England = "GB";
    }
}
