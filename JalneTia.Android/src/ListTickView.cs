/*
 * A list row whose taps flip IsChecked, with no done state or disabled styling. The setter redraws
 * the right accessory icon and raises a change notification only when the value really changes.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace JalneTia
{
    public class ListTickView : ListTextView
    {
        private bool _isChecked;

        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                if (_isChecked == value)
                {
                    return;
                }

                _isChecked = value;
                UpdateRightItemAccessoryType();
                RaisePropertyChanged(nameof(IsChecked));
            }
        }

        public ListTickView(Context context, string text) : base(context)
        {
            Initialize();
            // Text is set after Initialize, so the icon for the unchecked state is already in
            // place.
            this.Text = text;
        }

        public ListTickView(Context context) : base(context)
        {
            Initialize();
        }

        public ListTickView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected ListTickView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public ListTickView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            UpdateRightItemAccessoryType();
        }

        private void UpdateRightItemAccessoryType()
        {
            // Chosen from the checked state alone, ignoring clickability: true gives
            // icon_visibility_on, false gives icon_visibility_off.
            RightAccessoryImage = AndroidX.Core.Content.ContextCompat.GetDrawable(Context, _isChecked ? Resource.Drawable.icon_visibility_on : Resource.Drawable.icon_visibility_off);
        }

        protected override void OnItemClick()
        {
            IsChecked = !IsChecked;
        }
    }
}
