/*
 * Shows documents on Android by opening the file in the device's default app for its type. Both
 * entry points do the same thing and report success.
 */
using Android.Content;
using JalneTia.Common;

namespace JalneTia
{
    public class MonoDroidDocumentViewerService : IDocumentViewerService
    {
        private DefaultAppHelper _defaultAppHelper;

        public MonoDroidDocumentViewerService(Context context)
        {
            _defaultAppHelper = new DefaultAppHelper(context);
        }

        public bool PresentDocumentViewerOptionsMenu(string filePath, bool presentAtLastTouchLocation, bool isAnimated)
        {
            // The presentation and animation arguments are not used.
            _defaultAppHelper.LaunchDefaultAppForFile(filePath);
            return true;
        }

        public bool PresentDocumentViewerPreview(string filePath, bool isAnimated, System.Action callback = null)
        {
            _defaultAppHelper.LaunchDefaultAppForFile(filePath);
            return true;
        }
    }
}
