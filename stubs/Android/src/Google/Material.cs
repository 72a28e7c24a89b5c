// Stands in for Google.Android.Material (Xamarin.Google.Android.Material): FloatingActionButton, BottomSheetDialog
// with its behaviour, BottomNavigationView (NavigationBarView) with its badges, and Chip, as plain views that keep what is set on them; the floating button also keeps the normal, pressed, ripple and border colours the head sets.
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

        // The colour-and-border members the head's colour pickers set: UpdateColors makes the normal colour the tint.
        public int ColorNormal { get; set; }
        public int ColorPressed { get; set; }
        public int ColorRipple { get; set; }
        public int BorderWidth { get; set; }
        public int BorderColor { get; set; }
        public void UpdateColors() => BackgroundTintList = global::Android.Content.Res.ColorStateList.ValueOf(new global::Android.Graphics.Color(ColorNormal));
    }
}

namespace Google.Android.Material.BottomSheet
{
    public class BottomSheetBehavior : Java.Lang.Object
    {
        public const int StateExpanded = 3;
        public const int StateCollapsed = 4;
        public const int StateHidden = 5;

        /// <summary>
        /// State, PeekHeight and the flags are only stored. Changing State neither moves a sheet
        /// nor notifies any callback, as the real behaviour does.
        /// </summary>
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
    public class BottomNavigationView : Google.Android.Material.Navigation.NavigationBarView
    {
        public BottomNavigationView(Context context) : base(context) { }
        public BottomNavigationView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected BottomNavigationView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}

namespace Google.Android.Material.Navigation
{
    /// <summary>A bar of menu items; setting SelectedItemId raises ItemSelected, or ItemReselected when it is
    /// already the selected item, as a tap does. Badges are kept per item id.</summary>
    public class NavigationBarView : FrameLayout
    {
        readonly Dictionary<int, Google.Android.Material.Badge.BadgeDrawable> _badges = new Dictionary<int, Google.Android.Material.Badge.BadgeDrawable>();
        int _selectedItemId;

        public NavigationBarView(Context context) : base(context) { }
        public NavigationBarView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected NavigationBarView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;
        public event EventHandler<ItemReselectedEventArgs> ItemReselected;

        public IMenu Menu { get; } = new global::Android.Views.Menu();
        public global::Android.Content.Res.ColorStateList ItemIconTintList { get; set; }
        public global::Android.Content.Res.ColorStateList ItemTextColor { get; set; }

        public int SelectedItemId
        {
            get => _selectedItemId;
            set
            {
                var item = Menu.FindItem(value);
                if (value == _selectedItemId && item != null)
                {
                    ItemReselected?.Invoke(this, new ItemReselectedEventArgs(item));
                    return;
                }
                // An id not in the menu is still stored, and the Handled flag the handlers set is
                // never read, so the selection changes even when a handler declines it. The real
                // bar keeps the old selection in both cases.
                _selectedItemId = value;
                if (item != null)
                    ItemSelected?.Invoke(this, new ItemSelectedEventArgs(true, item));
            }
        }

        public Google.Android.Material.Badge.BadgeDrawable GetBadge(int menuItemId) => _badges.TryGetValue(menuItemId, out var badge) ? badge : null;

        public Google.Android.Material.Badge.BadgeDrawable GetOrCreateBadge(int menuItemId)
            => GetBadge(menuItemId) ?? (_badges[menuItemId] = new Google.Android.Material.Badge.BadgeDrawable());

        public void RemoveBadge(int menuItemId) => _badges.Remove(menuItemId);

        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(bool handled, IMenuItem item) { Handled = handled; Item = item; }
            public bool Handled { get; set; }
            public IMenuItem Item { get; }
        }

        public class ItemReselectedEventArgs : EventArgs
        {
            public ItemReselectedEventArgs(IMenuItem item) { Item = item; }
            public IMenuItem Item { get; }
        }
    }
}

namespace Google.Android.Material.Badge
{
    /// <summary>A badge on a navigation item: keeps its number or text, colours and visibility.</summary>
    public class BadgeDrawable : Drawable
    {
        public int Number { get; set; } = -1;
        public bool HasNumber => Number >= 0;
        public string Text { get; set; }
        public bool HasText => Text != null;
        public int BackgroundColor { get; set; }
        public int BadgeTextColor { get; set; }
        public bool IsVisible { get; private set; } = true;

        public void ClearNumber() => Number = -1;
        public void ClearText() => Text = null;
        public void SetVisible(bool visible) => IsVisible = visible;
        public override bool SetVisible(bool visible, bool restart) { IsVisible = visible; return true; }
        /// <summary>
        /// Draws nothing, so a badge shows only through the values it keeps.
        /// </summary>
        public override void Draw(global::Android.Graphics.Canvas canvas) { }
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
