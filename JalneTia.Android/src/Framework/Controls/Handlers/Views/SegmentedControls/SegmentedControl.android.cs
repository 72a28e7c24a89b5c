/*
 * Lays out a horizontal radio group of segment buttons, keeps one selected value and its index in
 * step, and pushes shared styling down to each button. Selection always flows through
 * SelectedValue: setting SelectedIndex looks up a button's value and assigns it, and a button
 * click assigns its value directly; that setter then rechecks every button and raises both change
 * events. Style setters restyle buttons already present, and AddButton styles each new button
 * before adding it. After each size change, and a short delay, visible buttons get an equal share
 * of the width.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using JalneTia.Framework.Controls.Handlers.Views.SegmentedControls.Models;
using System;
using System.Linq;

namespace JalneTia.Framework.Controls.Handlers.Views.SegmentedControls
{
    public class SegmentedControl : RadioGroup
    {
        // fields

        private SegmentedControlButtonCollection _buttons;

        /// <summary>
        /// -1 means no button is selected.
        /// </summary>
        private int _selectedIndex = -1;

        private object _selectedValue;

        private float? _textSize;

        private Color _buttonBackgroundColor = ColorHelper.White;

        private Color _selectedButtonBackgroundColor = ColorHelper.DuctTape;

        private Color _textColor = ColorHelper.Coal;

        private Color _selectedTextColor = ColorHelper.White;

        // events

        public event EventHandler SelectedValueChanged;

        public event EventHandler SelectedIndexChanged;

        // properties

        public SegmentedControlButtonCollection Buttons => _buttons ?? (_buttons = new SegmentedControlButtonCollection(this));

        public object SelectedValue
        {
            get => _selectedValue;
            set
            {
                // Compared by reference, so an equal but separately boxed value (say two boxed 2s)
                // still runs the update and raises the events.
                if (_selectedValue == value)
                    return;

                _selectedValue = value;
                // Reset first so the index stays -1 when no button matches.
                _selectedIndex = -1;

                for (var i = 0; i < Buttons.Count; i++)
                {
                    var button = Buttons[i];
                    // A null value unchecks every button; if several buttons match, the last
                    // match's position becomes the index.
                    var isChecked = value?.Equals(button.Value) ?? false;

                    button.Checked = isChecked;

                    if (isChecked)
                        _selectedIndex = i;
                }

                // Both events fire on any value change, even when the resulting index is
                // unchanged.
                RaiseSelectedValueChanged();
                RaiseSelectedIndexChanged();
            }
        }

        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                if (_selectedIndex == value)
                    return;

                // The SelectedValue setter normally recomputes the index from button values; an
                // index outside 0..Count-1, such as 5 with three buttons, maps to a null value.
                _selectedIndex = value;
                SelectedValue = value <= -1 || value >= Buttons.Count ? null : Buttons[value].Value;
            }
        }

        public float TextSize
        {
            // On first read, the default is loaded in pixels from the button_text_size dimension
            // resource and cached.
            get => _textSize ?? (float) (_textSize = Context.Resources.GetDimensionPixelSize(Resource.Dimension.button_text_size));

            set
            {
                _textSize = value;
                // Each styling setter restyles only the buttons already added. AddButton applies
                // the current settings to each new button.
                UpdateButtonsStyling();
            }
        }

        public Color ButtonBackgroundColor
        {
            get => _buttonBackgroundColor;
            set
            {
                _buttonBackgroundColor = value;

                UpdateButtonsStyling();
            }
        }

        public Color SelectedButtonBackgroundColor
        {
            get => _selectedButtonBackgroundColor;
            set
            {
                _selectedButtonBackgroundColor = value;

                UpdateButtonsStyling();
            }
        }

        public Color TextColor
        {
            get => _textColor;
            set
            {
                _textColor = value;

                UpdateButtonsStyling();
            }
        }

        public Color SelectedTextColor
        {
            get => _selectedTextColor;
            set
            {
                _selectedTextColor = value;

                UpdateButtonsStyling();
            }
        }

        // lifecycle
        public SegmentedControl(Context context) : base(context)
        {
            Initialize();
        }

        public SegmentedControl(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected SegmentedControl(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            Initialize();
        }

        // public methods

        protected void Initialize()
        {
            // Horizontal orientation places buttons side by side, matching the width split in
            // SetButtonDimensions.
            Orientation = Orientation.Horizontal;
            SetGravity(Android.Views.GravityFlags.Center);
        }

        // lifecycle methods

        protected override async void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);

            // this position changed call happens immediately on first add, creating 0 width buttons, delaying fixes this
            await System.Threading.Tasks.Task.Delay(50);

            SetButtonDimensions(w, h);
        }

        // private methods

        private void SetButtonDimensions(int width, int height)
        {
            var accessibleButtons = this.GetChildViewsOfType<SegmentedControlButton>()
                .Where(button => button.CanAccess).ToArray();

            if (accessibleButtons.Length == 0)
                return;

            // Height is raised to at least 79 pixels; h = 60 gives 79, h = 120 stays 120.
            var minimumButtonHeight = height < 79 ? 79 : height;
            // Integer division over visible buttons only: 1000 pixels across 3 gives 333 each,
            // leaving 1 pixel unused; hidden buttons keep their earlier parameters.
            var buttonWidth = width / accessibleButtons.Count();
            var buttonHeight = minimumButtonHeight;

            foreach (var button in accessibleButtons)
            {
                // Fixed sizes replace the zero-width weighted parameters each button sets during
                // its own initialization.
                button.LayoutParameters =
                    new LayoutParams(buttonWidth, buttonHeight);
            }
        }

        private void UpdateButtonsStyling()
        {
            foreach (var button in this.GetChildViewsOfType<SegmentedControlButton>())
                UpdateButtonStyling(button);
        }

        private void UpdateButtonStyling(SegmentedControlButton button)
        {
            // Pixel units, since TextSize is already in pixels.
            button.SetTextSize(ComplexUnitType.Px, TextSize);
            button.InactiveBackgroundColor = ButtonBackgroundColor;
            button.ActiveBackgroundColor = SelectedButtonBackgroundColor;
            button.InactiveTextColor = TextColor;
            button.ActiveTextColor = SelectedTextColor;
        }

        public void AddButton(SegmentedControlButton button)
        {
            // The handler captures this button and compares values by reference, so clicking the
            // current value changes nothing.
            button.Click += (_, _) =>
            {
                if (SelectedValue == button.Value)
                    return;
                else
                    SelectedValue = button.Value;
            };

            UpdateButtonStyling(button);
            // Adding does not touch the selection: a new button whose Value matches SelectedValue
            // stays unchecked until the value is set again.
            this.AddView(button);
        }

        private void RaiseSelectedValueChanged() => SelectedValueChanged?.Invoke(this, EventArgs.Empty);

        private void RaiseSelectedIndexChanged() => SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
    }
}
