/*
 * A labelled text field whose text holds a comma-separated selection, paired with an
 * OptionChipsBar whose chips mirror that selection in both directions. Setting Options rebuilds
 * the chips from the dictionary and checks those that match the current text. Typing in the field
 * rechecks chips from the split text, and tapping a chip adds or removes its value in the text,
 * then resyncs the chips. Text and focus listeners are attached only while the view is in a
 * window.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Widget;
using Android.Views;
using System.Linq;
using Android.Text;
using System.Collections.Generic;
using System.Text;

namespace JalneTia
{
    public class ListLabelledEditTextWithOption : ListLabelledEditText
    {
        OptionChipsBar _selectionOptionBar;

        Dictionary<string, string> _options;
        /// <summary>
        /// Keys become chip titles and values become chip values, which are what the text holds.
        /// The check is by reference, so a different dictionary with equal contents still rebuilds
        /// the chips.
        /// </summary>
        public Dictionary<string, string> Options
        {
            get { return _options; }
            set
            {
                // When Initialize passes null while _options is still null, this returns early, so
                // UpdateOptionsBar does not run and _options stays null until a non-null
                // dictionary is assigned.
                if (_options == value)
                {
                    return;
                }

                _options = value;

                RaisePropertyChanged(nameof(Options));

                UpdateOptionsBar();

                UpdateOptionButtons();

                UpdateSelection(EditText.Text);
            }
        }
        public ListLabelledEditTextWithOption(Context context, string labelText)
            : base(context)
        {
            Initialize(null);
            this.LabelText = labelText;
        }

        public ListLabelledEditTextWithOption(Context context, string labelText, Dictionary<string, string> option) 
            : base(context, labelText)
        {
            Initialize(option);
            this.LabelText = labelText;
        }


        public ListLabelledEditTextWithOption(Context context)
           : base(context)
        {
            Initialize();
        }

        public ListLabelledEditTextWithOption(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
        }

        protected ListLabelledEditTextWithOption(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public ListLabelledEditTextWithOption(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize();
        }

        /// <summary>
        /// Order matters: FindViewById needs the inflated layout, and the Options setter uses the
        /// _selectionOptionBar and EditText found in HookUpViewElements.
        /// </summary>
        void Initialize(Dictionary<string, string> options = null)
        {
            SetContentView(Resource.Layout.listlabellededittextwithoption);

            HookUpViewElements();
            this.Options = options;
            SetViewsDefaultSetting();
        }

        private void HookUpViewElements()
        {
            LinearLayoutContent = this.FindViewById<LinearLayout>(Resource.Id.linearLayout_content);
            LeftAccessoryViewHolder = this.FindViewById<ContentHolder>(Resource.Id.contentHolder_leftAccessoryView);
            RightAccessoryViewHolder = this.FindViewById<ContentHolder>(Resource.Id.contentHolder_rightAccessoryView);
            LabelTextView = this.FindViewById<TextView>(Resource.Id.textView_label);
            EditText = this.FindViewById<EditText>(Resource.Id.editText_value);
            ImageButtonClear = this.FindViewById<global::Android.Widget.ImageButton>(Resource.Id.imageButton_clear);
            _selectionOptionBar = this.FindViewById<OptionChipsBar>(Resource.Id.optionChipBar_selectionOption);
        }

        /// <summary>
        /// The window attach and detach overrides pair this with DetachViewListeners, so each
        /// handler is subscribed at most once while the view is attached.
        /// </summary>
        private void AttachViewListeners()
        {
            this.LabelTextView.Click += OnLabelTextViewClicked;
            this.EditText.TextChanged += OnTextChanged;
            this.EditText.FocusChange += OnEditTextFocusChanged;
            this.EditText.Touch += OnEditTextTouched;
            this.ImageButtonClear.Click += OnClearButtonClicked;
            this.Click += OnListLabelledEditTextClicked;
        }

        private void DetachViewListeners()
        {
            this.LabelTextView.Click -= OnLabelTextViewClicked;
            this.EditText.TextChanged -= OnTextChanged;
            this.EditText.FocusChange -= OnEditTextFocusChanged;
            this.EditText.Touch -= OnEditTextTouched;
            this.ImageButtonClear.Click -= OnClearButtonClicked;
            this.Click -= OnListLabelledEditTextClicked;
        }

        /// <summary>
        /// Runs the base text-change handling first, then rechecks the chips from the new text.
        /// </summary>
        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            this.OnEditTextTextChanged(sender, e);

            UpdateSelection(e.Text.ToString());
        }

        /// <summary>
        /// Only the whole string is trimmed before splitting; UpdateSelectedValues trims each piece
        /// later. Example: 'red, blue' splits into 'red' and ' blue', which checks the chips valued
        /// red and blue.
        /// </summary>
        private void UpdateSelection(string texts)
        {
            if (_options == null)
            {
                return;
            }

            List<string> splits = texts.Trim().Split(',').ToList();

            _selectionOptionBar.UpdateSelectedValues(splits);
        }

        private void SetViewsDefaultSetting()
        {
            this.Gravity = GravityFlags.Right | GravityFlags.CenterVertical;
            this.ImageButtonClear.Visibility = ViewStates.Gone;

            CreateErrorView();
        }

        /// <summary>
        /// A null dictionary is replaced with an empty one, which lets UpdateOptionButtons call Any
        /// without a null check; the bar is hidden when there are no options.
        /// </summary>
        private void UpdateOptionsBar()
        {
            var visibility = ViewStates.Visible;
            if (this._options == null)
            {
                this._options = new Dictionary<string, string>();
                visibility = ViewStates.Gone;
            }
            else
            {
                visibility = this._options.Any() ? ViewStates.Visible : ViewStates.Gone;
            }
            
            _selectionOptionBar.Visibility = visibility;
        }

        private void UpdateOptionButtons()
        {
            // The chips of the options this replaces go first.
            _selectionOptionBar.RemoveAllViews();
            if (!_options.Any())
            {
                return;
            }

            // On click, each chip calls OnOptionBarItemSelected with its display value.
            foreach (var key in _options.Keys)
            {
                string displayValue;
                _options.TryGetValue(key, out displayValue);
                // Returns from the whole method at the first key whose value is null or empty, so
                // that key and any keys enumerated after it get no chip.
                if (string.IsNullOrEmpty(displayValue))
                {
                    return;
                }
                _selectionOptionBar.AddButton(key, OnOptionBarItemSelected, displayValue);
            }
        }

        /// <summary>
        /// Toggles one value in the comma-separated text, matching case-insensitively on pieces
        /// that are not trimmed. Example: with text 'a,b', a tap on 'B' removes 'b' and leaves 'a';
        /// with text 'a', a tap on 'c' gives 'a,c'.
        /// </summary>
        private void OnOptionBarItemSelected(string valueFromButton)
        {
            string currentValueForEditText = EditText.Text.Trim();
            List<string> buttonValuesToDisplayInEditText;
            if (string.IsNullOrEmpty(currentValueForEditText))
            {
                buttonValuesToDisplayInEditText = new List<string>();
            }
            else
            {
                buttonValuesToDisplayInEditText = currentValueForEditText.Split(',').ToList();
            }

            if (valueFromButton != null)
            {
                var existingValue = buttonValuesToDisplayInEditText.FirstOrDefault(value => value.Equals(valueFromButton, StringComparison.InvariantCultureIgnoreCase));
                if (existingValue != null)
                {
                    buttonValuesToDisplayInEditText.Remove(existingValue);
                }
                else
                {
                    buttonValuesToDisplayInEditText.Add(valueFromButton);
                }
            }

            ConstructTextToDisplay(buttonValuesToDisplayInEditText);
        }

        /// <summary>
        /// Joins with commas and no spaces: ['a','c'] gives 'a,c', a single item gives no comma,
        /// and an empty list gives an empty string.
        /// </summary>
        private void ConstructTextToDisplay(List<string> listOfStrings)
        {
            StringBuilder stringBuilder = new StringBuilder();

            int count = listOfStrings.Count;
            for (int i = 0; i < count; i++)
            {
                stringBuilder.Append(listOfStrings[i]);
                if (count > 1 && i + 1 < count)
                {
                    stringBuilder.Append(",");
                }
            }

            // The bar's click handler has already toggled the tapped chip by now; this resets
            // every chip from the list so the chip state follows the text.
            _selectionOptionBar.UpdateSelectedValues(listOfStrings);

            this.Text = stringBuilder.ToString();
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            AttachViewListeners();
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
            DetachViewListeners();
        }

        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            base.OnLayout(changed, left, top, right, bottom);

            // Padding is recalculated only when the bounds change.
            if (!changed)
            {
                return;
            }

            // Indents the chip bar's left edge by the label's width and keeps the other padding as
            // it is.
            int labelTextViewWidth = this.LabelTextView.Width;
            _selectionOptionBar.SetPadding(labelTextViewWidth, _selectionOptionBar.PaddingTop, _selectionOptionBar.PaddingRight, _selectionOptionBar.PaddingBottom);
        }
    }
}
