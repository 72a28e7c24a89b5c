/*
 * A navigation-bar tab made of an icon, a text and a count badge, inflated into itself and tinted
 * by its checked state. The text, badge count and checked flag raise PropertyChanged for bindings.
 * Clicks log a user action and then call OnButtonClick. UpdateButtonBadgeLayout sizes the badge
 * from the measured badge text and may widen the whole button so the badge fits. It does nothing
 * until a positive ButtonWidth is set. Unbind removes the click handler and disposes both binding
 * collections.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using RelativeLayout = Android.Widget.RelativeLayout;
using Typeface = Android.Graphics.Typeface;

namespace JalneTia
{
	public class NavigationBarButton : FrameLayout, INotifyPropertyChanged, IBindings, IUnbind, IUserActionView
	{
		Mellatra.Core.Application.Navigation.Enumerations.PageNavigationKey _navigationKey = Mellatra.Core.Application.Navigation.Enumerations.PageNavigationKey.Unspecified;
		bool _uniformWidthButton;
		int _buttonWidth;
		Drawable _image;
		string _text;
		int _badgeCount;
		float _textSize;
		Color _tintColor;
		Color _checkedTintColor;
		bool _isChecked;

		public TextView TextView;
		public ImageView ImageView;
		public TextView BadgeTextView;
		public LinearLayout InnerButtonLayout;

		public BindingCollection Bindings { get; private set; }
		public LegacyBindingCollection LegacyBindings { get; private set; }

		public event PropertyChangedEventHandler PropertyChanged;

		public object Value { get; set; }

		public Mellatra.Core.Application.Navigation.Enumerations.PageNavigationKey NavigationKey
		{
			get => _navigationKey;
			set => _navigationKey = value;
		}

		/// <summary>
		/// Write-only. It changes how the inner layout is aligned and stops GetExtraPadding from
		/// widening the button.
		/// </summary>
		public bool UniformWidthButton
		{
			set
			{
				_uniformWidthButton = value;
				UpdateButtonBadgeLayout();
			}
		}

		public int ButtonWidth
		{
			set
			{
				_buttonWidth = value;
				UpdateButtonBadgeLayout();
			}
		}

		public Drawable Image
		{
			get => _image;

			set
			{
				_image = value;
				ImageView?.SetImageDrawable(value);
			}
		}

		public string Text
		{
			get => _text;
			set
			{
				_text = value;
				if (TextView is not null)
				{
					TextView.Text = value;
				}

				RaisePropertyChanged(nameof(Text));
			}
		}

		/// <summary>
		/// Setting the same value again returns early, with no relayout and no change event. The
		/// layout is only refreshed when the badge view exists.
		/// </summary>
		public int BadgeCount
		{
			get => _badgeCount;
			set
			{
				if (_badgeCount == value)
				{
					return;
				}

				_badgeCount = value;

				if (BadgeTextView is not null)
				{
					BadgeTextView.Text = GetBadgeText(value);
					UpdateButtonBadgeLayout();
				}

				RaisePropertyChanged(nameof(BadgeCount));
			}
		}

		/// <summary>
		/// The size is applied in raw pixels, not scaled units.
		/// </summary>
		public float TextSize
		{
			set
			{
				_textSize = value;
				TextView?.SetTextSize(ComplexUnitType.Px, _textSize);
			}
			get => _textSize;
		}

		public Color TintColor
		{
			set
			{
				_tintColor = value;
				UpdateState();
			}

			get => _tintColor;
		}

		public Color CheckedTintColor
		{
			set
			{
				_checkedTintColor = value;
				UpdateState();
			}

			get => _checkedTintColor;
		}

		/// <summary>
		/// Unlike BadgeCount, the change event is raised even when the value does not change.
		/// </summary>
		public bool IsChecked
		{
			set
			{
				_isChecked = value;
				UpdateState();
				RaisePropertyChanged(nameof(IsChecked));
			}
			get => _isChecked;
		}

		public Action OnButtonClick { private get; set; }

		public NavigationBarButton(Context context) : base(context)
		{
			Initialize();
		}

		public NavigationBarButton(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		protected NavigationBarButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public NavigationBarButton(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		/// <summary>
		/// InflateView must run before SetTextViewSettings, because the text settings need the
		/// TextView that inflation finds. The click handler added here is removed in OnUnbind.
		/// </summary>
		void Initialize()
		{
			Bindings = new BindingCollection(this);
			LegacyBindings = new LegacyBindingCollection(this);

			InflateView();
			ClearAnimation();
			SetTextViewSettings();
			Click += OnButtonClicked;
		}

		private void SetTextViewSettings()
		{
			if(TextView is null)
			{
				return;
			}

			TextView.SetSingleLine();
			TextView.SetMaxLines(1);
		}

		public void Unbind()
		{
			OnUnbind();
		}

		protected virtual void OnUnbind()
		{
			Click -= OnButtonClicked;

			Bindings.Dispose();
			LegacyBindings.Dispose();
		}

		protected void InflateView()
		{
			// With attachToRoot true, the layout's views become children of this button, which is
			// why FindViewById on this can find them.
			LayoutInflater.From(Context).Inflate(Resource.Layout.navigationbar_button_view_layout, this, true);

			TextView = (TextView)FindViewById(Resource.Id.buttonText);
			BadgeTextView = (TextView)FindViewById(Resource.Id.buttonBadgeText);
			ImageView = (ImageView)FindViewById(Resource.Id.buttonImage);
			InnerButtonLayout = (LinearLayout)FindViewById(Resource.Id.innerButtonLayout);
		}

		void UpdateState()
		{
			TextView?.SetTextColor(IsChecked ? CheckedTintColor : TintColor);
			ImageView?.SetColorFilter(IsChecked ? CheckedTintColor : TintColor);
		}

		/// <summary>
		/// Example: a count of 5 gives "5". If its measured height exceeds its width, the badge
		/// becomes a square with side equal to the height and no padding. For "99+", where the
		/// width is larger, the width is the measured text plus twice the horizontal padding, and
		/// the view wraps its content. The button's final width is _buttonWidth plus
		/// GetExtraPadding.
		/// </summary>
		private void UpdateButtonBadgeLayout()
		{
			if (BadgeTextView is null || _buttonWidth <= 0)
			{
				return;
			}

			BadgeTextView.SetIncludeFontPadding(false);
			BadgeTextView.Gravity = GravityFlags.Center;
			BadgeTextView.Visibility = _badgeCount > 0 ? ViewStates.Visible : ViewStates.Gone;
			var badgeText = GetBadgeText(_badgeCount);
			var dimension = GetBadgeViewDimension(badgeText);
			var badgeWidth = 0;
			RelativeLayout.LayoutParams badgeParams;
			if (dimension is not null)
			{
				badgeWidth = dimension.Width();

				// For height is more than width which make badge not completely round
				// Adjust: set text view padding to 0 and the width = height
				var height = dimension.Height();
				if (height > badgeWidth)
				{
					badgeWidth = height;
					BadgeTextView.SetPadding(0, 0, 0, 0);
					badgeParams = new RelativeLayout.LayoutParams(badgeWidth, height);
				}
				else
				{
					var paint = GetTextViewPaint();
					var padding = (int)Resources.GetDimension(Resource.Dimension.navigation_bar_badge_horizontal_padding);
					badgeWidth = (int)paint.MeasureText(badgeText) + padding * 2;
					BadgeTextView.SetPadding(padding, 0, padding, 0);
					badgeParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent,
							ViewGroup.LayoutParams.WrapContent);
				}
			}
			else
			{
				badgeParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent,
						ViewGroup.LayoutParams.WrapContent);
			}

			// The badge width found above feeds both the extra width and the badge's left margin.
			var extraPadding = GetExtraPadding(badgeWidth);
			var totalButtonWidth = _buttonWidth + extraPadding;

			badgeParams.TopMargin = (int)Resources.GetDimension(Resource.Dimension.navigation_bar_badge_top_margin);
			badgeParams.LeftMargin = GetBadgeLeftPadding(badgeWidth);
			BadgeTextView.LayoutParameters = badgeParams;

			var innerLayoutParams = new RelativeLayout.LayoutParams(_buttonWidth, ViewGroup.LayoutParams.MatchParent);
			// Uniform buttons centre the content column, and others pin it to the left so added
			// width falls on the badge side.
			innerLayoutParams.AddRule(_uniformWidthButton ? LayoutRules.CenterHorizontal : LayoutRules.AlignParentLeft);
			InnerButtonLayout.LayoutParameters = innerLayoutParams;

			LayoutParameters = new LinearLayout.LayoutParams(totalButtonWidth, ViewGroup.LayoutParams.MatchParent);
		}

		/// <summary>
		/// Example: with _buttonWidth 100 and an image 40 wide, the left padding is 60. If the
		/// badge is 30 and padding_large is 16, the needed width is 106, so 6 is added.
		/// Uniform-width buttons never grow.
		/// </summary>
		private int GetExtraPadding(int badgeWidth)
		{
			if (BadgeTextView is null || _uniformWidthButton || badgeWidth <= 0)
			{
				return 0;
			}

			var leftPadding = GetBadgeLeftPadding(badgeWidth);
			var rightPadding = (int)Resources.GetDimension(Resource.Dimension.padding_large);
			var actualWidth = leftPadding + badgeWidth + rightPadding;
			if (actualWidth <= _buttonWidth)
			{
				return 0;
			}

			return actualWidth - _buttonWidth;
		}

		/// <summary>
		/// ImageView.Width is 0 before the image has been laid out, so the margin is then just half
		/// the button width.
		/// </summary>
		private int GetBadgeLeftPadding(int badgeButtonWidth)
		{
			if (BadgeTextView is null || ImageView is null || badgeButtonWidth <= 0)
			{
				return 0;
			}

			var imageWidth = ImageView.Width;
			return (_buttonWidth / 2) + (imageWidth / 4);
		}

		/// <summary>
		/// GetTextBounds returns tight ink bounds, which can be smaller than the text view's real
		/// line height; empty text returns null.
		/// </summary>
		private Rect GetBadgeViewDimension(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return null;
			}

			var bounds = new Rect();
			var paint = GetTextViewPaint();
			paint.GetTextBounds(text, 0, text.Length, bounds);
			return bounds;
		}

		/// <summary>
		/// Measures with the badge font size and sans-serif, which may differ from the badge view's
		/// actual typeface.
		/// </summary>
		private Paint GetTextViewPaint()
		{
			var paint = new Paint
			{
				TextSize = Resources.GetDimension(Resource.Dimension.navigation_bar_badge_font_size)
			};

			paint.SetTypeface(Typeface.SansSerif);

			return paint;
		}

		protected void RaisePropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		protected void OnButtonClicked(object sender, EventArgs e)
		{
			LogAction();
			OnButtonClick?.Invoke();
		}

		/// <summary>
		/// Zero and negative counts give empty text, 1 to 99 give the digits, and anything above 99
		/// gives "99+".
		/// </summary>
		private string GetBadgeText(int badgeCount)
		{
			if (badgeCount <= 0)
			{
				return string.Empty;
			}

			return badgeCount <= 99 ? badgeCount.ToString() : "99+";
		}

		public string ViewName => $"{Text}_{GetType().Name}";

		public void LogAction()
		{
			// The screen name comes from the top of the view-model stack and is null when the
			// stack is empty.
			UserActionLog.Instance.LogAction(
				UserAction.Create(AppContext.Current.ViewModelStack.PeekFromViewModelStack()?.ScreenName, ViewName));
		}
	}
}
