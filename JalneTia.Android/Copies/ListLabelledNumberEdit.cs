/*
 * Keeps a decimal Value and the text of the inner EditText in step in both directions. Typing
 * raises TextChanged, and UpdateValueFromText parses the text into Value. Setting Value,
 * DecimalFormat or ClearWhenZero rewrites the text through FormatText instead. The flags
 * _settingValue and _settingText stop each path from feeding back into the other. Listeners exist
 * only while the view is attached to a window. Gaining focus clears a zero text for editing, and
 * losing focus reformats the text and can hide the keyboard.
 */
using System;
using Android.Content;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using Math = System.Math;

namespace JalneTia
{
    public class ListLabelledNumberEdit : ListLabelledEditText
    {
        /// <summary>
        /// Only the DecimalFormat setter replaces this, and that setter rejects null, so parsing
        /// and formatting read MaxDecimals, IsPercentage and FormatValue without a null check.
        /// </summary>
        private DecimalFormat _decimalFormat = new DecimalFormat(0);
        /// <summary>
        /// When true, a zero value is shown as empty text rather than as formatted zero.
        /// </summary>
        private bool _clearWhenZero = true;
        /// <summary>
        /// True while UpdateValueFromText runs, so the Value setter stores the parsed number
        /// without rewriting the text the user is still typing.
        /// </summary>
        private bool _settingText;
        /// <summary>
        /// True for the whole Value setter, so a TextChanged raised by FormatText writing Text is
        /// ignored instead of being parsed back into Value.
        /// </summary>
        private bool _settingValue;
        private decimal _value;
        private bool _allowNegatives;

        public bool HideKeyboardOnUnfocused { get; set; }

        public decimal Value
        {
            get
            {
                return _value;
            }
            set
            {
                // The flag is set before the equality check and cleared in finally, so it is reset
                // on the early return too.
                _settingValue = true;
                try
                {
                    if (_value == value)
                    {
                        return;
                    }
                    _value = value;
                    RaisePropertyChanged("Value");

                    // Value came from typed text, so formatting here would overwrite the user's
                    // partial input.
                    if (_settingText)
                    {
                        return;
                    }
                    FormatText();
                }
                finally
                {
                    _settingValue = false;
                }
            }
        }

        public DecimalFormat DecimalFormat
        {
            get
            {
                return _decimalFormat;
            }
            set
            {
                // Reference comparison: assigning the same instance again does nothing.
                if (value == _decimalFormat)
                {
                    return;
                }
                if (value == null)
                {
                    throw new Exception("DecimalFormat cannot be null");
                }
                _decimalFormat = value;
                SetInputFormat();
                FormatText();
                // "Value" is raised even though _value did not change, because its formatted
                // presentation did.
                RaisePropertyChanged("Value");
            }
        }

        public bool AllowNegatives
        {
            get
            {
                return _allowNegatives;
            }
            set
            {
                if (_allowNegatives == value)
                {
                    return;
                }
                _allowNegatives = value;
                // The input type depends on both the format's decimals and the sign, so it is
                // rebuilt whenever either one changes.
                SetInputFormat();
                RaisePropertyChanged("AllowNegatives");
            }
        }

        public bool ClearWhenZero
        {
            get
            {
                return _clearWhenZero;
            }
            set
            {
                if (value == _clearWhenZero)
                {
                    return;
                }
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

        private void Initialize()
        {
            Gravity = GravityFlags.CenterVertical | GravityFlags.Right;
            SetInputFormat();
            EditText = FindViewById<EditText>(Resource.Id.ListLabelledEditTextEditText);
            // Focusing the field selects its current text, so typing replaces it.
            EditText.SetSelectAllOnFocus(true);
        }

        protected override void OnAttachedToWindow()
        {
            // Subscribing only while attached, and unsubscribing on detach, keeps a detached view
            // from reacting to text or focus events.
            AttachListeners();
            base.OnAttachedToWindow();
        }

        protected override void OnDetachedFromWindow()
        {
            DetachListeners();
            base.OnDetachedFromWindow();
        }

        private void UpdateValueFromText()
        {
            _settingText = true;
            try
            {
                // The text is being written by the Value setter, so there is nothing new to parse.
                if (_settingValue)
                {
                    return;
                }

                var text = Text;
                // Empty text means zero. With ClearWhenZero set, that zero is displayed as empty
                // again, so the two states agree.
                if (string.IsNullOrEmpty(text))
                {
                    Value = 0.0M;
                    return;
                }

                var trimmedText = text.Trim();
                // A trailing percent sign is stripped, so "15%" parses as 15.
                if (trimmedText.EndsWith("%"))
                {
                    trimmedText = trimmedText.Substring(0, trimmedText.Length - 1);
                }

                // Either comma or period is accepted as the decimal mark, and at most one branch
                // runs. With a culture separator of ",", the input "1.5" becomes "1,5". With ".",
                // the input "1,5" becomes "1.5".
                if (trimmedText.Contains(",") && LanguageHelper.CurrentCulture.NumberFormat.NumberDecimalSeparator != ",")
                {
                    trimmedText = trimmedText.Replace(",", LanguageHelper.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                }
                else if (trimmedText.Contains(".") && LanguageHelper.CurrentCulture.NumberFormat.NumberDecimalSeparator != ".")
                {
                    trimmedText = trimmedText.Replace(".", LanguageHelper.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                }

                if (NumberHelper.TryParseDecimal(trimmedText, out var numberValue))
                {
                    // The number is rounded to the format's decimals before any percent scaling.
                    // With MaxDecimals 2, 2.345 becomes 2.35. For a percentage format, 15 is then
                    // stored as 0.15.
                    numberValue = Math.Round(numberValue, _decimalFormat.MaxDecimals, MidpointRounding.AwayFromZero);
                    if (_decimalFormat.IsPercentage)
                    {
                        numberValue = numberValue / 100;
                    }

                    Value = numberValue;
                }
                else if (!(_allowNegatives && trimmedText == "-"))
                {
                    Text = "";
                }
            }
            finally
            {
                _settingText = false;
            }
        }

        private void SetInputFormat()
        {
            // The number class is always set. The decimal flag is added only when decimals are
            // allowed, and the signed flag only when negatives are.
            var inputFormat = InputTypes.ClassNumber;
            if (_decimalFormat.MaxDecimals > 0)
            {
                inputFormat |= InputTypes.NumberFlagDecimal;
            }
            if (_allowNegatives)
            {
                inputFormat |= InputTypes.NumberFlagSigned;
            }
            InputType = inputFormat;
        }

        private void FormatText()
        {
            // Zero is shown as empty text only when ClearWhenZero is set. Every other value goes
            // through the format.
            if (_value == 0M && _clearWhenZero)
            {
                Text = "";
                return;
            }

            Text = _decimalFormat.FormatValue(_value);
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            UpdateValueFromText();
        }

        private void OnFocusChanged(object sender, View.FocusChangeEventArgs e)
        {
            // Losing focus restores the formatted display, and gaining focus prepares the text for
            // editing.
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
            FormatText();
            EditText.ClearFocus();
            if (HideKeyboardOnUnfocused)
            {
                HideKeyboard();
            }
        }

        private void HideKeyboard()
        {
            // Returns without hiding anything if the input method service is unavailable.
            if (!(Context.GetSystemService(Context.InputMethodService) is Android.Views.InputMethods.InputMethodManager imm))
            {
                return;
            }

            imm.HideSoftInputFromWindow(WindowToken, 0);
        }

        /// <summary>
        /// Listeners are detached around the text change, so clearing the text does not trigger a
        /// parse. The cursor goes to the end of the current text, or to 0 when a zero value has
        /// been cleared. The method is virtual so subclasses can change how editing starts.
        /// </summary>
        protected virtual void FormatTextOnEdit()
        {
            DetachListeners();
            var cursorPosition = Text.Length;
            if (Value == 0.0M)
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
