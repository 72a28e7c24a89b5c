namespace Mellatra.Core.Infrastructure.SharedPreferences.Constants
{
    /// <summary>
    /// Bucket names here are the storage names on the device; renaming one orphans every value
    /// saved under the old name.
    /// </summary>
    public class SharedPreferencesConstants
    {
        /// <summary>
        /// Used as the default bucket by every method of SharedPreferencesService, so changing it
        /// moves all unqualified reads to an empty store.
        /// </summary>
        public const string DefaultBucket = "UserPreferences";

        /// <remarks>Intentionally different name to facilitate migration to Xamarin.Essentials</remarks>
        public const string PromotionalBucket = "Promotional";

        /// <summary>
        /// The migration bucket.
        /// </summary>
        public const string MigrationBucket = "MigrationPreferences";

        /// <summary>
        /// The default map.
        /// </summary>
        public const string DefaultMap = nameof(DefaultMap);

        /// <summary>
        /// The last page navigation key.
        /// </summary>
        public const string LastPageNavigationKey = nameof(LastPageNavigationKey);

        /// <summary>
        /// The samsung keyboard warning banner.
        /// </summary>
        public const string SamsungKeyboardWarningBannerDismissed = "SamsungKeyboardInfoDismissed";

        /// <summary>
        /// The map settings data key.
        /// </summary>
        /// <value>The map settings data key.</value>
        public const string MapSettingsDataKey = "MapSettingsData";

        /// <summary>
        /// The setting version key.
        /// </summary>
        /// <value>The setting version key.</value>
        public const string SettingVersionKey = "SettingVersion";

        /// <summary>
        /// Key for 2FA enrolment skipped setting
        /// </summary>
        public const string TwoFactorAuthenticationEnrolmentSkippedKey = "TwoFactorAuthenticationEnrolmentSkipped";
    }
}
