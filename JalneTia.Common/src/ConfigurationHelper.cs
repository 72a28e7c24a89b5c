namespace JalneTia
{
    public static class ConfigurationHelper
    {
        public static bool IsDebug
        {
            get
            {
                // Evaluates to true if we're on a debug build
                bool isDebug;
#if (DEBUG)
                isDebug = true;
#else
                isDebug = false;
#endif
                return isDebug;
            }
        }

        public static string _apiUrl;
        public static string _webUrl;
        public static string _caldetraAppKey;

        public static string DefaultApiUrl => "https://mobile-api.example";
        public static string DefaultWebUrl => "https://app.example/";

        public static string ApiUrl { get => _apiUrl ?? DefaultApiUrl; set => _apiUrl = value; }
        public static string WebUrl { get => DefaultWebUrl; set { } }
        public static string CaldetraAppKey => "YOUR_CALDETRA_APP_KEY";
        
        public static int? SupportedFormSchemaVersion { get; set; } = AppSettings.SupportedFormSchemaVersion;
    }
}
