namespace Veltelio.Utils.CommonStd.Strings
{
    /// <summary>
    /// These are the supported language locales.
    /// Separating a language and country usually by a - or _ 
    /// </summary>
    public static class LanguageLocales
    {
        /// <summary>
        /// Bare code without a country part, unlike the other entries, which are language-country
        /// pairs.
        /// </summary>
        public const string Norwegian = "NO";
        public const string NorwegianBokmål = "nb-NO";
        public const string Swedish = "sv-SE";
        public const string Danish = "da-DK";
        public const string Finnish = "fi-FI";
        public const string EnglishUS = "en-US";
        public const string EnglishGB = "en-GB";
    }
}
