namespace AppStringsLoc.Locales
{
    /// <summary>
    /// The languages AppStrings is written in, as LanguageHelper names them.
    /// </summary>
    public static class Locale
    {
        public const string English = "en";
        public const string EnglishUnitedStates = "en-us";
        public const string French = "fr";
    }
}
