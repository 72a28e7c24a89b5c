/*
 * Makes a list message row behave as a checkbox. A click toggles IsChecked unless IsDone is set,
 * and each change of IsChecked or ShowCheckIcon redraws the right accessory image as a checked,
 * unchecked or disabled checkbox drawable. IsDone never styles the row itself; it only sets
 * IsClickable. The IsClickableChanged handler, attached in Initialize and detached in Dispose,
 * then recolours the background, the four text views and the icon. When ShowCheckIcon is false,
 * none of these paths assigns an accessory image.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.Core.Content;

namespace JalneTia
{
    public class ListTickMessageView : ListMessageView
    {
        #region Class members

        /// <summary>
        /// Starts true, so the icon update run from Initialize draws a checkbox unless the flag is
        /// cleared later.
        /// </summary>
        private bool _showCheckIcon = true;
        private bool _isChecked;
        private bool _isDone;

        // Gets or sets a value determining whether the check icon should be shown
        public bool ShowCheckIcon
        {
            get
            {
                return _showCheckIcon;
            }
            set
            {
                // Same-value assignments return early, so no redraw and no ShowCheckIcon
                // notification happen.
                if (_showCheckIcon == value)
                    return;

                _showCheckIcon = value;
                // Turning the flag off refreshes nothing, because UpdateRightItemAccessoryType
                // returns at once; this class leaves an image that is already set as it is.
                UpdateRightItemAccessoryType();
                RaisePropertyChanged("ShowCheckIcon");
            }
        }

        // Gets or sets if ListMessageView is checked
        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                // Repeated values skip the redraw and the IsChecked notification.
                if (_isChecked == value)
                    return;

                _isChecked = value;
                UpdateRightItemAccessoryType();
                RaisePropertyChanged("IsChecked");
            }
        }

        // Gets or sets a value determining whether the ListTickMessageView is "done" and should not allow to be clicked
        public bool IsDone
        {
            get
            {
                return _isDone;
            }
            set
            {
                if (_isDone == value)
                    return;

                _isDone = value;
                // Only flips IsClickable to the opposite of isDone; the visual change comes from
                // onClickableChanged.
                OnIsDoneStateChanged(value);
                RaisePropertyChanged("IsDone");
            }
        }

        #endregion

        #region Constructor

        public ListTickMessageView(Context context)
            : base(context)
        {
            Initialize();
        }

        public ListTickMessageView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
        }

        protected ListTickMessageView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            Initialize();
        }

        public ListTickMessageView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            ShouldPreventDoubleClick = false;
            // Runs before the handler is attached, so the first icon reflects IsClickable as it
            // stands when construction finishes.
            UpdateRightItemAccessoryType();
            this.IsClickableChanged += onClickableChanged;
        }

        #endregion

        // Disposes the view and releases its unmanaged resources
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detached only on managed disposal, pairing the subscription made in Initialize.
                this.IsClickableChanged -= onClickableChanged;
            }

            base.Dispose(disposing);
        }

        // Updates the accessory type
        private void UpdateRightItemAccessoryType()
        {
            if (!_showCheckIcon)
                return;

            // Clickable rows show the checked or unchecked box from _isChecked; non-clickable rows
            // always show the disabled unchecked box, whatever _isChecked holds.
            if (IsClickable)
                RightAccessoryImage = ContextCompat.GetDrawable(Context, _isChecked ? Resource.Drawable.ic_checkbox_checked_24dp : Resource.Drawable.ic_checkbox_unchecked_24dp);
            else
                RightAccessoryImage = ContextCompat.GetDrawable(Context, Resource.Drawable.ic_checkbox_unchecked_disabled_24dp);
        }

        // Called when item is clicked
        protected override void OnItemClick()
        {
            // A done row ignores clicks, so its checked state can then change only through the
            // IsChecked setter.
            if (IsDone)
                return;

            // Goes through the property so the icon is redrawn and IsChecked is raised.
            IsChecked = !IsChecked;
        }

        // Called when IsDone state changes
        private void OnIsDoneStateChanged(bool isDone)
        {
            IsClickable = !isDone;
        }

        // Called when Clickable state changes
        protected void onClickableChanged(object sender, EventArgs e)
        {
            // Clickable rows get a transparent background and selector-based colour state lists
            // for the title, subtitle, detail and count text.
            if (IsClickable)
            {
                MessageElementRootView.SetBackgroundColor(global::Android.Graphics.Color.Transparent);
                TitleTextView.SetTextColor(ContextCompat.GetColorStateList(Context, Resource.Drawable.title_color_selector));
                SubTitleTextView.SetTextColor(ContextCompat.GetColorStateList(Context, Resource.Drawable.subtitle_color_selector));
                DetailTextView.SetTextColor(ContextCompat.GetColorStateList(Context, Resource.Drawable.detail_color_selector));
                CountTextView.SetTextColor(ContextCompat.GetColorStateList(Context, Resource.Drawable.badge_label_color_selector));

                if (_showCheckIcon)
                    RightAccessoryImage = ContextCompat.GetDrawable(Context, _isChecked ? Resource.Drawable.ic_checkbox_checked_24dp : Resource.Drawable.ic_checkbox_unchecked_24dp);
            }
            else
            {
                // Non-clickable rows use the disabled background and one disabled text colour for
                // all four text views.
                MessageElementRootView.SetBackgroundColor(DisabledBackgroundColor);
                TitleTextView.SetTextColor(ColorHelper.DisabledTextColor);
                SubTitleTextView.SetTextColor(ColorHelper.DisabledTextColor);
                DetailTextView.SetTextColor(ColorHelper.DisabledTextColor);
                CountTextView.SetTextColor(ColorHelper.DisabledTextColor);

                if (_showCheckIcon)
                    RightAccessoryImage = ContextCompat.GetDrawable(Context, Resource.Drawable.ic_checkbox_unchecked_disabled_24dp);
            }
        }
    }
}
