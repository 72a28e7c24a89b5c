/*
 * A list row that acts as a checkbox: each tap flips IsChecked, and every change of the flag swaps
 * the right-hand accessory image between the selected and deselected tick drawables and raises an
 * "IsChecked" change notification. Every constructor calls Initialize, so the image matches the
 * flag from construction on.
 */
using Android.Content;
using Android.Util;
using AndroidX.Core.Content;

namespace JalneTia
{
    public class ListTickView : ListTextView
    {
        private bool _isChecked;

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                // Setting the current value again returns early, so neither the image nor any
                // listener is touched.
                if (_isChecked == value)
                {
                    return;
                }
                _isChecked = value;
                this.UpdateRightItemAccessoryType();
                this.RaisePropertyChanged("IsChecked");
            }
        }

        public ListTickView(Context context, string text) : base(context)
        {
            Initialize();

            Text = text;
        }

        public ListTickView(Context context) : base(context)
        {
            Initialize();
        }

        public ListTickView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected ListTickView(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public ListTickView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            // _isChecked is still false here, so a new row starts with the deselected tick.
            UpdateRightItemAccessoryType();
        }

        private void UpdateRightItemAccessoryType()
        {
            RightAccessoryImage = ContextCompat.GetDrawable(this.Context, _isChecked ? Resource.Drawable.tick_selected : Resource.Drawable.tick_deselected);
        }

        protected override void OnItemClick()
        {
            this.IsChecked = !this.IsChecked;
        }
    }
}
