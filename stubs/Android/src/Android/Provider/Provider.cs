// Stands in for Android.Provider (Mono.Android): the Settings, MediaStore and OpenableColumns names the code passes in intents and queries.
namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";
        public const string ActionAppNotificationSettings = "android.settings.APP_NOTIFICATION_SETTINGS";
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";
        public const string ActionSettings = "android.settings.SETTINGS";
        public const string ExtraAppPackage = "android.provider.extra.APP_PACKAGE";

        public static class Secure
        {
            public const string AndroidId = "android_id";
            /// <summary>
            /// This stub ignores the resolver and gives a fixed value for the android_id name and
            /// null for any other name, while Android reads the named setting from the settings
            /// provider.
            /// </summary>
            public static string GetString(Android.Content.ContentResolver resolver, string name) => name == AndroidId ? "0123456789abcdef" : null;
        }
    }

    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ActionVideoCapture = "android.media.action.VIDEO_CAPTURE";
        public const string ExtraOutput = "output";
        public const string ExtraVideoQuality = "android.intent.extra.videoQuality";
        public const string ExtraDurationLimit = "android.intent.extra.durationLimit";
        public const string ExtraSizeLimit = "android.intent.extra.sizeLimit";

        public static class MediaColumns
        {
            public const string DisplayName = "_display_name";
            public const string Size = "_size";
            public const string Data = "_data";
            public const string MimeType = "mime_type";
        }

        public static class Images
        {
            public static class Media
            {
                public static Android.Net.Uri ExternalContentUri { get; } = Android.Net.Uri.Parse("content://media/external/images/media");
            }
        }

        public static class Video
        {
            public static class Media
            {
                public static Android.Net.Uri ExternalContentUri { get; } = Android.Net.Uri.Parse("content://media/external/video/media");
            }
        }
    }

    public static class OpenableColumns
    {
        public const string DisplayName = "_display_name";
        public const string Size = "_size";
    }
}
