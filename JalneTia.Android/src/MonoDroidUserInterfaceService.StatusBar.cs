using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;

namespace JalneTia
{
    /// <summary>
    /// Status bar colouring for the native workspace and dialogs (Dialog, MonoDroidWorkspace), joined
    /// from the older copy of this class in Copies/. Pages shown by MAUI colour their own bar, so
    /// there is no Forms view case here.
    /// </summary>
    public partial class MonoDroidUserInterfaceService
    {
        /// <summary>
        /// Views with a header get the header colour with light text; other views use the navigation
        /// colour with dark text.
        /// </summary>
        public void SetStatusBarColor(Context context, Window window, View view, bool isDialog)
        {
            if ((int)Build.VERSION.SdkInt < (int)BuildVersionCodes.M) // if not Android 6.0 (Marshmallow) or higher don't change styles
                return;

            window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);

            int systemUiVisibility = (int)SystemUiFlags.LayoutHideNavigation;
            var showHeader = !isDialog && ShouldShowHeader(view);

            if (view is DashboardView || showHeader)
            {
                window.SetStatusBarColor(ColorHelper.Blueprint);
                // Clearing LightStatusBar gives light status bar icons.
                systemUiVisibility &= ~(int)SystemUiFlags.LightStatusBar;
            }
            else
            {
                window.SetStatusBarColor(ColorHelper.NavigationBackgroundColor);
                systemUiVisibility |= (int)SystemUiFlags.LightStatusBar;
            }

            window.DecorView.SystemUiVisibility = (StatusBarVisibility)systemUiVisibility;
        }

        public bool ShouldShowHeader(View view)
        {
            var isDashboardView = view is DashboardView;
            var isPortrait = ServiceManager.DeviceService.DeviceOrientation == DeviceOrientation.Portrait;
            var size = new Point();
            MainActivity.Instance.WindowManager.DefaultDisplay.GetSize(size);
            var navHeight = MainActivity.Instance.Resources.GetDimensionPixelSize(Resource.Dimension.primary_navigation_height);

            // Counts as tall when the display height in pixels is at least the primary navigation
            // height.
            var isTallTablet = ServiceManager.DeviceService.DeviceType == DeviceType.Tablet && size.Y >= navHeight;

            return isDashboardView && isPortrait || isTallTablet;
        }
    }
}
