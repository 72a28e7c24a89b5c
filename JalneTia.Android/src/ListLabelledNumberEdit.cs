/*
 * A numeric entry row that keeps a decimal Value and the text of its EditText in step in both
 * directions. Typing raises TextChanged, and UpdateValueFromText then parses, rounds and stores
 * the text. Setting Value from code redraws the text through FormatText. The _settingValue and
 * _settingText flags stop each direction from feeding back into the other. Listeners exist only
 * while the view is attached to a window, and focus changes switch between the formatted display
 * and an editing layout.
 */
using Android.Content;
using Android.Text;
using Android.Util;
using Button = Android.Widget.Button;
using Math = System.Math;

namespace JalneTia
{
    public class ListLabelledNumberEdit : ListLabelledEditText
    {
        /// <summary>
        /// True while UpdateValueFromText runs, so that a Value set from parsed input does not
        /// rewrite the text the user is still typing.
        /// </summary>
        private bool _settingText = false;
        /// <summary>
        /// True while the Value setter runs, so that the TextChanged raised by its own FormatText
        /// is ignored rather than parsed back into Value.
        /// </summary>
        private bool _settingValue = false;
        private DecimalFormat _decimalFormat = new DecimalFormat(0);
        /// <summary>
        /// When true, a value of 0 is shown as an empty box instead of a formatted zero.
        /// </summary>
        private bool _clearWhenZero = true;

        private decimal _value;
        private bool _allowNegatives;

        public bool HideKeyboardOnUnfocused { get; set; }

        public decimal Value
        {
            get { return _value; }
            set
            {
                _settingValue = true;

                try
                {
                    // An equal value returns here without a change event or a reformat, and the
                    // finally block still clears the flag.
                    if (Equals(_value, value))
                        return;

                    _value = value;
                    RaisePropertyChanged("Value");

                    // Skipped when the change came from typed text, because reformatting would
                    // replace the user's input mid-edit.
                    if (!_settingText)
                    {
                        FormatText();
                    }
                }
                finally
                {
                    _settingValue = false;
                }
            }
        }

        public DecimalFormat DecimalFormat
        {
            get { return _decimalFormat; }
            set
            {
                if (value == _decimalFormat)
                    return;
                if (value == null)
                    throw new Exception("DecimalFormat cannot be null");

                // Both the keyboard flags and the shown text depend on the format, so both are
                // refreshed for the current value.
                _decimalFormat = value;
                SetInputFormat();
                FormatText();

                RaisePropertyChanged("Value");
            }
        }

        public bool AllowNegatives
        {
            get { return _allowNegatives; }
            set
            {
                if (value == _allowNegatives)
                    return;
                _allowNegatives = value;
                // Only the keyboard flags change here, and the current text is not reformatted.
                SetInputFormat();
                RaisePropertyChanged("AllowNegatives");
            }
        }

        public bool ClearWhenZero
        {
            get { return _clearWhenZero; }
            set
            {
                if (value == _clearWhenZero)
                    return;
                _clearWhenZero = value;
                FormatText();
                RaisePropertyChanged("ClearWhenZero");
            }
        }

        public ListLabelledNumberEdit(Context context, string labelText) : base(context, labelText)
        {
            Initialize();
        }

        public ListLabelledNumberEdit(Context context) : base(context)
        {
            Initialize();
        }

        public ListLabelledNumberEdit(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }
        
        protected ListLabelledNumberEdit(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public ListLabelledNumberEdit(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        /// <summary>
        /// Every constructor calls this, including the JNI one. The first SetInputFormat uses the
        /// field-initialised default format with negatives off.
        /// </summary>
        private void Initialize()
        {
            Gravity = Android.Views.GravityFlags.CenterVertical | Android.Views.GravityFlags.Right;
            SetInputFormat();
            EditText = FindViewById<EditText>(Resource.Id.edit_text);
            // With all text selected on focus, a new number replaces the old one instead of being
            // appended to it.
            EditText.SetSelectAllOnFocus(true);
        }

        protected override void OnAttachedToWindow()
        {
            // Listeners are attached only while the view is in a window and are removed again in
            // OnDetachedFromWindow.
            AttachListeners();
            base.OnAttachedToWindow();
        }

        protected override void OnDetachedFromWindow()
        {
            DetachListeners();
            base.OnDetachedFromWindow();
        }

        /// <summary>
        /// Updates the Value property from the text displayed in the box
        /// </summary>
        private void UpdateValueFromText()
        {
            // The flag is set before the _settingValue check, and the finally block always resets
            // it, even on the early returns.
            _settingText = true;

            try
            {
                if (_settingValue)
                    return;

                var text = Text; 
                // An empty box means zero.
                if (string.IsNullOrEmpty(text))
                {
                    Value = 0;
                    return;
                }
            
                var displayText = text.Trim();
                // A trailing "%" is dropped so that a shown percentage such as "12%" still parses.
                if (displayText.EndsWith("%"))
                    displayText = displayText.Substring(0, displayText.Length - 1);

                // Fix for replacing mobile device decimals with the current culture NumberDecimalSeparator
                if (displayText.Contains(",") && LanguageHelper.CurrentCulture.NumberFormat.NumberDecimalSeparator != ",")
                {
                    displayText = displayText.Replace(",", LanguageHelper.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                }
                else if (displayText.Contains(".") && LanguageHelper.CurrentCulture.NumberFormat.NumberDecimalSeparator != ".")
                {
                    displayText = displayText.Replace(".", LanguageHelper.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                }
                
                // Parse the decimal
                decimal parsedValue;
                if (NumberHelper.TryParseDecimal(displayText, out parsedValue))
                {
                    // With MaxDecimals 2 and a percentage format, "12.345" rounds to 12.35 (the
                    // midpoint goes away from zero) and then becomes 0.1235.
                    parsedValue = Math.Round(parsedValue, _decimalFormat.MaxDecimals, MidpointRounding.AwayFromZero);
                    if (_decimalFormat.IsPercentage)
                        parsedValue = parsedValue / 100;

                    Value = parsedValue;
                    return;
                }

                // A lone minus sign starts a negative number and is kept.
                if (_allowNegatives && displayText == "-")
                    return;

                // Unparseable text is cleared. While listeners are attached, that change comes
                // back through the empty branch and sets Value to 0, and FormatText is not called
                // because _settingText is still true.
                Text = "";
            }
            finally
            {
                _settingText = false;
            }
        }

        private void SetInputFormat()
        {
            // For example, decimals allowed and negatives off give ClassNumber plus
            // NumberFlagDecimal, with no sign key.
            var format = InputTypes.ClassNumber;
            if (_decimalFormat.MaxDecimals > 0)
                format |= InputTypes.NumberFlagDecimal;
            if (_allowNegatives)
                format |= InputTypes.NumberFlagSigned;
            InputType = format;
        }

        /// <summary>
        /// Sets the text property in the box based on the currently set value
        /// </summary>
        private void FormatText()
        {
            // FormatText is the only path from Value to text, used by the Value, DecimalFormat and
            // ClearWhenZero setters and on unfocus.
            if (_value == 0 && _clearWhenZero)
                Text = "";
            else
                Text = _decimalFormat.FormatValue(_value);
        }

        private void OnTextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            UpdateValueFromText();
        }

        private void OnFocusChanged(object sender, Android.Views.View.FocusChangeEventArgs e)
        {
            if (!e.HasFocus)
            {
                OnEditTextUnfocused();
            }
            else
            {
                FormatTextOnEdit();
            }
        }

        protected void AttachListeners()
        {
            EditText.FocusChange += OnFocusChanged;
            EditText.TextChanged += OnTextChanged;
        }

        protected void DetachListeners()
        {
            EditText.FocusChange -= OnFocusChanged;
            EditText.TextChanged -= OnTextChanged;
        }

        private void OnEditTextUnfocused()
        {
            // Leaving the field replaces the raw typed text with the formatted value.
            FormatText();

            EditText.ClearFocus();

            if (HideKeyboardOnUnfocused)
                HideKeyboard();
        }

        private void HideKeyboard()
        {
            var inputMethodManager = Context.GetSystemService(Context.InputMethodService) as Android.Views.InputMethods.InputMethodManager;
            inputMethodManager?.HideSoftInputFromWindow(WindowToken, 0);
        }

        protected virtual void FormatTextOnEdit()
        {
            // Listeners are removed so that the text changes below are not parsed back into Value.
            DetachListeners();

            var cursorPosition = Text.Length;

            // HACK: this is done to fix awkward movement triggered by OnTextChanged event when focus is applied and Text is set
            if (Value == 0)
            {
                Text = string.Empty;
                cursorPosition = 0;
            }

            RequestFocus();

            MoveCursorToBeginningPosition(cursorPosition);

            AttachListeners();
        }
    }
}
