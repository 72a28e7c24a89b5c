/*
 * Keeps the app-wide language state. SetLanguage turns a locale id into a CultureInfo, falling
 * back to the id's neutral language part when needed. It hands the culture to AppStrings and
 * stores its lowercased name in CurrentLanguage. The region tag, CurrentCulture and the feature
 * check all read that stored name.
 */
using System.Globalization;
using System.Linq;

namespace JalneTia
{
    public static class LanguageHelper
    {
        public static void SetLanguage(string localeIdentifier)
        {
            // Xcode loc id shows en_US instead of en-US
            localeIdentifier = localeIdentifier.Replace('_','-');

            // The check compares lowercase with lowercase, so "en_US" becomes "en-us" and returns
            // early once "en-us" is stored. CurrentLanguage starts null, so the first call always
            // goes on.
            if (localeIdentifier.ToLower() == CurrentLanguage)
                return;

            CultureInfo culture;
            try
            {
                culture = CultureInfo.GetCultureInfo(localeIdentifier);
            }
            catch (CultureNotFoundException)
            {
                // For example, an unknown "xx-YY" retries as "xx". If that fails as well, the
                // exception reaches the caller.
                culture = CultureInfo.GetCultureInfo(localeIdentifier.Split('-')[0]);
            }

            AppStrings.Culture = culture;
            CurrentLanguage = culture.Name.ToLower();
        }

        private static readonly string[] _defaultLanguages = new string[] { "en", "en-us"};

        public static bool IgnoreCompanyLanguageToggle { get; set; } = false;
        public static bool StringKeyToggle { get; set; } = false;
        public static bool ShowHiddenFeatureToggle { get; set; } = false;

        public static string CurrentLanguage { get; private set; }

        /// <summary>
        /// Any other value maps to "en-AU", including null before the first SetLanguage call.
        /// </summary>
        public static string CurrentLanguageAndRegion => CurrentLanguage switch
        {
            "en" => "en-AU",
            "fr" => "fr-FR",
            "en-us" => "en-US",
            _ => "en-AU"
        };

        public static CultureInfo CurrentCulture => CultureInfo.GetCultureInfo(CurrentLanguage);

        /// <summary>
        /// The allowed languages must be lowercase to match, since CurrentLanguage is always stored
        /// lowercased.
        /// </summary>
        public static bool FeatureAvailableForLanguages(params string[] allowedLanguages) =>
            _defaultLanguages.Contains(CurrentLanguage)
                || allowedLanguages.Contains(CurrentLanguage)
                || ShowHiddenFeatureToggle;
    }
}
