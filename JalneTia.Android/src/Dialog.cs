using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;

namespace JalneTia
{
    /// <summary>
    /// Base dialog with no title, a full-screen window, a tracked ContentView and back handling
    /// routed by content type. The title feature is requested in the constructors because window
    /// features must be set before any content view.
    /// </summary>
    public class Dialog : global::Android.App.Dialog
    {
        public View ContentView { get; private set; }

        // Initializes an instance
        public Dialog(Context context)
            : base(context)
        {
            // Hide default title section
            this.RequestWindowFeature((int)WindowFeatures.NoTitle);
        }

        // Initializes an instance
        public Dialog(Context context, int style)
            : base(context, style)
        {
            // Hide default title section
            RequestWindowFeature((int)WindowFeatures.NoTitle);
        }

        // Called when the activity is starting
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Set after base.OnCreate so the window fills the screen instead of wrapping its
            // content.
            Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
        }

        // Sets the explicit view to display
        public override void SetContentView(View view)
        {
            base.SetContentView(view);
            // Show, back handling and HideKeyboard all read ContentView, so a content view must be
            // set before they are used.
            ContentView = view;

            // Fix for window content view and services overlapping wrongly in Android M 6.0 and above
            if (ContentView != null && (int)Build.VERSION.SdkInt >= (int)BuildVersionCodes.M)
                ContentView.SetFitsSystemWindows(true);

            ((MonoDroidUserInterfaceService)ServiceManager.Current.UserInterfaceService).SetStatusBarColor(Context, Window, ContentView, true);
        }

        // Called when the back button is pressed
        public override void OnBackPressed()
        {
            // When the user is on Workspace, perform special processing
            var workspace = ContentView as MonoDroidWorkspace;

            // Order matters: workspace, popover, MonoDroidView child, then action sheet. The first
            // match handles the press; if none matches, back does nothing.
            if (workspace != null)
            {
                // Only native views are pushed on a workspace here, so no Forms view handles back
                // itself. If there is more than one view on the workspace, just pop the current one
                if (workspace.Views.Length > 1)
                {
                    workspace.PopView(this, TransitionAnimation.Slide);
                    return;
                }
            }

            // Popovers are modal pages on this platform, so no popover content reaches a dialog.
            // On viewgroup, search for any MonoDroidView child view, and find the most recently added to capture the request first
            var viewGroup = ContentView as ViewGroup;

            if (viewGroup != null)
            {
                // Only the first MonoDroidView found receives the press.
                var currentView = viewGroup.FindChildViewsOfType<MonoDroidView>().FirstOrDefault();

                if (currentView != null)
                {
                    currentView.DialogBackPressed();
                    return;
                }
            }

            var actionSheet = ContentView as ActionSheet;

            if (actionSheet != null)
            {
                actionSheet.Dismiss();
            }
        }

        // Shows the dialog
        public void Show(TransitionAnimation animation)
        {
            Show();
        }

        // Shows the dialog
        public override void Show()
        {
            // Requires a content view; its focus is cleared before the dialog appears.
            ContentView.ClearCurrentFocus();
            base.Show();
        }

        // Dismisses the dialog
        public override void Dismiss()
        {
            // The keyboard is hidden first, while ContentView still holds the window token; a
            // blank view then replaces the content before the window closes.
            HideKeyboard();
            SetContentView(new View(Context));
            base.Dismiss();
        }

        // Hides the keyboard
        public void HideKeyboard()
        {
            var inputMethodManager = (InputMethodManager)ContentView.Context.GetSystemService(Context.InputMethodService);

            if (!inputMethodManager.IsActive)
                return;

            inputMethodManager.HideSoftInputFromWindow(ContentView.WindowToken, HideSoftInputFlags.None);
        }

        /// <summary>
        /// Dispatch incoming touch events.
        /// </summary>
        /// <param name="ev">MotionEvent</param>
        public override bool DispatchTouchEvent(MotionEvent ev)
        {
            // Only Down events are inspected; every other event passes straight through.
            if (ev.Action != MotionEventActions.Down)
                return base.DispatchTouchEvent(ev);

            // The touch is delivered first, and focus is cleared afterwards only when the last
            // touched view was a Button.
            var result = base.DispatchTouchEvent(ev);

            if (MainActivity.LastTouchInfo != null && MainActivity.LastTouchInfo.View is Button)
                ViewHelper.ClearFocusOnTouchOutsideEditText(Window, ev);

            return result;
        }
    }
}
