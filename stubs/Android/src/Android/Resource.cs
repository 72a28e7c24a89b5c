// Stands in for the framework's Android.Resource (android.R) and Android.Manifest (Mono.Android): framework resource ids and permission names.
namespace Android
{
    public sealed partial class Resource
    {
        public static class Attribute
        {
            public const int StateEnabled = 16842910;
            public const int StateFocused = 16842908;
            public const int StatePressed = 16842919;
            public const int StateSelected = 16842913;
            public const int StateChecked = 16842912;
            public const int StateCheckable = 16842911;
            public const int StateActivated = 16843518;
            public const int StateWindowFocused = 16842909;
            public const int ProgressBarStyleHorizontal = 16842872;
            public const int ProgressBarStyleSmall = 16842873;
            public const int ProgressBarStyleLarge = 16842874;
            public const int SelectableItemBackground = 16843534;
            public const int SelectableItemBackgroundBorderless = 16843868;
            public const int TextColorPrimary = 16842806;
            public const int ColorAccent = 16843829;
            public const int ActionBarSize = 16843499;
        }

        public static class Color
        {
            public const int Transparent = 17170445;
            public const int White = 17170443;
            public const int Black = 17170444;
        }

        public static class Id
        {
            public const int Content = 16908290;
            public const int Home = 16908332;
            public const int Text1 = 16908308;
            public const int Text2 = 16908309;
            public const int Icon = 16908294;
            public const int Message = 16908299;
            public const int Button1 = 16908313;
            public const int Button2 = 16908314;
            public const int Button3 = 16908315;
            public const int List = 16908298;
            public const int Empty = 16908292;
        }

        public static class Layout
        {
            public const int SimpleListItem1 = 17367043;
            public const int SimpleSpinnerItem = 17367048;
            public const int SimpleSpinnerDropDownItem = 17367049;
        }

        public static class Style
        {
            public const int Theme = 16973829;
            public const int ThemeNoTitleBar = 16973830;
            public const int ThemeBlackNoTitleBar = 16973831;
            public const int ThemeDeviceDefaultLightDialog = 16974130;
            public const int ThemeMaterialLightDialog = 16974393;
        }

        public static class Dimension
        {
            public const int NotificationLargeIconHeight = 17104902;
            public const int NotificationLargeIconWidth = 17104901;
        }

        public static class Drawable
        {
            public const int IcDialogAlert = 17301543;
            public const int IcDialogInfo = 17301659;
            public const int IcMenuCamera = 17301559;
        }

        public static class String
        {
            public const int Ok = 17039370;
            public const int Cancel = 17039360;
            public const int Yes = 17039379;
            public const int No = 17039369;
        }

        public static class Animation
        {
            public const int FadeIn = 17432576;
            public const int FadeOut = 17432577;
            public const int SlideInLeft = 17432578;
            public const int SlideOutRight = 17432579;
        }
    }

    public static partial class Manifest
    {
        public static class Permission
        {
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string AccessBackgroundLocation = "android.permission.ACCESS_BACKGROUND_LOCATION";
            public const string AccessNetworkState = "android.permission.ACCESS_NETWORK_STATE";
            public const string Camera = "android.permission.CAMERA";
            public const string CallPhone = "android.permission.CALL_PHONE";
            public const string Internet = "android.permission.INTERNET";
            public const string PostNotifications = "android.permission.POST_NOTIFICATIONS";
            public const string ReadContacts = "android.permission.READ_CONTACTS";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
            public const string ReadMediaImages = "android.permission.READ_MEDIA_IMAGES";
            public const string ReadMediaVideo = "android.permission.READ_MEDIA_VIDEO";
            public const string RecordAudio = "android.permission.RECORD_AUDIO";
            public const string Vibrate = "android.permission.VIBRATE";
            public const string WakeLock = "android.permission.WAKE_LOCK";
            public const string ReceiveBootCompleted = "android.permission.RECEIVE_BOOT_COMPLETED";
            public const string ForegroundService = "android.permission.FOREGROUND_SERVICE";
        }
    }
}
