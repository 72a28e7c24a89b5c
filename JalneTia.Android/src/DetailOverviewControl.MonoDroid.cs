/*
 * Header panel inflated from a layout with a title, two status badges, two detail rows and four
 * image buttons. Each property setter skips equal values, pushes the value into its child view,
 * and hides that view when its text is null or whitespace. Buttons appear only once their
 * Set…Button method is called. Taps are forwarded to the public Action fields, which are read at
 * tap time. Only the single-Context constructor inflates the layout and finds the children; the
 * other constructors leave them unset, so the properties and methods need an instance built that
 * way.
 */
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
	public class DetailOverviewControl : FrameLayout
	{
        /// <summary>
        /// Starts empty, so assigning an empty title first is a no-op and the label keeps its
        /// layout state.
        /// </summary>
        string _mainTitle = string.Empty;
        
        TextView _mainTitleLabel;
        TextView _leftBadge;
        StatusBadgeProperties _leftBadgeProperties;

        TextView _rightBadge;
        StatusBadgeProperties _rightBadgeProperties;

        TextView _firstRowOfDetailsLabel;
        string _firstRowOfDetails;
        TextView _secondRowOfDetailsLabel;
        string _secondRowOfDetails;

        ButtonWithTextAtBottom _firstButton;
        public Action FirstButtonTapped;
        ButtonWithTextAtBottom _secondButton;
        public Action SecondButtonTapped;
        ButtonWithTextAtBottom _thirdButton;
        public Action ThirdButtonTapped;
        ButtonWithTextAtBottom _fourthButton;
        public Action FourthButtonTapped;

		public BindingCollection Bindings { get; private set; }
		public LegacyBindingCollection LegacyBindings { get; private set; }
        
		#region Property
        
		public string MainTitle
		{
			get { return _mainTitle; }
			set
			{
				if (_mainTitle == value)
				{
					return;
				}

				_mainTitle = value;

				_mainTitleLabel.Text = _mainTitle;
				// A whitespace-only title also hides the label.
				_mainTitleLabel.Visibility = string.IsNullOrWhiteSpace(_mainTitle) ? ViewStates.Gone : ViewStates.Visible;
			}
		}

		public StatusBadgeProperties LeftBadgeProperties
		{
			get
			{
				return _leftBadgeProperties;
			}
			set
			{
				// Equal values, by the type's == operator, skip all the view updates below.
				if (_leftBadgeProperties == value)
				{
					return;
				}

				_leftBadgeProperties = value;

				_leftBadge.Text = _leftBadgeProperties.Text;
				(_leftBadge.Background as GradientDrawable)?.SetColor(ColorHelper.FromHexString(_leftBadgeProperties.Color.ToArgbHex()).ToArgb());
				_leftBadge.Visibility = string.IsNullOrWhiteSpace(_leftBadgeProperties.Text) ? ViewStates.Gone : ViewStates.Visible;

				_leftBadge.TextAlignment = global::Android.Views.TextAlignment.Center;
				// Horizontal padding is fixed at 20 px per side, while the layout's vertical
				// padding is kept.
				_leftBadge.SetPadding(20, _leftBadge.PaddingTop, 20, _leftBadge.PaddingBottom);
			}
		}

		public string LeftBadgeText
		{
			get
			{
				// Needs LeftBadgeProperties to have been set first, since both the getter and the
				// setter read it.
				return _leftBadgeProperties.Text;
			}
			set
			{
				// Keeps the current colour and swaps only the text. It goes through
				// LeftBadgeProperties so text, colour and visibility update together.
				LeftBadgeProperties = new StatusBadgeProperties(_leftBadgeProperties.Color, value);
			}
		}

		public StatusBadgeProperties RightBadgeProperties
		{
			get
			{
				return _rightBadgeProperties;
			}
			set
			{
				if (_rightBadgeProperties == value)
				{
					return;
				}

				// A null value is replaced by a new default instance, so the code below never
				// reads a null.
				_rightBadgeProperties = value ?? new StatusBadgeProperties();

				_rightBadge.Text = _rightBadgeProperties.Text;
				(_rightBadge.Background as GradientDrawable)?.SetColor(ColorHelper.FromHexString(_rightBadgeProperties.Color.ToArgbHex()).ToArgb());
				_rightBadge.Visibility = string.IsNullOrWhiteSpace(_rightBadgeProperties.Text) ? ViewStates.Gone : ViewStates.Visible;

				_rightBadge.TextAlignment = global::Android.Views.TextAlignment.Center;
				_rightBadge.SetPadding(20, _rightBadge.PaddingTop, 20, _rightBadge.PaddingBottom);
			}
		}

		public string FirstRowOfDetails
		{
			get
			{
				return _firstRowOfDetails;
			}
			set
			{
				if (_firstRowOfDetails == value)
				{
					return;
				}

				_firstRowOfDetails = value;

				_firstRowOfDetailsLabel.Text = _firstRowOfDetails;
				_firstRowOfDetailsLabel.Visibility = string.IsNullOrWhiteSpace(_firstRowOfDetails) ? ViewStates.Gone : ViewStates.Visible;
			}
		}

		public string SecondRowOfDetails
		{
			get
			{
				return _secondRowOfDetails;
			}
			set
			{
				if (_secondRowOfDetails == value)
				{
					return;
				}
                
				_secondRowOfDetails = value;

				_secondRowOfDetailsLabel.Text = _secondRowOfDetails;
				_secondRowOfDetailsLabel.Visibility = string.IsNullOrWhiteSpace(_secondRowOfDetails) ? ViewStates.Gone : ViewStates.Visible;
			}
		}

		public void SetFirstButton(Drawable normalImage, Drawable disabledImage, string title)
		{
			// Makes the button visible; this class offers no call that hides it again.
			_firstButton.Visibility = ViewStates.Visible;
			_firstButton.SetNormalImage(normalImage);
			_firstButton.SetDisabledImage(disabledImage);
			_firstButton.SetTitle(title);
		}

		/// <summary>
		/// Passes through to the button with no change notification.
		/// </summary>
		public bool FirstButtonDisabled
		{
			get { return _firstButton.Disabled; }
			set { _firstButton.Disabled = value; }
		}

		public void SetSecondButton(Drawable normalImage, Drawable disabledImage, string title)
		{
			_secondButton.Visibility = ViewStates.Visible;
			_secondButton.SetNormalImage(normalImage);
			_secondButton.SetDisabledImage(disabledImage);
			_secondButton.SetTitle(title);
		}

		public bool SecondButtonDisabled
		{
			get { return _secondButton.Disabled; }
			set { _secondButton.Disabled = value; }
		}

		public void SetThirdButton(Drawable normalImage, Drawable disabledImage, string title)
		{
			_thirdButton.Visibility = ViewStates.Visible;
			_thirdButton.SetNormalImage(normalImage);
			_thirdButton.SetDisabledImage(disabledImage);
			_thirdButton.SetTitle(title);
		}

		public bool ThirdButtonDisabled
		{
			get { return _thirdButton.Disabled; }
			set { _thirdButton.Disabled = value; }
		}

		public void SetFourthButton(Drawable normalImage, Drawable disabledImage, string title)
		{
			_fourthButton.Visibility = ViewStates.Visible;
			_fourthButton.SetNormalImage(normalImage);
			_fourthButton.SetDisabledImage(disabledImage);
			_fourthButton.SetTitle(title);
		}

		public bool FourthButtonDisabled
		{
			get { return _fourthButton.Disabled; }
			set { _fourthButton.Disabled = value; }
		}

		#endregion


		protected DetailOverviewControl(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}
        
		public DetailOverviewControl(Context context) : base(context)
		{
			Bindings = new BindingCollection(this);
			LegacyBindings = new LegacyBindingCollection(this);

            // Inflated with no parent, so the layout's own root layout params are ignored. AddView
            // then gives it FrameLayout's default match-parent size.
            var view = LoadLayout(Resource.Layout.DetailOverviewControl);
			AddView(view);

            _mainTitleLabel = view.FindViewById<TextView>(Resource.Id.main_title_label);
            _leftBadge = view.FindViewById<TextView>(Resource.Id.left_badge);
            _rightBadge = view.FindViewById<TextView>(Resource.Id.right_badge);
            _firstRowOfDetailsLabel = view.FindViewById<TextView>(Resource.Id.first_row_of_details_label);
            _secondRowOfDetailsLabel = view.FindViewById<TextView>(Resource.Id.second_row_of_details_label);

            _firstButton = view.FindViewById<ButtonWithTextAtBottom>(Resource.Id.first_button);
            // The lambda reads FirstButtonTapped at tap time, so it can be assigned after
            // construction; while null, taps do nothing.
            _firstButton.Tap += (sender, args) =>
            {
                FirstButtonTapped?.Invoke();
            };
            _secondButton = view.FindViewById<ButtonWithTextAtBottom>(Resource.Id.second_button);
            _secondButton.Tap += (sender, args) =>
            {
                SecondButtonTapped?.Invoke();
            };
            _thirdButton = view.FindViewById<ButtonWithTextAtBottom>(Resource.Id.third_button);
            _thirdButton.Tap += (sender, args) =>
            {
                ThirdButtonTapped?.Invoke();
            };
            _fourthButton = view.FindViewById<ButtonWithTextAtBottom>(Resource.Id.fourth_button);
            _fourthButton.Tap += (sender, args) =>
            {
                FourthButtonTapped?.Invoke();
            };
		}
        
		public DetailOverviewControl(Context context, IAttributeSet attrs) : base(context, attrs)
		{}
        
		public DetailOverviewControl(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
		{}
        
		public DetailOverviewControl(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
		{}
        
		private View LoadLayout(int resource)
		{
			// LayoutInflater is taken from the control's Context, so the inflated views use that
			// context's theme.
			return ((LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService)).Inflate(resource, null);
		}
	}
}
