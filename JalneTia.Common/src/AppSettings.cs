/*
 * Holds app-wide settings: server and support addresses, timeouts, attachment and photo size caps,
 * video encoding targets and form schema versions. It also passes feature-flag updates and queries
 * through to FeatureToggleHelper. Most values are expression-bodied static properties that are
 * worked out again on every read. ServerUri builds a new Uri from the configured API URL each
 * time, so a malformed setting throws only where the value is used. GetServerUri returns that same
 * value through the instance interface.
 */
#region Using

using System;
using System.Collections.Generic;

#endregion

namespace JalneTia
{
    public class AppSettings : ValidationObject, IAppSettings
    {
        #region Public Static Properties

        public static int AppLevel => 11;

        public static int CurrentSettingVersion => 8;

        public static Uri ServerUri => new Uri(ConfigurationHelper.ApiUrl);

        public static Uri SupportUri => new Uri("https://www.vendor.example/app-knowledgebase");

        public static TimeSpan ServerTimeout => TimeSpan.FromSeconds(20);

        public static TimeSpan SessionTimeout => TimeSpan.FromMinutes(240);

        public static TimeSpan StaffMemberLocationOutOfDateInterval => TimeSpan.FromHours(12);

        public static int MaximumEmailAttachmentsTotalSizeInMegaBytes => 20;

        public static int MaximumAttachmentSizeInMegaByte => 20;

        /// <summary>
        /// The multiplication runs in int and is then widened to long: 20 * 1024 * 1024 = 20971520
        /// bytes.
        /// </summary>
        public static long MaximumAttachmentSize => MaximumAttachmentSizeInMegaByte * 1024 * 1024;

        /// <summary>
        /// These are public mutable fields, unlike the =&gt; properties, so other code can change
        /// them at runtime.
        /// </summary>
        public static int DefaultLockoutTime = 5;

        public static float MaximumPhotoResolutionWidth => 2560;

        public static float MaximumPhotoResolutionHeight => 1920;

        public static int TargetBitrate = 2500000;

        public static int TargetVideoResolution = 480;

        /// <summary>
        /// Computed once, when the type is initialised, as 90% of the attachment cap: 20971520 *
        /// 0.9 = 18874368.
        /// </summary>
        public static long MaximumEstimatedCompressedSize = (int)(MaximumAttachmentSize * 0.9);

        public static int TargetVideoFrameRate = 30;

        public static int TargetVideoIFrameInterval = 3;

        #endregion Public Static Properties

        public static void UpdateApiFeatureToggle(Dictionary<string, bool> apiFeatureToggles)
        {
            FeatureToggleHelper.UpdateApiFeatureToggle(apiFeatureToggles);
        }

        public static bool IsFeatureEnabled(Feature feature)
        {
            return FeatureToggleHelper.IsFeatureEnabled(feature);
        }

        public static int FormsInlineSectionsMinimumSchemaVersion => 5;
        
        private static int _supportedFormSchemaVersion = 5;
        public static int SupportedFormSchemaVersion => _supportedFormSchemaVersion;
        
        public const string ImageResourcePath = "JalneTia.Common.Resources.Images";
        public const int MinimumPasswordLength = 8;

        public Uri GetServerUri()
        {
            return ServerUri;
        }
    }
}
