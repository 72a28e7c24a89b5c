/*
 * Shows a labelled row with a text value, and a hint view that takes the text's place while the
 * text is null or empty. Text can be set directly or derived from SelectedItem through
 * GetDisplayText, which follows DisplayPath when one is set. Styling properties forward to the
 * inner text views and raise PropertyChanged only on change. OnEnabledStateChanged switches the
 * text and hint colours between their normal and disabled values. InitializeView is virtual, so
 * subclasses can load a different layout.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Util.Logging;
using JalneTia;

namespace JalneTia
{
	/// <summary>
	/// A table view cell for displaying / entering text.
	/// </summary>
	public class ListLabelledTextView : ListLabelledItemView
	{
		public event EventHandler TextChanged;
		private object _selectedItem;

		/// <summary>
		/// int.MaxValue means no line limit until MaxLines is set.
		/// </summary>
		private int _maxLines = int.MaxValue;
		private string _displayPath;
		private bool _isMultiline;
		/// <summary>
		/// Cached so OnEnabledStateChanged can restore the normal colour when the row is enabled
		/// again; InitializeView seeds it.
		/// </summary>
		private Color _textColor;
		private float _textSize;
		public event EventHandler OnClicked;

		#region Properties
		
		protected LinearLayout LinearLayoutContent { get; set; }
		
		/// <summary>
		/// The text view that displays the entered text.
		/// </summary>
		public TextView TextViewText { get; set; }
		/// <summary>
		/// The text view for displaying the hint when no text has been entered.
		/// </summary>
		protected TextView TextViewHint { get; set; }

		/// <summary>
		/// Gets / sets the text.
		/// </summary>
		public virtual string Text
		{
			get
			{
				return TextViewText.Text;
			}
			set
			{
				if (value == TextViewText.Text)
					return;

				TextViewText.Visibility = ViewStates.Gone;
				TextViewText.Visibility = ViewStates.Visible;

				TextViewText.Text = value;

				// Recomputed after every change, so an empty or null text shows the hint and hides
				// the text view.
				SetHintVisibility();

                // TextChanged fires before PropertyChanged for Text.
                RaiseTextChanged();
				RaisePropertyChanged(nameof(Text));
			}
		}

		/// <summary>
		/// Gets / sets the hint text
		/// </summary>
		public virtual string Hint
		{
			get
			{
				return TextViewHint.Text;
			}
			set
			{
				if (value == TextViewHint.Text)
					return;

				TextViewHint.Text = value;
				RaisePropertyChanged(nameof(Hint));
			}
		}

		public virtual object SelectedItem
		{
			get => _selectedItem;
		    set
			{
				// Comparison on object is by reference, so a freshly boxed value equal to the
				// current one, such as a new boxed 5, still counts as a change.
				if (_selectedItem == value)
					return;

				_selectedItem = value;
				// Text follows the item; a null item gives null text, which shows the hint.
				Text = GetDisplayText(value);
				RaisePropertyChanged(nameof(SelectedItem));
			}
		}

		/// <summary>
		/// Gets the text from the SelectedItem property by using this property
		/// </summary>
		public string DisplayPath
		{
			get => _displayPath;
		    set
			{
				if (_displayPath == value)
					return;

				_displayPath = value;
				// Changing DisplayPath does not recompute Text for the current SelectedItem; it
				// applies from the next selection on.
				RaisePropertyChanged(nameof(DisplayPath));
			}
		}

		public virtual GravityFlags Gravity
		{
			get
			{
				return TextViewText.Gravity;
			}
			set
			{
				if (value == TextViewText.Gravity)
					return;

				TextViewText.Gravity = value;
				// The hint gets the same gravity so it lines up where the text would appear.
				TextViewHint.Gravity = value;
				RaisePropertyChanged(nameof(Gravity));
			}
		}

		public virtual Orientation Orientation
		{
			get
			{
				return LinearLayoutContent.Orientation;
			}
			set
			{
				if (value == LinearLayoutContent.Orientation)
					return;

				LinearLayoutContent.Orientation = value;

				// Horizontal: width 0 with weight 1 lets the views share the space left beside the
				// label. Vertical: they fill the width under it.
				int width = value == Orientation.Horizontal ? 0 : LinearLayout.LayoutParams.MatchParent;
				int height = LinearLayout.LayoutParams.WrapContent;

				TextViewText.LayoutParameters = new LinearLayout.LayoutParams(width, height, 1);
				TextViewHint.LayoutParameters = new LinearLayout.LayoutParams(width, height, 1);

				RaisePropertyChanged(nameof(Orientation));
			}
		}

		public virtual bool IsMultiline 
		{
			get 
			{
				return _isMultiline;
			}
			set
			{
				if (value == _isMultiline)
					return;

				_isMultiline = value;
				// SetSingleLine takes the opposite flag: IsMultiline true means single-line false.
				TextViewText.SetSingleLine(!value);
				RaisePropertyChanged(nameof(IsMultiline));
			}
		}

		public virtual int MaxLines 
		{
			get
			{
				return _maxLines;
			}
			set
			{
				if (value == _maxLines)
					return;

				_maxLines = value;
				TextViewText.SetMaxLines(value);
				RaisePropertyChanged(nameof(MaxLines));
			}
		}

		public virtual Color TextColor
		{
			get
			{
				return _textColor;
			}
			set
			{
				if (value == _textColor)
					return;

				_textColor = value;
				TextViewText.SetTextColor(value);
				RaisePropertyChanged(nameof(TextColor));
			}
		}
		
		public virtual float TextSize
		{
			get
			{
				return _textSize;
			}
			set
			{
				if (value == _textSize)
					return;

				_textSize = value;
				// The size is in raw pixels; the default comes from the text_normal dimension,
				// also in pixels.
				TextViewText.SetTextSize(ComplexUnitType.Px, value);
				RaisePropertyChanged(nameof(TextSize));
			}
		}
		
		#endregion

		#region Constructors

		public ListLabelledTextView(Context context, string labelText) : base(context)
		{
			Initialize();

			// Set after Initialize, because InitializeView assigns LabelTextView.
			LabelText = labelText;
		}

		public ListLabelledTextView(Context context, string labelText, string text) : base(context)
		{
			Initialize();

			LabelText = labelText;
			Text = text;
		}

		public ListLabelledTextView(Context context) : base(context)
		{
			Initialize();
		}

		public ListLabelledTextView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		protected ListLabelledTextView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public ListLabelledTextView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}
		#endregion

		/// <summary>
		/// A virtual call from the constructor: a subclass override of InitializeView runs before
		/// that subclass's own constructor body.
		/// </summary>
		void Initialize() => InitializeView();

		protected virtual void InitializeView()
		{
			SetContentView(Resource.Layout.listLabelledTextView);

			LinearLayoutContent = FindViewById<LinearLayout>(Resource.Id.linearLayoutContent);

			TextViewText = FindViewById<TextView>(Resource.Id.textViewText);
		    TextViewHint = FindViewById<TextView>(Resource.Id.textViewHint);
			LabelTextView = FindViewById<TextView>(Resource.Id.labelTextView);
			LeftAccessoryViewHolder = FindViewById<ContentHolder>(Resource.Id.leftAccessoryViewHolder);
            RightAccessoryViewHolder = FindViewById<ContentHolder>(Resource.Id.rightAccessoryViewHolder);
            ErrorView = FindViewById<ErrorView>(Resource.Id.errorView);

            _textColor = ColorHelper.TextColor;
			_textSize = Resources.GetDimensionPixelSize(Resource.Dimension.text_normal);
		}

		private void SetHintVisibility()
		{
			// Reads the Text property, which is the text view's current text.
			bool showHint = string.IsNullOrEmpty(Text);

            TextViewHint.Visibility = showHint ? ViewStates.Visible : ViewStates.Gone;
			TextViewText.Visibility = showHint ? ViewStates.Gone : ViewStates.Visible;
		}
				
		protected void RaiseTextChanged()
		{
			TextChanged?.Invoke(this, EventArgs.Empty);
		}

		protected string GetDisplayText(object item)
		{
			if (item == null)
				return null;

			// With no DisplayPath, the item's own ToString is shown.
			if (string.IsNullOrEmpty(_displayPath))
				return item.ToString();

			var propertyPath = new PropertyPath(item, _displayPath);

			// The display text is the last of the path's property values; a null last value gives
			// null text.
			return propertyPath.PropertyValues.ToList().Last()?.ToString();
		}
		
		protected override void OnEnabledStateChanged()
		{
			base.OnEnabledStateChanged();

			TextViewText.Enabled = IsEnabled;
			// Enabled rows get the cached _textColor back, and disabled rows show
			// DisabledTextColor in its place.
			TextViewText.SetTextColor(IsEnabled ? _textColor : ColorHelper.DisabledTextColor);

			TextViewHint.Enabled = IsEnabled;
			// The hint uses its own placeholder colour when enabled, so it stays distinct from
			// entered text.
			TextViewHint.SetTextColor(IsEnabled ? ColorHelper.PlaceholderTextColor : ColorHelper.DisabledTextColor);
		}
	}
}
