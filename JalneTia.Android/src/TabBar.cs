/*
 * A horizontal tab strip: a RelativeLayout holding a HorizontalScrollView around a RadioGroup of
 * TabBarButtons, plus left and right arrows that page-scroll when the buttons overflow. Selection
 * lives in SelectedValue. SelectedIndex maps an index to a button's Value and goes through the
 * same setter, which checks matching buttons and raises the change events. UpdateLayout sizes
 * every button and records their total width, which decides whether the arrows show. It waits
 * while SuspendLayout calls are unmatched and until the bar has a width. Colors and text size set
 * on the bar are pushed to each button through UpdateButton.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using Color = Android.Graphics.Color;
using Orientation = Android.Widget.Orientation;

namespace JalneTia
{
    public class TabBar : RelativeLayout, INotifyPropertyChanged, IBindings, IUnbind, IUserActionView
    {
        private HorizontalScrollView _scrollView;
        private RadioGroup _radioGroup;
        private Button _leftNavButton, _rightNavButton;
        /// <summary>
        /// Sum of all button widths from the last sizing pass. It is compared with Width to decide
        /// whether the arrows show.
        /// </summary>
        private int _buttonsWidth;
        /// <summary>
        /// Number of SuspendLayout calls not yet matched by ResumeLayout. Layout runs only when
        /// this is zero.
        /// </summary>
        private int _suspendLayoutCount;

        private bool _showBottomBorder;
        private bool _isToolBar;
        private object _selectedValue;
        private TabButtonCollection _buttons;
        private float _textSize;
        private int _minButtonWidth;
        private int _maxButtonWidth;
        private Color _tintColor;
        private Color _checkedTintColor;
        private Color _navigationButtonsColor;
        private Color _navigationButtonsPressedColor;
        private bool _isNavigationButtonsVisible;
        private int _navigationButtonWidth;
        private int _navigationButtonHeight;
        /// <summary>
        /// Only the constructor taking a bool changes this. It must be set before Initialize, which
        /// reads it when padding the radio group.
        /// </summary>
        private bool _usePadding = true;
        /// <summary>
        /// -1 means no button holds the selected value.
        /// </summary>
        private int _selectedIndex = -1;

        public BindingCollection Bindings { get; private set; }
        public LegacyBindingCollection LegacyBindings { get; private set; }

        /// <summary>
        /// Gets or sets whether to show the bottom border.
        /// </summary>
        public bool ShowBottomBorder
        {
            get { return _showBottomBorder; }
            set
            {
                if (value == _showBottomBorder)
                    return;

                _showBottomBorder = value;
                // Passes false for dark mode, so any change here replaces a dark background set by
                // SetThemeColour with the light one.
                SetBackground(false);
                RaisePropertyChanged("ShowBottomBorder");
            }
        }

        /// <summary>
        /// Gets or sets whether this tab bar is a tool bar (displays buttons with icon on top of title). Can only be true when there's only one row of buttons.
        /// </summary>
        public bool IsToolBar
        {
            get { return _isToolBar; }
            set
            {
                if (value == _isToolBar)
                    return;

                _isToolBar = value;

                // Tool bars pack their buttons from the left, while ordinary tab bars center them.
                _radioGroup?.SetGravity(value ? GravityFlags.Left : GravityFlags.Center);

                if (value)
                {
                    // A tool bar takes only the height of its content, while a tab bar fills the
                    // bar's height.
                    _scrollView.LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
                }
                else
                {
                    _scrollView.LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
                }

                SetBackground(false);
                RaisePropertyChanged("IsToolBar");
            }
        }

        /// <summary>
        /// The selected object.
        /// </summary>
        public object SelectedValue
        {
            get { return _selectedValue; }
            set
            {
                // Uses ==, which on object is reference equality. A newly boxed value equal to the
                // current one therefore still runs the update and raises the events again. Buttons
                // themselves are matched with Equals.
                if (_selectedValue == value)
                    return;

                _selectedValue = value;
                _selectedIndex = -1;

                // A button is checked only if its Value equals the new selection. If several
                // match, all are checked and the index of the last one is kept. If none match, the
                // index stays -1.
                for (int i = 0; i < _buttons.Count; i++)
                {
                    TabBarButton button = _buttons[i];
                    bool check = false;

                    if (value != null)
                        check = value.Equals(button.Value);

                    button.Checked = check;

                    if (check)
                        _selectedIndex = i;
                }

                // Both change events and both property changes are raised on every accepted set,
                // even when the index ends up the same as before.
                RaiseSelectedValueChanged();
                RaisePropertyChanged("SelectedValue");

                RaiseSelectedIndexChanged();
                RaisePropertyChanged("SelectedIndex");
            }
        }

        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                // Indexes outside 0 to Count-1 clear the selection. With three buttons, both 3 and
                // -5 set SelectedValue to null.
                if (value <= -1 || value >= _buttons.Count)
                {
                    SelectedValue = null;
                }
                else
                {
                    // The index is stored as that button's Value. A null Value therefore clears
                    // the selection, and a Value shared with a later button leaves that later
                    // index selected.
                    object selectedValue = _buttons[value].Value;
                    SelectedValue = selectedValue;
                }
            }
        }

        public TabButtonCollection Buttons
        {
            get { return _buttons; }
        }

        /// <summary>
        /// The text size.
        /// </summary>
        public float TextSize
        {
            get { return _textSize; }
            set
            {
                // The size is in pixels and is applied to every existing button at once. Widths
                // are not recomputed until the next layout pass.
                _textSize = value;
                UpdateButtons();
            }
        }

        /// <summary>
        /// Gets or sets the minimum width of a tab bar button.
        /// </summary>
        public int MinButtonWidth
        {
            get { return _minButtonWidth; }
            set
            {
                // Takes effect through UpdateLayout, which does nothing while layout is suspended
                // or while the bar has no width yet.
                _minButtonWidth = value;
                UpdateLayout();
            }
        }

        /// <summary>
        /// Gets or sets the maximum width of a tab bar button.
        /// </summary>
        public int MaxButtonWidth
        {
            get { return _maxButtonWidth; }
            set
            {
                _maxButtonWidth = value;
                UpdateLayout();
            }
        }

        /// <summary>
        /// Gets or sets the tint color for all buttons.
        /// </summary>
        public Color TintColor
        {
            get { return _tintColor; }
            set
            {
                _tintColor = value;
                UpdateButtons();
            }
        }

        /// <summary>
        /// Gets or sets the tint color for the selected button.
        /// </summary>
        public Color CheckedTintColor
        {
            get { return _checkedTintColor; }
            set
            {
                _checkedTintColor = value;
                UpdateButtons();
            }
        }

        /// <summary>
        /// Gets or sets the color of the navigation buttons.
        /// </summary>
        public Color NavigationButtonsColor
        {
            get { return _navigationButtonsColor; }
            set
            {
                _navigationButtonsColor = value;
                UpdateNavigationButtonBackground();
            }
        }

        /// <summary>
        /// Gets or sets the pressed color of the navigation buttons.
        /// </summary>
        public Color NavigationButtonsPressedColor
        {
            get { return _navigationButtonsPressedColor; }
            set
            {
                _navigationButtonsPressedColor = value;
                UpdateNavigationButtonBackground();
            }
        }

        /// <summary>
        /// Gets whether the navigation buttons are visible.
        /// </summary>
        public bool IsNavigationButtonsVisible
        {
            // Recomputed by UpdateNavigationButtonsVisibility. It is true when the buttons
            // together are wider than the bar.
            get { return _isNavigationButtonsVisible; }
        }

        /// <summary>
        /// Gets the width of the navigation buttons.
        /// </summary>
        public int NavigationButtonWidth
        {
            get { return _navigationButtonWidth; }
        }

        /// <summary>
        /// Gets the height of the navigation buttons.
        /// </summary>
        public int NavigationButtonHeight
        {
            get { return _navigationButtonHeight; }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler SelectedValueChanged;
        public event EventHandler SelectedIndexChanged;

        public TabBar(Context context) : base(context)
        {
            Initialize();
        }

        /// <summary>
        /// Passing false leaves the radio group without its vertical gutter padding.
        /// </summary>
        public TabBar(Context context, bool usePadding) : base(context)
        {
            _usePadding = usePadding;
            Initialize();
        }

        public TabBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected TabBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { Initialize(); }

        private void Initialize()
        {
            // Dimensions are read as whole pixels, so later width comparisons and text sizes are
            // all in pixels.
            _textSize = Context.Resources.GetDimensionPixelSize(Resource.Dimension.tab_bar_button_text_size);
            _minButtonWidth = Context.Resources.GetDimensionPixelSize(Resource.Dimension.tab_bar_min_button_width);
            _maxButtonWidth = Context.Resources.GetDimensionPixelSize(Resource.Dimension.tab_bar_max_button_width);
            _navigationButtonWidth = Context.Resources.GetDimensionPixelSize(Resource.Dimension.tab_bar_navigation_button_width);
            _navigationButtonHeight = Context.Resources.GetDimensionPixelSize(Resource.Dimension.tab_bar_navigation_button_height);

            _scrollView = new HorizontalScrollView(Context);
            _scrollView.LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
            // FillViewport stretches the radio group to the visible width when its buttons are
            // narrower, which keeps centered buttons centered.
            _scrollView.FillViewport = true;
            _scrollView.HorizontalScrollBarEnabled = false;
            _scrollView.SmoothScrollingEnabled = true;
            _scrollView.SoundEffectsEnabled = true;
            // The arrows are re-evaluated on every scroll, so each one hides once the strip
            // reaches that end.
            _scrollView.ScrollChanged += _scrollView_ScrollChanged;

            // The radio group and the arrows must exist before they are added below. The button
            // collection is created over the group afterwards.
            InitializeRadioGroup();

            _scrollView.AddView(_radioGroup);

            InitializeNavButtons();
            UpdateNavigationButtonBackground();
            UpdateNavigationButtonParams();

            AddView(_scrollView);
            AddView(_leftNavButton);
            AddView(_rightNavButton);

            _buttons = new TabButtonCollection(_radioGroup);
            Bindings = new BindingCollection(this);
            LegacyBindings = new LegacyBindingCollection(this);

            SetBackground(false);
            SetGravity(GravityFlags.CenterVertical);
            // One dp of bottom padding leaves room for the border drawn by the border backgrounds.
            SetPadding(0, 0, 0, Context.DipsToPixels(1)); // For border
        }

        /// <summary>
        /// The dark background applies only when the bar is neither a tool bar nor showing a bottom
        /// border, because SetBackground ignores the flag otherwise.
        /// </summary>
        public void SetThemeColour(bool isDarkMode)
        {
            SetBackground(isDarkMode);

            if (isDarkMode == true)
            {
                // These fields are assigned directly, bypassing the setters. Existing buttons keep
                // their tints until UpdateButton runs again, through AddButton or the TextSize,
                // TintColor or CheckedTintColor setters.
                _tintColor = ColorHelper.Zinc;
                _checkedTintColor = ColorHelper.White;

                _navigationButtonsColor = ColorHelper.Zinc;
                _navigationButtonsPressedColor = ColorHelper.White;
            }
            else
            {
                _tintColor = ColorHelper.DuctTape;
                _checkedTintColor = ColorHelper.Blueprint;

                _navigationButtonsColor = ColorHelper.DuctTape;
                _navigationButtonsPressedColor = ColorHelper.Blueprint;
            }

            UpdateNavigationButtonBackground();
        }

        private void InitializeNavButtons()
        {
            _leftNavButton = GetNavButton();
            // Both arrows share one handler, which tells them apart by sender.
            _leftNavButton.Click += NavButton_Click;

            _rightNavButton = GetNavButton();
            _rightNavButton.Click += NavButton_Click;
        }

        private void SetBackground(bool isDarkMode = false)
        {
            // There are four cases: a tool bar with a border, a tool bar without one (a fixed
            // light color), a tab bar with a border drawable, or a plain tab bar colored white, or
            // coal in dark mode.
            if (_isToolBar && _showBottomBorder)
            {
                Background = ContextCompat.GetDrawable(Context, Resource.Drawable.tab_bar_border_drawable);
            }
            else if (_isToolBar && !_showBottomBorder)
            {
                SetBackgroundColor(new Color(ContextCompat.GetColor(Context, Resource.Color.dirty_white)));
            }
            else
            {
                if (_showBottomBorder)
                {
                    Background = ContextCompat.GetDrawable(Context, Resource.Drawable.tab_bar_button_border_drawable);
                }
                else
                    SetBackgroundColor(isDarkMode ? ColorHelper.Coal : ColorHelper.White);
            }
        }

        private Button GetNavButton()
        {
            // The arrows start Gone and take the full bar height.
            // UpdateNavigationButtonsVisibility shows them once the buttons overflow.
            return new Button(Context)
            {
                Visibility = ViewStates.Gone,
                LayoutParameters = new RelativeLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.MatchParent)
            };
        }

        private void InitializeRadioGroup()
        {
            // Horizontal orientation puts all buttons in a single row that the scroll view can
            // move.
            _radioGroup = new RadioGroup(Context)
            {
                LayoutParameters = new ViewGroup.LayoutParams(0, LayoutParams.MatchParent),
                Orientation = Orientation.Horizontal
            };

            _radioGroup.SetGravity(GravityFlags.Center);

            SetPadding();
        }

        private void SetPadding()
        {
            int paddingSmall = Resources.GetDimensionPixelSize(Resource.Dimension.gutter_small);

            // Adds the small gutter above and below the buttons only. Horizontal spacing comes
            // from each button's own padding, set in AddButton.
            if (_usePadding)
            {
                _radioGroup.SetPadding(0, paddingSmall, 0, paddingSmall);
            }
        }

        /// <summary>
        /// Call to dispose all bindings.
        /// </summary>
        public void Unbind()
        {
            OnUnbind();
        }

        protected virtual void OnUnbind()
        {
            Bindings.Dispose();
            LegacyBindings.Dispose();
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            // Deferred through the threading service rather than run during the size change.
            // UpdateLayout then reads the new Width.
            ServiceManager.ThreadingService.BeginInvokeOnMainThread(UpdateLayout);
        }

        public TabBarButton AddButton(string title, Drawable image, Action click, object value, string id = null)
        {
            // Each button gets 2 dp of top padding and the small gutter on both sides, with no
            // bottom padding.
            int padding = Context.DipsToPixels(2);
            int paddingSmall = Resources.GetDimensionPixelSize(Resource.Dimension.gutter_small);
            var button = new TabBarButton(Context);
            button.LayoutParameters = new ViewGroup.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            button.Text = title;
            button.Image = image;
            button.SetPadding(paddingSmall, padding, paddingSmall, 0);
            if (id != null)
            {
                // Sets the accessibility description. For the id home, it becomes home_tabbutton.
                button.ContentDescription = id + "_tabbutton";
            }
            button.Click += delegate
            {
                // A null value leaves SelectedValue untouched, so such a button acts as a plain
                // action. The click callback and then the logging still run.
                if (value != null)
                {
                    SelectedValue = value;
                }

                if (click != null)
                    click();

                LogAction();
            };
            button.Value = value;

            // A button added while layout is suspended starts hidden, like the others. The final
            // ResumeLayout shows it.
            if (_suspendLayoutCount != 0)
                button.Visibility = ViewStates.Invisible;

            _radioGroup.AddView(button);
            // Applies the bar's text size and tints before the relayout resizes every button,
            // including the new one.
            UpdateButton(button);
            UpdateLayout();
            return button;
        }

        public void RemoveAllButtons()
        {
            // The views are removed first, so clearing the selection loops over no buttons. The
            // events fire only if a value was selected.
            _radioGroup.RemoveAllViews();
            SelectedValue = null;
            // The scroll returns to the start, so the next set of buttons is shown from the left.
            _scrollView.ScrollTo(0, 0);
        }

        public void SuspendLayout()
        {
            _suspendLayoutCount++;
            // Buttons are hidden right away and stay hidden until the matching ResumeLayout lets
            // UpdateLayout show them.
            HideButtons();
        }

        public void ResumeLayout()
        {
            // Extra ResumeLayout calls are ignored, so the count never drops below zero.
            if (_suspendLayoutCount == 0)
                return;

            _suspendLayoutCount--;

            // Only the outermost resume relays out. After two SuspendLayout calls, the first
            // resume leaves the count at 1 and does nothing more.
            if (_suspendLayoutCount == 0)
                UpdateLayout();
        }

        private void HideButtons()
        {
            foreach (TabBarButton button in _buttons)
            {
                button.Visibility = ViewStates.Invisible;
            }
        }

        private void ShowButtons()
        {
            foreach (TabBarButton button in _buttons)
            {
                button.Visibility = ViewStates.Visible;
            }
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        void _scrollView_ScrollChanged(object sender, EventArgs e)
        {
            UpdateNavigationButtonsVisibility();
        }
        private void RaiseSelectedValueChanged()
        {
            SelectedValueChanged?.Invoke(this, EventArgs.Empty);
        }

        private void RaiseSelectedIndexChanged()
        {
            SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
        }

        private void UpdateButtons()
        {
            foreach (TabBarButton button in _buttons)
            {
                UpdateButton(button);
            }
        }

        private void UpdateNavigationButtonBackground()
        {
            _leftNavButton.Background = GetNavigationButtonBackground(ArrowIconDirection.Left);
            _rightNavButton.Background = GetNavigationButtonBackground(ArrowIconDirection.Right);
        }

        private void UpdateNavigationButtonParams()
        {
            var leftNavParams = (RelativeLayout.LayoutParams)_leftNavButton.LayoutParameters;
            leftNavParams.AddRule(LayoutRules.AlignLeft);
            _leftNavButton.LayoutParameters = leftNavParams;

            var rightNavParams = (RelativeLayout.LayoutParams)_rightNavButton.LayoutParameters;
            rightNavParams.AddRule(LayoutRules.AlignParentRight);
            _rightNavButton.LayoutParameters = rightNavParams;
        }

        private Drawable GetNavigationButtonBackground(ArrowIconDirection direction)
        {
            return ContextCompat.GetDrawable(Context, direction == ArrowIconDirection.Left ? Resource.Drawable.tab_bar_navigation_button_left : Resource.Drawable.tab_bar_navigation_button_right);
        }

        private void UpdateButton(TabBarButton button)
        {
            // The text size is given in pixels, matching the pixel value read from resources.
            button.SetTextSize(ComplexUnitType.Px, _textSize);
            button.TintColor = _tintColor;
            button.CheckedTintColor = _checkedTintColor;
        }

        private void UpdateLayout()
        {
            if (_suspendLayoutCount != 0)
                return;

            // Width is 0 before the first measure. OnSizeChanged runs layout again once a size is
            // known.
            if (Width == 0)
                return;

            // Buttons are hidden while widths change and shown again at the end. This also makes
            // visible any button that was hidden before.
            HideButtons();

            bool isTablet = ServiceManager.Current.DeviceService.DeviceType == DeviceType.Tablet;
            bool isLandscape = ServiceManager.Current.DeviceService.DeviceOrientation == DeviceOrientation.Landscape;

            // Phones in any orientation and tablets in landscape get equal widths. Only portrait
            // tablets size each button to its title.
            if (!isTablet || (isTablet && isLandscape))
            {
                SetButtonWithUniformWidth();
            }
            else
            {
                ResetButtonsWidth();
            }

            // The arrows are decided after the widths are set, because they depend on the new
            // _buttonsWidth.
            UpdateNavigationButtonsVisibility();
            ShowButtons();
        }

        /// <summary>
        /// Widths here have a floor at _minButtonWidth but no cap at _maxButtonWidth, unlike the
        /// uniform sizing.
        /// </summary>
        private void ResetButtonsWidth()
        {
            _buttonsWidth = 0;

            foreach (TabBarButton button in _buttons)
            {
                int buttonWidth = GetTabBarButtonWidth(button.Text);
                _buttonsWidth += buttonWidth;

                button.SetWidth(buttonWidth);
            }
        }

        private int GetTabBarButtonWidth(string text)
        {
            int paddingSmall = Resources.GetDimensionPixelSize(Resource.Dimension.gutter_small);

            Rect bounds = new Rect();

            Paint textPaint = new Paint();
            // The pixel text size is converted with PixelsToDips before measuring. The measured
            // width, plus a gutter on each side and one extra unit, is converted back with
            // DipsToPixels.
            textPaint.TextSize = Context.PixelsToDips((int)_textSize);
            textPaint.SetTypeface(Typeface.SansSerif);

            textPaint.GetTextBounds(text, 0, text.Length, bounds);
            // The result is never less than the minimum button width.
            return Math.Max(Context.DipsToPixels(bounds.Width() + paddingSmall * 2 + 1), _minButtonWidth);
        }

        /// <summary>
        /// Sizes the buttons to be as larges as possible with all the buttons fitting into the width of the tab bar.
        /// </summary>
        private void SetButtonWithUniformWidth()
        {
            // Starts at the minimum, which is kept when there are no buttons or when even one
            // button would fall below the minimum.
            int buttonWidth = _minButtonWidth;

            // Tries fitting 1, 2, 3 and more buttons, keeping the last width that is still at
            // least the minimum. Arrow space is subtracted unless all the buttons fit. Example:
            // Width 1000, arrows 50 wide, minimum 250, five buttons. One gives 900, two give 450,
            // three give 300, and four give 225, which stops the loop. Each button is 300 wide,
            // the total of 1500 exceeds 1000, and the arrows appear.
            for (int numButtons = 1; numButtons <= _buttons.Count; numButtons++)
            {
                int availableWidth = Width;
                if (numButtons < _buttons.Count)
                    availableWidth -= NavigationButtonWidth * 2;

                // Integer division drops the remainder, so 1000 over 3 gives 333.
                int divide = Convert.ToInt32(availableWidth / numButtons);

                if (divide < _minButtonWidth)
                    break;
                buttonWidth = divide;
            }

            // The chosen width is then capped at the maximum, so a few buttons on a wide bar may
            // not fill it.
            buttonWidth = Math.Min(buttonWidth, _maxButtonWidth);
            _buttonsWidth = 0;

            foreach (TabBarButton button in _buttons)
            {
                _buttonsWidth += buttonWidth;
                button.SetWidth(buttonWidth);
            }
        }

        private void UpdateNavigationButtonsVisibility()
        {
            _isNavigationButtonsVisible = _buttonsWidth > Width;

            if (_isNavigationButtonsVisible)
            {
                // -1 checks for room to scroll left and 1 for room to the right. An arrow at an
                // end becomes Invisible and keeps its space, while no overflow makes both arrows
                // Gone.
                bool showLeft = _scrollView.CanScrollHorizontally(-1);
                bool showRight = _scrollView.CanScrollHorizontally(1);

                _leftNavButton.Visibility = showLeft ? ViewStates.Visible : ViewStates.Invisible;
                _rightNavButton.Visibility = showRight ? ViewStates.Visible : ViewStates.Invisible;
            }
            else
            {
                _leftNavButton.Visibility = ViewStates.Gone;
                _rightNavButton.Visibility = ViewStates.Gone;
            }
        }

        private void NavButton_Click(object sender, EventArgs e)
        {
            // Scrolls by one visible page toward the tapped arrow.
            _scrollView.PageScroll(sender == _leftNavButton ? FocusSearchDirection.Left : FocusSearchDirection.Right);
        }

        public string ViewName
        {
            get
            {
                // Returns the title of the button at SelectedIndex plus _TabBarButton. When the
                // lookup yields null, the result is just the suffix.
                return _buttons?[SelectedIndex]?.Text + "_TabBarButton";
            }
        }

        public void LogAction()
        {
            // Runs after the click has changed the selection, so the logged name is the newly
            // selected button's. The screen name is null when the peek returns nothing.
            UserActionLog.Instance.LogAction(UserAction.Create(AppContext.Current.ViewModelStack.PeekFromViewModelStack()?.ScreenName, ViewName));
        }
    }
}
