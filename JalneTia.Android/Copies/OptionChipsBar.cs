/*
 * A horizontal, right-aligned row of OptionChipButton children that works as a multi-select chip
 * bar. AddButton creates each chip, wires its click to toggle matching chips and call back with
 * the chip's value, and pushes the bar's text size and colors onto it; changing those properties
 * later reapplies them to every chip. Callers set the selection with UpdateSelectedValue, which
 * toggles, or with UpdateSelectedValues, which replaces it. RadioChipButtonCollection gives an
 * enumerable, indexable view over the bar's current children and stores none of its own.
 */
using System;
using Android.Widget;
using Android.Util;
using Android.Content;
using Android.Views;
using Android.Graphics.Drawables;
using Android.Graphics;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content.Res;
using System.ComponentModel;

namespace JalneTia
{
    public class OptionChipsBar : LinearLayout, INotifyPropertyChanged, IBindings, IUnbind
    {
        /// <summary>
        /// A live view over the child views, so it reflects AddView and RemoveAllViews immediately.
        /// </summary>
        public RadioChipButtonCollection _buttons;
        public RadioChipButtonCollection Buttons
        {
            get { return _buttons; }
        }

        private float _textSize;
        public float TextSize
        {
            get
            {
                return _textSize;
            }
            set
            {
                _textSize = value;
                UpdateButtonsDecorations();
            }
        }

        private Color _inactiveColor;
        public Color InactiveColor
        {
            get { return _inactiveColor; }
            set
            {
                _inactiveColor = value;
                UpdateButtonsDecorations();
            }
        }

        private Color _activeColor;
        public Color ActiveColor
        {
            get { return _activeColor; }
            set
            {
                _activeColor = value;
                UpdateButtonsDecorations();
            }
        }

        public event EventHandler SelectedValueChanged;

        public BindingCollection Bindings { get; private set; }

        public event PropertyChangedEventHandler PropertyChanged;

        public OptionChipsBar(Context context) : base(context) 
        {
            Initialize();
        }

        public OptionChipsBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
             Initialize();
        }

        protected OptionChipsBar(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        /// <summary>
        /// Defaults are written to the fields, not through the setters, because no chips exist yet
        /// to update.
        /// </summary>
        void Initialize()
        {
            _textSize = Context.Resources.GetDimensionPixelSize(Resource.Dimension.fontSmaller);
            _inactiveColor = ColorHelper.Aluminium;
            _activeColor = ColorHelper.Zinc;

            _buttons = new RadioChipButtonCollection(this);
            this.Orientation = Orientation.Horizontal;
            this.SetGravity(GravityFlags.Right | GravityFlags.CenterVertical);
        }

        /// <summary>
        /// The title is the visible text; the value is what matching and the callback use.
        /// </summary>
        public OptionChipButton AddButton(string title, Action<string> click, object value)
        {
            var button = new OptionChipButton(Context);
            button.LayoutParameters = new LayoutParams(0, LayoutParams.MatchParent, 1f);
            button.TitleText = title;
            // On click the bar first toggles every chip whose value matches, then invokes click
            // with value.ToString(). A value that is not a string becomes null in the as-cast, so
            // UpdateSelectedValue returns without toggling.
            button.Click += (sender, e) =>
            {
                UpdateSelectedValue(value as string);
                click?.Invoke(value.ToString());
            };

            // These wrap-content parameters replace the weighted ones set above, and each chip
            // gets a right margin of defaultMargin.
            var button_layoutParams = new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            int margin = this.Resources.GetDimensionPixelSize(Resource.Dimension.defaultMargin);
            button_layoutParams.SetMargins(0, 0, margin, 0);
            button.LayoutParameters = button_layoutParams;

            button.Value = value;

            this.AddView(button);
            // Runs after AddView so the new chip gets the bar's current text size and colors,
            // which also builds its text ColorStateList.
            UpdateButton(button);

            return button;
        }

        void RaiseSelectedValueChanged()
        {
            SelectedValueChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Every decoration setter calls this, and only children that are OptionChipButton are
        /// updated.
        /// </summary>
        void UpdateButtonsDecorations()
        {
            foreach (var button in this.GetChildViewsOfType<OptionChipButton>())
            {
                UpdateButton(button);
            }
        }

        void UpdateButton(OptionChipButton button)
        {
            button.SetTextSize(Android.Util.ComplexUnitType.Px, _textSize);
            button.InactiveColor = _inactiveColor;
            button.ActiveColor = _activeColor;
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void Unbind()
        {
            Bindings?.Dispose();
        }

        /// <summary>
        /// Toggles rather than sets: with chips valued 'Home' and 'home', passing ' HOME ' flips
        /// both. A null value leaves every chip unchanged.
        /// </summary>
        public void UpdateSelectedValue(string value)
        {
            if (value == null)
            {
                return;
            }

            value = value.Trim();
            var matchingButton = _buttons.Where(button => button != null && IsButtonValueMatch(button, value));
            foreach (OptionChipButton matchedButton in matchingButton)
            {
                matchedButton.Checked = !matchedButton.Checked;
            }
        }

        /// <summary>
        /// Both sides are trimmed and compared case-insensitively with the invariant culture;
        /// button.Value must be non-null.
        /// </summary>
        bool IsButtonValueMatch(OptionChipButton button, string stringToMatch)
        {
            return button.Value.ToString().Trim().Equals(stringToMatch, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Replaces the selection. A null input leaves the chips untouched and an empty sequence
        /// unchecks them all. Otherwise every chip is first unchecked, then each chip whose trimmed
        /// value equals any trimmed input is checked. Example: inputs 'a ' and 'B' with chips 'a',
        /// 'b' and 'c' check the first two and leave 'c' off.
        /// </summary>
        public void UpdateSelectedValues(IEnumerable<string> values)
        {
            if (values == null)
            {
                return;
            }

            // Clearing before matching is what makes this a replace; without it, chips from a
            // previous selection would stay checked.
            ClearCheck();

            if (!values.Any())
            {
                return;
            }

            for (int i = 0; i < _buttons.Count; i++)
            {
                var button = _buttons[i];
                foreach (var value in values)
                {
                    var trimmedValue = value.Trim();
                    bool isValueMatch = false;
                    var buttonValue = button.Value.ToString().Trim();
                    if (value != null)
                    {
                        isValueMatch = trimmedValue.Equals(buttonValue, StringComparison.InvariantCultureIgnoreCase);
                    }
                    if (isValueMatch)
                    {
                        button.Checked = true;
                    }
                }
            }
        }

        void ClearCheck()
        {
            foreach (var button in _buttons)
            {
                button.Checked = false;
            }
        }
    }

    /// <summary>
    /// Stores only the owning bar. Count and the indexer read the child views directly, so Count
    /// includes any non-chip children and the indexer returns null for them.
    /// </summary>
    public class RadioChipButtonCollection : IEnumerable<OptionChipButton>
    {
        OptionChipsBar _radioChipBar;

        public int Count
        {
            get { return _radioChipBar.ChildCount; }
        }

        public OptionChipButton this[int index]
        {
            get { return _radioChipBar.GetChildAt(index) as OptionChipButton; }
        }

        public RadioChipButtonCollection(OptionChipsBar chipsBar)
        {
            _radioChipBar = chipsBar;
        }

        public IEnumerator<OptionChipButton> GetEnumerator()
        {
            return _radioChipBar.GetChildViewsOfType<OptionChipButton>().GetEnumerator();
        }

        #region IEnumerable implementation

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _radioChipBar.GetChildViewsOfType<OptionChipButton>().GetEnumerator();
        }

        #endregion
    }
}
