using System;
using System.Collections.Generic;
using System.ComponentModel;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
    /// <summary>
    /// A row of radio buttons of equal width, used as a filter or mode switch (often as a tool bar
    /// title view). Each button carries a value; SelectedValue is the value of the checked button.
    /// </summary>
    public class RadioBar : LinearLayout, INotifyPropertyChanged, IBindings, IUnbind
    {
        private readonly List<RadioBarButton> _buttons = new List<RadioBarButton>();
        private object _selectedValue;
        private float _textSize;
        private bool _showBottomBorder;

        public BindingCollection Bindings { get; private set; }
        public LegacyBindingCollection LegacyBindings { get; private set; }

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler SelectedValueChanged;

        public RadioBar(Context context) : base(context)
        {
            Initialize();
        }

        public RadioBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        private void Initialize()
        {
            Bindings = new BindingCollection(this);
            LegacyBindings = new LegacyBindingCollection(this);
            Orientation = Orientation.Horizontal;
            SetGravity(GravityFlags.Center);
        }

        /// <summary>
        /// The value of the checked button; a value no button holds checks none.
        /// </summary>
        public object SelectedValue
        {
            get { return _selectedValue; }
            set
            {
                if (Equals(_selectedValue, value))
                    return;

                _selectedValue = value;
                foreach (var button in _buttons)
                {
                    button.Checked = value != null && value.Equals(button.Value);
                }
                SelectedValueChanged?.Invoke(this, EventArgs.Empty);
                RaisePropertyChanged(nameof(SelectedValue));
            }
        }

        /// <summary>
        /// Text size of every button, in pixels.
        /// </summary>
        public float TextSize
        {
            get { return _textSize; }
            set
            {
                _textSize = value;
                foreach (var button in _buttons)
                {
                    button.SetTextSize(ComplexUnitType.Px, value);
                }
            }
        }

        public bool ShowBottomBorder
        {
            get { return _showBottomBorder; }
            set
            {
                if (_showBottomBorder == value)
                    return;
                _showBottomBorder = value;
                RaisePropertyChanged(nameof(ShowBottomBorder));
            }
        }

        /// <summary>
        /// Adds a button showing text that selects value when tapped, then runs click. A height
        /// above zero fixes the button's height; selected makes it the selected button.
        /// </summary>
        public RadioBarButton AddButton(string text, Action click, object value, int height = 0, bool selected = false)
        {
            var button = new RadioBarButton(Context)
            {
                Text = text,
                Value = value,
                LayoutParameters = new LayoutParams(0, height > 0 ? height : ViewGroup.LayoutParams.MatchParent, 1f)
            };
            if (_textSize > 0)
                button.SetTextSize(ComplexUnitType.Px, _textSize);
            button.Checked = value != null && value.Equals(_selectedValue);
            button.Click += (s, e) =>
            {
                SelectedValue = value;
                // A tap on the checked button keeps it checked.
                button.Checked = true;
                click?.Invoke();
            };
            _buttons.Add(button);
            AddView(button);

            if (selected)
                SelectedValue = value;
            return button;
        }

        public void Unbind()
        {
            OnUnbind();
        }

        protected virtual void OnUnbind()
        {
            Bindings.Dispose();
            LegacyBindings.Dispose();
            foreach (var button in _buttons)
            {
                button.Unbind();
            }
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// A button of a RadioBar; Value is what the bar's SelectedValue becomes when it is tapped.
    /// </summary>
    public class RadioBarButton : RadioButton
    {
        public object Value { get; set; }

        public RadioBarButton(Context context) : base(context)
        {
        }
    }
}
