/*
 * A labelled single- or multi-line text field built from a layout resource, whose properties
 * mostly forward to an inner EditText and raise property changes. Listeners on the label, the
 * field, the clear button and the whole view are attached when the view joins a window and removed
 * when it leaves. While attached, text and focus changes raise this class's own events and set the
 * clear button's visibility. That button shows only while the view is enabled, the field has focus
 * and holds text. An optional error view, error border and start-side hint image are applied on
 * request.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Core.Content;
using Java.Util;
using System;

namespace JalneTia
{
	public class ListLabelledEditText : ListLabelledItemView, IMultilineTextEditor, IBindings, IUnbind
	{
		private Color _titleColor = Color.Black;
		private Color _textColor = Color.Black;
		private Color _backgroundColor = Color.Transparent;
		/// <summary>
		/// Defaults to int.MaxValue, meaning no line limit until MaxLines or EntrySize sets one.
		/// </summary>
		private int _maxLines = int.MaxValue;
		private MultilineEntrySize _entrySize;
		private int _minLines = 1;
		private bool _showErrorBorder;
		private bool _useErrorView = true;
		private Color _hintColour;
		private Microsoft.Maui.Controls.ImageSource _hintImage;
		private Color _hintImageColour;

		protected LinearLayout LinearLayoutContent { get; set; }

		protected FocusedBorder FocusedBorder { get; set; }

		protected EditText EditText { get; set; }

		protected global::Android.Widget.ImageButton ImageButtonClear { get; set; }

		#region - Public Interface -

		public virtual string Text
		{
			get { return EditText.Text; }
			set
			{
				// PropertyChanged for Text is not raised here; it comes from the EditText change
				// handler, which is wired only while the view is attached to a window.
				if (value == EditText.Text)
				{
					return;
				}
				EditText.Visibility = ViewStates.Gone;
				EditText.Visibility = ViewStates.Visible;
				EditText.Text = value;
			}
		}

		public virtual string Hint
		{
			get { return EditText.Hint; }
			set
			{
				if (value == EditText.Hint)
				{
					return;
				}

				EditText.Hint = value;
				RaisePropertyChanged(nameof(Hint));
			}
		}

		public Color HintColour
		{
			get { return _hintColour; }
			set
			{
				_hintColour = value;
				EditText.SetHintTextColor(value);
			}
		}

		/// <summary>
		/// Shown at the start of the field, tinted with HintImageColour.
		/// </summary>
		public Microsoft.Maui.Controls.ImageSource HintImage
		{
			get { return _hintImage; }
			set
			{
				_hintImage = value;
				SetHintImage();
			}
		}

		public Color HintImageColour
		{
			get { return _hintImageColour; }
			set
			{
				_hintImageColour = value;
				SetHintImage();
			}
		}

		public bool IsEmail { get; set; }

		public EntityType? TextAssistantEntityType { get; set; }

		public Common.Application.TextAssistant.Enums.TaskContext? TextAssistantTaskContext { get; set; }

		public Common.Application.TextAssistant.Interfaces.ITextAssistantDescriptionGenerator TextAssistantDescriptionGenerator { get; set; }

		public virtual GravityFlags Gravity
		{
			get { return EditText.Gravity; }
			set
			{
				if (value == EditText.Gravity)
				{
					return;
				}

				EditText.Gravity = value;
				RaisePropertyChanged(nameof(Gravity));
			}
		}

		public Color TitleColor
		{
			get { return _titleColor; }
			set
			{
				// With no label view the colour is neither applied nor stored.
				if (_titleColor == value || LabelTextView == null)
				{
					return;
				}

				_titleColor = value;
				LabelTextView.SetTextColor(value);
			}
		}

		public Color TextColor
		{
			get { return _textColor; }
			set
			{
				if (_textColor == value || EditText == null)
				{
					return;
				}

				_textColor = value;
				EditText.SetTextColor(value);
			}
		}

		public Color BackgroundColor
		{
			get { return _backgroundColor; }
			set
			{
				if (_backgroundColor == value)
				{
					return;
				}

				_backgroundColor = value;
				SetViewBackgroundColor(value);
			}
		}

		public virtual Orientation Orientation
		{
			get { return LinearLayoutContent.Orientation; }
			set
			{
				if (value == LinearLayoutContent.Orientation)
				{
					return;
				}

				LinearLayoutContent.Orientation = value;

				// Horizontal layout gives the field width 0 with weight 1 so it takes the space
				// left beside the label; vertical gives it the full width.
				int textViewLayoutWidth = value == Orientation.Horizontal ? 0 : LinearLayout.LayoutParams.MatchParent;
				int textViewLayoutHeight = LinearLayout.LayoutParams.WrapContent;

				if (value == Orientation.Vertical)
				{
					Gravity = GravityFlags.Start;
				}

				var linearLayoutParams = new LinearLayout.LayoutParams(textViewLayoutWidth, textViewLayoutHeight, 1f);
				EditText.LayoutParameters = linearLayoutParams;

				RaisePropertyChanged("Orientation");
			}
		}

		public virtual bool IsMultiline
		{
			get { return EditText.IsMultiline; }
			set
			{
				if (value == EditText.IsMultiline)
				{
					return;
				}

				EditText.IsMultiline = value;
				RaisePropertyChanged(nameof(IsMultiline));
			}
		}

		public virtual int MaxLines
		{
			get { return _maxLines; }
			set
			{
				if (value == _maxLines)
				{
					return;
				}
				_maxLines = value;

				// In multiline mode the minimum follows the maximum, so the field keeps a fixed
				// height of that many lines.
				if (IsMultiline)
				{
					MinLines = value;
				}

				EditText.SetMaxLines(value);
				RaisePropertyChanged(nameof(MaxLines));
			}
		}

		public MultilineEntrySize EntrySize
		{
			get { return _entrySize; }
			set
			{
				if (value == _entrySize)
				{
					return;
				}

				_entrySize = value;
				// The enum value is used directly as the line count and goes through MaxLines, so
				// multiline fields also get MinLines.
				MaxLines = (int)value;
			}
		}
		
		public virtual int MinLines
		{
			get { return _minLines; }
			set
			{
				if (value == _minLines)
				{
					return;
				}
				_minLines = value;
				EditText.SetMinLines(value);
				RaisePropertyChanged(nameof(MinLines));
			}
		}
		public virtual InputTypes InputType
		{
			get { return EditText.InputType; }
			set
			{
				if (value == EditText.InputType)
				{
					return;
				}

				EditText.InputType = value;
				if (value.HasFlag(InputTypes.TextVariationPassword)) // Override OS feature that prohibits the same font from being used for a password field. 
				{
					EditText.Typeface = Typeface.Default;
				}
				RaisePropertyChanged(nameof(InputType));
			}
		}
        
        public virtual ImeAction ImeOptions
        {
	        get { return EditText.ImeOptions; }
	        set
	        {
		        if (value == EditText.ImeOptions)
		        {
			        return;
		        }

		        EditText.ImeOptions = value;
		        RaisePropertyChanged(nameof(ImeOptions));
            }
        }

		public override bool IsEnabled
		{
			get { return base.IsEnabled; }
			set
			{
				base.IsEnabled = value;
				// The clear button is recomputed so that a disabled field never shows it.
				EditText.Editable = value;
				LabelTextView.Enabled = value;

				SetImageButtonClearVisibility();
			}
		}

		public bool ShowErrorBorder
		{
			get { return _showErrorBorder; }
			set
			{
				if (value == _showErrorBorder)
				{
					return;
				}

				_showErrorBorder = value;
				ToggleErrorBorder();
				RaisePropertyChanged(nameof(ShowErrorBorder));
			}
		}

		public bool UseErrorView
		{
			get { return _useErrorView; }
			set
			{
				if (value == _useErrorView)
					return;

				_useErrorView = value;

				ToggleErrorView();
				RaisePropertyChanged(nameof(UseErrorView));
			}
		}

		public event EventHandler TextChanged;
		
		public event EventHandler GotFocus;

		public event EventHandler LostFocus;

		#endregion

		#region - Constructors -

		public ListLabelledEditText(Context context, string labelText) : base(context)
		{
			Initialize();
			LabelText = labelText;
		}

		public ListLabelledEditText(Context context) : base(context)
		{
			Initialize();
		}

		public ListLabelledEditText(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		protected ListLabelledEditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public ListLabelledEditText(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		#endregion

		#region - UI Lifecycle -

		/// <summary>
		/// The layout must be inflated before the lookups, since every later property reads these
		/// child views.
		/// </summary>
		private void Initialize()
		{
			SetContentView(Resource.Layout.list_labelled_edit_text);

			FocusedBorder = FindViewById<FocusedBorder>(Resource.Id.focused_border);
			LinearLayoutContent = FindViewById<LinearLayout>(Resource.Id.linear_layout_content);
			LeftAccessoryViewHolder = FindViewById<ContentHolder>(Resource.Id.left_accessory_view_holder);
			RightAccessoryViewHolder = FindViewById<ContentHolder>(Resource.Id.right_accessory_view_holder);
			LabelTextView = FindViewById<TextView>(Resource.Id.label_text_view);
			EditText = FindViewById<EditText>(Resource.Id.edit_text);
			EditText.TextLocale = Java.Util.Locale.ForLanguageTag(LanguageHelper.CurrentLanguage);
			ImageButtonClear = FindViewById<global::Android.Widget.ImageButton>(Resource.Id.image_button_clear);
			ImageButtonClear.Visibility = ViewStates.Gone;

			CreateErrorView();
		}

		protected override void OnAttachedToWindow()
		{
			base.OnAttachedToWindow();
			AttachViewListeners();
		}

		private void AttachViewListeners()
		{
			LabelTextView.Click += OnLabelTextViewClicked;
			EditText.TextChanged += OnEditTextTextChanged;
			EditText.FocusChange += OnEditTextFocusChanged;
			EditText.Touch += OnEditTextTouched;
			ImageButtonClear.Click += OnClearButtonClicked;
			Click += OnListLabelledEditTextClicked;
		}

		private void SetHintImage()
		{
			// A null image clears the start drawable; the tint is applied only when a non-default
			// colour has been set.
			var drawable = _hintImage?.ToBitmapDrawable(Context);
			if (drawable != null && _hintImageColour != default(Color))
				drawable.TintDrawable(_hintImageColour);
			EditText.SetCompoundDrawablesWithIntrinsicBounds(drawable, null, null, null);
		}

		private void SetViewBackgroundColor(Color color)
		{
			LinearLayoutContent.SetBackgroundColor(color);

			// A solid background gives the border a solid colour from resources; a transparent one
			// uses the border drawable instead.
			if (_backgroundColor != Color.Transparent)
			{
				FocusedBorder.SetBackgroundColor(new Color(ContextCompat.GetColor(Context, Resource.Color.concrete)));
			}
			else
			{
				FocusedBorder.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.focused_border));
			}
			SetBackgroundColor(color);
		}

		protected override void OnDetachedFromWindow()
		{
			base.OnDetachedFromWindow();
			DetachViewListeners();
		}

		private void DetachViewListeners()
		{
			LabelTextView.Click -= OnLabelTextViewClicked;
			EditText.TextChanged -= OnEditTextTextChanged;
			EditText.FocusChange -= OnEditTextFocusChanged;
			EditText.Touch -= OnEditTextTouched;
			ImageButtonClear.Click -= OnClearButtonClicked;
			Click -= OnListLabelledEditTextClicked;
		}

		private void ToggleErrorView()
		{
			if (!_useErrorView)
			{
				// Turning the error view off drops the reference; turning it back on finds the
				// same child in the layout again.
				ErrorView = null;
				return;
			}
			CreateErrorView();
		}

		protected void CreateErrorView()
		{
			if (ErrorView == null)
			{
				ErrorView = FindViewById<ErrorView>(Resource.Id.error_view);
			}
		}

		#endregion

		#region - UI Event Handlers -

		protected void OnEditTextTextChanged(object sender, Android.Text.TextChangedEventArgs e)
		{
			SetImageButtonClearVisibility();
			RaiseTextChanged();
			RaisePropertyChanged(nameof(Text));
		}

		protected void OnEditTextFocusChanged(object sender, View.FocusChangeEventArgs e)
		{
			SetImageButtonClearVisibility();

			if (e.HasFocus)
			{
				RaiseGotFocus();
			}
			else
			{
				RaiseLostFocus();
			}
		}


		protected void OnEditTextTouched(object sender, View.TouchEventArgs e)
		{
			// Stop scrollview from preventing scrolling of the child edit text. https://stackoverflow.com/questions/10163356/android-scrollview-disable-scroll-when-childview-on-screen
			if (IsMultiline)
			{
				if (e.Event.Action == MotionEventActions.Down)
				{
					RequestDisallowInterceptTouchEvent(true);
				}
				else if (e.Event.Action == MotionEventActions.Up)
				{
					RequestDisallowInterceptTouchEvent(false);
				}
			}

			// Leaving the event unhandled lets the EditText still process the touch itself, for
			// example to place the cursor.
			e.Handled = false;
		}

		protected void OnListLabelledEditTextClicked(object sender, EventArgs e)
		{
			EditText.RequestFocus();
		}

		protected void OnClearButtonClicked(object sender, EventArgs e)
		{
			// Setting the text also fires the change handler, which raises TextChanged and
			// PropertyChanged for Text.
			Text = "";
			SetImageButtonClearVisibility();
			EditText.RequestFocus();
		}

		protected void OnLabelTextViewClicked(object sender, EventArgs e)
		{
			EditText.RequestFocus();
		}

		#endregion

		#region - Private Methods -

		private void SetImageButtonClearVisibility()
		{
			// For example, an enabled field with focus and text "a" shows the button; clearing it
			// to "" hides the button.
			bool visible = IsEnabled && EditText.HasFocus && !string.IsNullOrEmpty(EditText.Text);
			ImageButtonClear.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
		}

		private void RaiseTextChanged()
		{
			TextChanged?.Invoke(this, EventArgs.Empty);
		}

		private void RaiseGotFocus()
		{
			GotFocus?.Invoke(this, EventArgs.Empty);
		}

		private void RaiseLostFocus()
		{
			LostFocus?.Invoke(this, EventArgs.Empty);
		}

		private void ToggleErrorBorder()
		{
			if (_showErrorBorder)
			{
				SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.inputborderr));
				return;
			}
			// Turning the error border off sets the view's own background to transparent, which
			// replaces a colour set through BackgroundColor.
			SetBackgroundColor(Color.Transparent);
		}

		#endregion

		#region - IMultilineTextEditor Interface -

		public void RequestFocus()
		{
			EditText.RequestFocus();
		}

		public void MoveCursorToBeginningPosition(int position)
		{
			// Positions from 0 to the text length are accepted; for text "abc", 3 puts the cursor
			// at the end and 4 is ignored.
			if (position > EditText.Text.Length || position < 0)
			{
				return;
			}

			EditText.SetSelection(position);
		}

		#endregion

		#region - IFramework Interface -

		public View GetView()
		{
			return this;
		}

		#endregion
	}
}
