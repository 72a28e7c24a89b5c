/*
 * A radio button styled as one segment: its background is a custom drawable that reads this
 * button's colours and position when drawing, and its text colour follows the checked state.
 * Background colour setters install a fresh background, text colour setters recolour the text, and
 * changing Checked refreshes the text colour. Initialization applies weighted layout, centred
 * single-line ellipsized text, padding and size from resources, and removes the default radio
 * indicator.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using JalneTia.Framework.Controls.Handlers.Views.SegmentedControls.Models;
using System;

namespace JalneTia.Framework.Controls.Handlers.Views.SegmentedControls
{
    public class SegmentedControlButton : RadioButton
    {
        // fields

        private Color _borderColor = ColorHelper.DuctTape;

        private Color _inactiveBackgroundColor = ColorHelper.Aluminium;

        private Color _activeBackgroundColor = ColorHelper.DuctTape;

        private Color _inactiveTextColor = ColorHelper.Coal;

        private Color _activeTextColor = ColorHelper.White;

        // properties

        public object Value { get; set; }

        public override bool Checked
        {
            get => base.Checked;
            set
            {
                // Returning early means the text colour is refreshed only on a real change.
                if (base.Checked == value)
                    return;

                base.Checked = value;
                UpdateButtonState();
            }
        }

        /// <summary>
        /// Hidden buttons use Gone so they take no space; the parent control counts only visible
        /// buttons when sizing and when finding the first and last segment.
        /// </summary>
        public bool CanAccess
        {
            get => Visibility == ViewStates.Visible;
            set => Visibility = value ? ViewStates.Visible : ViewStates.Gone;
        }

        public Color BorderColor
        {
            get => _borderColor;
            set
            {
                _borderColor = value;
                // Assigning a new background makes the view redraw, and the drawable picks up the
                // new colour from this button.
                UpdateButtonBackground();
            }
        }

        public Color InactiveBackgroundColor
        {
            get => _inactiveBackgroundColor;
            set
            {
                _inactiveBackgroundColor = value;
                UpdateButtonBackground();
            }
        }

        public Color ActiveBackgroundColor
        {
            get => _activeBackgroundColor;
            set
            {
                _activeBackgroundColor = value;
                UpdateButtonBackground();
            }
        }

        public Color InactiveTextColor
        {
            get => _inactiveTextColor;
            set
            {
                _inactiveTextColor = value;
                // Text colours only affect the text, so the background is left as is.
                UpdateButtonState();
            }
        }

        public Color ActiveTextColor
        {
            get => _activeTextColor;
            set
            {
                _activeTextColor = value;
                UpdateButtonState();
            }
        }

        // lifecycle

        public SegmentedControlButton(Context context) : base(context)
        {
            Initialize();
        }

        public SegmentedControlButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected SegmentedControlButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public SegmentedControlButton(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        // methods
        private void Initialize()
        {
            var resources = Resources;

            var buttonHorizontalPadding = resources.GetDimensionPixelSize(Resource.Dimension.button_horizontal_padding);
            var buttonTextSize = resources.GetDimensionPixelSize(Resource.Dimension.button_text_size);

            // we should set our layout parameters here
            LayoutParameters = new RadioGroup.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1f);

            Gravity = Android.Views.GravityFlags.Center;
            Ellipsize = Android.Text.TextUtils.TruncateAt.End;
            SetTextSize(ComplexUnitType.Px, buttonTextSize);
            SetPadding(buttonHorizontalPadding, 0, buttonHorizontalPadding, 0);
            SetMaxLines(1);
            SetHighlightColor(Color.Transparent);

            // Runs before any colour setter, so the field defaults above are used.
            UpdateButtonBackground();
            UpdateTextColor();
        }

        private void UpdateButtonState()
        {
            UpdateTextColor();
        }

        private void UpdateTextColor()
        {
            var updatedTextColor = Checked ? ActiveTextColor : InactiveTextColor;

            SetTextColor(updatedTextColor);
        }

        private void UpdateButtonBackground()
        {
            Background = new SegmentedControlButtonBackground(this);
            // An empty state list drawable replaces the radio circle, leaving only text and
            // background.
            SetButtonDrawable(new StateListDrawable());
        }
    }
}
