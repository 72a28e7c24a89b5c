// Stands in for Google.Android.Material (Xamarin.Google.Android.Material): FloatingActionButton, BottomSheetDialog
// with its behaviour, BottomNavigationView and Chip, as plain views that keep what is set on them.
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using View = Android.Views.View;
using ColorStateList = Android.Content.Res.ColorStateList;

namespace Google.Android.Material.FloatingActionButton
{
    public class FloatingActionButton : global::Android.Widget.ImageButton
    {
        public FloatingActionButton(Context context) : base(context) { }
        public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected FloatingActionButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public global::Android.Content.Res.ColorStateList BackgroundTintList { get; set; }
        public int Size { get; set; }
        public bool IsShown => Visibility == ViewStates.Visible;
        public bool Visible => Visibility == ViewStates.Visible;
        public void Show() => Visibility = ViewStates.Visible;
        public void Hide() => Visibility = ViewStates.Gone;
    }
}

namespace Google.Android.Material.BottomSheet
{
    public class BottomSheetBehavior : Java.Lang.Object
    {
        public const int StateExpanded = 3;
        public const int StateCollapsed = 4;
        public const int StateHidden = 5;

        public int State { get; set; } = StateCollapsed;
        public int PeekHeight { get; set; }
        public bool Hideable { get; set; } = true;
        public bool SkipCollapsed { get; set; }
    }

    public class BottomSheetDialog : global::Android.App.Dialog
    {
        public BottomSheetDialog(Context context) : base(context) { }
        public BottomSheetDialog(Context context, int theme) : base(context, theme) { }

        public BottomSheetBehavior Behavior { get; } = new BottomSheetBehavior();
    }
}

namespace Google.Android.Material.BottomNavigation
{
    public class BottomNavigationView : FrameLayout
    {
        public BottomNavigationView(Context context) : base(context) { }
        public BottomNavigationView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected BottomNavigationView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int SelectedItemId { get; set; }
        public global::Android.Content.Res.ColorStateList ItemIconTintList { get; set; }
        public global::Android.Content.Res.ColorStateList ItemTextColor { get; set; }
    }
}

namespace Google.Android.Material.Chip
{
    public class Chip : global::Android.Widget.CheckBox
    {
        public Chip(Context context) : base(context) { }
        public Chip(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected Chip(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public global::Android.Content.Res.ColorStateList ChipBackgroundColor { get; set; }
        public bool CloseIconVisible { get; set; }
        public Drawable ChipIcon { get; set; }
    }
}
