using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Exception = System.Exception;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Resources;

namespace JalneTia
{
    /// <summary>
    /// Represents a view that contains a collection of OptionChipButtons and sets which is the selected one.
    /// </summary>
    public class OptionChipsBar : LinearLayout, INotifyPropertyChanged, IBindings, IUnbind
    {
        public RadioChipButtonCollection _buttons;
        private float _textSize;
        private Color _inactiveColor;
        private Color _activeColor;

        /// <summary>
        /// Gets the collection of buttons of the bar.
        /// </summary>
        public RadioChipButtonCollection Buttons
        {
            get
            {
                return _buttons;
            }
        }

        /// <summary>
        /// Gets or sets the text size of the button.
        /// </summary>
        public float TextSize
        {
            get
            {
                return _textSize;
            }
            // Each decoration setter reapplies size and colours to every chip at once; none raises
            // PropertyChanged.
            set
            {
                _textSize = value;
                UpdateButtonsDecorations();
            }
        }

        /// <summary>
        /// Gets or sets the inactive color of the buttons.
        /// </summary>
        public Color InactiveColor
        {
            get
            {
                return _inactiveColor;
            }
            set
            {
                _inactiveColor = value;
                UpdateButtonsDecorations();
            }
        }

        /// <summary>
        /// Gets or sets the active color of the buttons.
        /// </summary>
        public Color ActiveColor
        {
            get
            {
                return _activeColor;
            }
            set
            {
                _activeColor = value;
                UpdateButtonsDecorations();
            }
        }

        /// <summary>
        /// Gets the legacy bindings of the bar.
        /// </summary>
        public LegacyBindingCollection LegacyBindings { get; private set; }

        /// <summary>
        /// Occurs when the <see cref="OptionChipsBar"/>'s value gets changed.
        /// </summary>
        public event EventHandler SelectedValueChanged;

        /// <summary>
        /// Changes when a property is changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;


        public OptionChipsBar(Context context) : base(context)
        {
            Initialize();
        }

        public OptionChipsBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected OptionChipsBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        private void Initialize()
        {
            // Pixel value. UpdateButton applies it with ComplexUnitType.Px, so it is not scaled
            // again.
            _textSize = Context.Resources.GetDimensionPixelSize(Resource.Dimension.text_size_tiny);
            _inactiveColor = ColorHelper.Aluminium;
            _activeColor = ColorHelper.Zinc;
            _buttons = new RadioChipButtonCollection(this);
            Orientation = Orientation.Horizontal;
            // Chips are packed to the right end and centred vertically.
            SetGravity(GravityFlags.Right | GravityFlags.CenterVertical);
        }

        /// <summary>
        /// Creates and adds a new <see cref="OptionChipButton"/> to the bar.
        /// </summary>
        /// <param name="title">The title of the button.</param>
        /// <param name="click">The action to execute after the button's value has been selected.</param>
        /// <param name="value">The value associated with the button item.</param>
        public OptionChipButton AddButton(string title, Action<string> click, object value)
        {
            // These weighted layout params are replaced further down, so each chip ends up
            // wrap-content with an end margin.
            var button = new OptionChipButton(Context)
            {
                LayoutParameters = new LayoutParams(0, LayoutParams.MatchParent, 1),
                TitleText = title,
            };
            // Leaves checked only the chips whose values all equal this one, then passes
            // value.ToString() to the callback.
            button.Click += (sender, e) =>
            {
                UpdateSelectedValue(value?.ToString());
                click?.Invoke(value.ToString());
            };

            var layoutParams = new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            var marginEnd = Resources.GetDimensionPixelSize(Resource.Dimension.option_chips_item_margin);
            layoutParams.SetMargins(0, 0, marginEnd, 0);
            button.LayoutParameters = layoutParams;
            button.Value = value;
            AddView(button);

            // A chip added later still picks up the current text size and colours.
            UpdateButton(button);
            
            return button;
        }

        private void RaiseSelectedValueChanged()
        {
            SelectedValueChanged?.Invoke(this, EventArgs.Empty);
        }

        private void UpdateButtonsDecorations()
        {
            var buttons = this.GetChildViewsOfType<OptionChipButton>();
            foreach (var button in buttons)
            {
                UpdateButton(button);
            }
        }

        private void UpdateButton(OptionChipButton button)
        {
            button.SetTextSize(ComplexUnitType.Px, _textSize);
            button.InactiveColor = _inactiveColor;
            button.ActiveColor = _activeColor;
        }

        /// <summary>
        /// Raises the <see cref="PropertyChanged"/> event.
        /// </summary>
        /// <param name="propertyName">The name of the changed property.</param>
        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void Unbind()
        {
            LegacyBindings?.Dispose();
        }

        public void UpdateSelectedValue(string value)
        {
            UpdateSelectedValues(new[] { value });
        }

        /// <summary>
        /// Null leaves every chip as it is. Several chips can be checked at once.
        /// </summary>
        public void UpdateSelectedValues(IEnumerable<string> values)
        {
            if (values == null)
                return;
            foreach (OptionChipButton button in _buttons)
            {
                // A chip's Value is read as a comma-separated list. The chip is checked only when
                // every part is among values, ignoring case: "a,b" is checked by {"A","B"} but not
                // by {"a"}.
                var isSelected = StringHelper.ParseCommaSeparatedString(button.Value.ToString()).All(bv => values.Any(v => v.Equals(bv, StringComparison.OrdinalIgnoreCase)));
                button.Checked = isSelected;
            }
        }
    }
}
