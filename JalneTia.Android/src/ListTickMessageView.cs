/*
 * A list row whose tap toggles a checked flag, shown as a right accessory drawable unless
 * ShowCheckIcon is false. Setting IsDone turns clickability off. The onClickableChanged handler,
 * hooked to the base class's IsClickableChanged event, then switches background, texts and icon
 * between normal and disabled looks. Every setter returns early on an unchanged value, so
 * RaisePropertyChanged fires only on real changes.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace JalneTia
{
    public class ListTickMessageView : ListMessageView
    {
        private bool _isChecked;
        private bool _isDone;
        /// <summary>
        /// Defaults to true so the icon is drawn from construction on; when false, icon updates are
        /// skipped and whatever drawable was set last stays in place.
        /// </summary>
        private bool _showCheckIcon = true;

        public bool ShowCheckIcon
        {
            get => _showCheckIcon;
            set
            {
                if (_showCheckIcon == value)
                {
                    return;
                }

                _showCheckIcon = value;
                UpdateRightItemAccessoryType();
                RaisePropertyChanged(nameof(ShowCheckIcon));
            }
        }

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

        public bool IsDone
        {
            get { return _isDone; }
            set
            {
                if (_isDone == value)
                {
                    return;
                }

                _isDone = value;
                // Clickability is changed before IsDone is announced, so listeners already see the
                // row enabled or disabled.
                OnIsDoneStateChanged(value);
                RaisePropertyChanged(nameof(IsDone));
            }
        }

        public ListTickMessageView(Context context) : base(context)
        {
            Initialize();
        }
        public ListTickMessageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }
        protected ListTickMessageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }
        public ListTickMessageView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        /// <summary>
        /// Runs from every constructor, including the JNI-handle one, so the starting icon and the
        /// clickability subscription exist however the view is created.
        /// </summary>
        private void Initialize()
        {
            ShouldPreventDoubleClick = false;

            UpdateRightItemAccessoryType();
            IsClickableChanged += onClickableChanged;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only on the managed dispose path; when disposing is false, other managed objects
                // may already be gone.
                IsClickableChanged -= onClickableChanged;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Clickability is checked first: clickable and checked gives icon_visibility_on, clickable
        /// and unchecked gives icon_visibility_off, and not clickable gives
        /// icon_visibility_on_disabled whatever the checked state.
        /// </summary>
        private void UpdateRightItemAccessoryType()
        {
            if(!_showCheckIcon)
            {
                return;
            }

            if (IsClickable)
            {
                RightAccessoryImage = AndroidX.Core.Content.ContextCompat.GetDrawable(Context, _isChecked ? Resource.Drawable.icon_visibility_on : Resource.Drawable.icon_visibility_off);
            }
            else
            {
                RightAccessoryImage = AndroidX.Core.Content.ContextCompat.GetDrawable(Context, Resource.Drawable.icon_visibility_on_disabled);
            }
        }

        protected override void OnItemClick()
        {
            // A done row ignores taps; otherwise the toggle goes through the IsChecked setter so
            // the icon and the notification follow.
            if (_isDone)
            {
                return;
            }

            IsChecked = !IsChecked;
        }

        private void OnIsDoneStateChanged(bool isDone)
        {
            IsClickable = !isDone;
        }

        /// <summary>
        /// A clickable row gets a transparent background and its color state lists back. An
        /// unclickable row gets DisabledBackgroundColor and ColorHelper.DisabledTextColor on all
        /// four text views, plus icon_visibility_off_disabled when the icon is shown.
        /// </summary>
        protected void onClickableChanged(object sender, EventArgs e)
        {
            if (IsClickable)
            {
                MessageElementRootView.SetBackgroundColor(Color.Transparent);
                TitleTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(Context, Resource.Drawable.message_element_text));
                SubTitleTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(Context, Resource.Drawable.sub_title_view_text));
                DetailTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(Context, Resource.Drawable.detail_text));
                CountTextView.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(Context, Resource.Drawable.diff_sum_text));

                if (_showCheckIcon)
                {
                    // Same choice that UpdateRightItemAccessoryType makes for a clickable row.
                    RightAccessoryImage = AndroidX.Core.Content.ContextCompat.GetDrawable(Context, _isChecked ? Resource.Drawable.icon_visibility_on : Resource.Drawable.icon_visibility_off);
                }
            }
            else
            {
                MessageElementRootView.SetBackgroundColor(DisabledBackgroundColor);
                TitleTextView.SetTextColor(ColorHelper.DisabledTextColor);
                SubTitleTextView.SetTextColor(ColorHelper.DisabledTextColor);
                DetailTextView.SetTextColor(ColorHelper.DisabledTextColor);
                CountTextView.SetTextColor(ColorHelper.DisabledTextColor);

                if (_showCheckIcon)
                {
                    RightAccessoryImage = AndroidX.Core.Content.ContextCompat.GetDrawable(Context, Resource.Drawable.icon_visibility_off_disabled);
                }
            }
        }
    }
}
