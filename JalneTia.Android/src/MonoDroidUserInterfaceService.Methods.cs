/*
 * Holds the toast helper and progress-dialog helper used by MonoDroidUserInterfaceService. Both
 * are readonly and set once in its constructor.
 */
using Android.App;
using Android.Widget;
using AndroidView = Android.Views.View;
using AndroidFragmentManager = AndroidX.Fragment.App.FragmentManager;
using JalneTia.Common.Presentation.UserInterfaces.Interfaces;
using Android.Content;
using Android.Views;
using ME.Leolin.Shortcutbadger;

namespace JalneTia
{
    public partial class MonoDroidUserInterfaceService
    {
        private readonly ToastHelper _toastHelper;
        private readonly ProgressDialogHelper _progressDialogHelper;
    }
}
