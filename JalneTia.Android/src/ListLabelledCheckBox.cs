/*
 * Labelled list row holding a CheckBox that is toggled by clicking the whole row. IsChecked has no
 * field of its own: it reads and writes CheckBox.Checked and raises IsChecked only on a real
 * change. When the enabled state changes, the checkbox, its tint and the label colour follow it.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace JalneTia
{
    public class ListLabelledCheckBox : ListLabelledItemView
    {
        #region Class members

        // Controls
        protected CheckBox CheckBox { get; set; }

        /// <summary>
        /// Virtual, so subclasses can replace how the checked state is stored or reported.
        /// </summary>
        public virtual bool IsChecked
        {
            get
            {
                return CheckBox.Checked;
            }
            set
            {
                if (value == CheckBox.Checked)
                    return;

                CheckBox.Checked = value;
                RaisePropertyChanged("IsChecked");
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// LabelText is set after Initialize because LabelTextView is only assigned there, once the
        /// layout is inflated.
        /// </summary>
        public ListLabelledCheckBox(Context context, string labelText)
            : base(context)
        {
            Initialize();
            this.LabelText = labelText;
        }

        public ListLabelledCheckBox(Context context)
            : base(context)
        {
            Initialize();
        }

        public ListLabelledCheckBox(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
        }

        protected ListLabelledCheckBox(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            Initialize();
        }

        public ListLabelledCheckBox(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            // Create content
            SetContentView(Resource.Layout.list_labelled_check_box);

            this.CheckBox = FindViewById<CheckBox>(Resource.Id.checkBox);
            // The box itself does not take taps, so clicks go to the row and through OnItemClick.
            CheckBox.Clickable = false;
            LabelTextView = FindViewById<TextView>(Resource.Id.labelTextView);
            this.LeftAccessoryViewHolder = FindViewById<ContentHolder>(Resource.Id.leftAccessoryViewHolder);
            this.RightAccessoryViewHolder = FindViewById<ContentHolder>(Resource.Id.rightAccessoryViewHolder);
            // Hands the layout's accessory holders and error view to the inherited properties.
            this.ErrorView = FindViewById<ErrorView>(Resource.Id.errorView);
        }

        #endregion

        // Called when item is clicked
        protected override void OnItemClick()
        {
            // Toggles through the property so the notification fires, then plays the platform
            // click sound.
            IsChecked = !IsChecked;
            this.PlayClickSoundEffect();
        }

        // Called when the enabled state of the control changes
        protected override void OnEnabledStateChanged()
        {
            // Base handling runs first, then the checkbox and label are brought in line with
            // Enabled.
            base.OnEnabledStateChanged();

            // Set check box enabled state
            CheckBox.Enabled = Enabled;

            // Create attribute sets
            var enabledTextColor = ColorHelper.TextColor;
            var disabledTextColor = ColorHelper.DisabledTextColor;

            // The first row matches a not-enabled state (negated attribute), the second an enabled
            // one; ColorStateList picks the first row that matches.
            var states = new[]
            {
                new[] { -global::Android.Resource.Attribute.StateEnabled },
                new[] { global::Android.Resource.Attribute.StateEnabled }
            };

            // Colours line up by index with the state rows above: disabled, then enabled.
            var colors = new[]
            {
                (int)disabledTextColor,
                (int)enabledTextColor
            };

            // Update properties
            if ((int)global::Android.OS.Build.VERSION.SdkInt >= (int)BuildVersionCodes.M)
                CheckBox.ForegroundTintList = new ColorStateList(states, colors);
            // The label colour is set directly on every API level, while the checkbox tint above
            // is applied only on Android 6.0 (API 23) and later.
            LabelTextView.SetTextColor(Enabled ? enabledTextColor : disabledTextColor);
        }
    }
}
