/*
 * Builds a horizontally scrollable tab bar: a RelativeLayout holding a HorizontalScrollView that
 * wraps a NavigationButtonGroup, with left and right arrow buttons pinned to its edges. AddButton
 * puts NavigationBarButton views into that group, and the Buttons collection is built over the
 * same group. UpdateLayout sizes each button from its per-key natural width and the bar width, and
 * it shows the arrows only when the total width exceeds the bar. Setting SelectedValue or
 * SelectedIndex goes through OnSelectedValueChanged, which checks the matching button and raises
 * the change events. SuspendLayout and ResumeLayout nest through a counter, so a batch of
 * additions is laid out once.
 */
using System;
using System.Linq;
using JalneTia.Annotations;
using AndroidX.Core.Content;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using Android.Runtime;
using System.ComponentModel;
using Color = Android.Graphics.Color;
using Mellatra.Core.Application.Navigation.Enumerations;

namespace JalneTia.Native
{
    public class NavigationBar : RelativeLayout, INotifyPropertyChanged, IBindings, IUnbind
    {
        /// <summary>
        /// Read only by SetPadding while Initialize runs; the two-argument constructor sets it
        /// first, and changing it later has no effect.
        /// </summary>
        private bool _usePadding = true;

        HorizontalScrollView _scrollView;
        NavigationButtonGroup _radioGroup;

        /// <summary>
        /// Sum of the pixel widths assigned in the last full UpdateLayout pass; compared against
        /// Width to decide whether the arrows are needed.
        /// </summary>
        int _buttonsWidth = 0;

        Button _leftNavButton;
        Button _rightNavButton;

        /// <summary>
        /// Nesting depth of SuspendLayout calls. While it is above zero, UpdateLayout returns early
        /// and AddButton creates invisible buttons.
        /// </summary>
        int _suspendLayoutCount;

        NavigationButtonCollection _buttons;

        /// <summary>
        /// Written only by UpdateNavigationButtonsVisibility: true while the buttons' combined
        /// width overflows the bar.
        /// </summary>
        bool _isNavigationButtonsVisible;
        public bool IsNavigationButtonsVisible
        {
            get { return _isNavigationButtonsVisible; }
        }

        int _navigationButtonWidth;
        public int NavigationButtonWidth
        {
            get { return _navigationButtonWidth; }
        }

        int _navigationButtonHeight;
        public int NavigationButtonHeight
        {
            get { return _navigationButtonHeight; }
        }

        bool _showBottomBorder;
        public bool ShowBottomBorder
        {
            get { return _showBottomBorder; }
            set { OnShowBottomBorderChanged(value); }
        }

        object _selectedValue;
        public object SelectedValue
        {
            get { return _selectedValue; }
            set { OnSelectedValueChanged(value); }
        }

        /// <summary>
        /// -1 means no button matches the selected value, including when the value is null.
        /// </summary>
        int _selectedIndex = -1;
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set { OnSelectedIndexChanged(value); }
        }

        float _textSize;
        public float TextSize
        {
            get { return _textSize; }
            // No equality check, so assigning the current value still pushes it to every button
            // through UpdateButtons.
            set { OnButtonTextSizeChanged(ref _textSize, value); }
        }

        int _minButtonWidth;
        public int MinButtonWidth
        {
            get { return _minButtonWidth; }
            // Lower bound for the uniform button width in UpdateLayout; the setter re-runs the
            // layout at once.
            set { OnLayoutSizePropertyChanged(ref _minButtonWidth, value); }
        }

        int _buttonPadding;
        public int ButtonPadding
        {
            get { return _buttonPadding; }
            set { OnLayoutSizePropertyChanged(ref _buttonPadding, value); }
        }

        Color _tintColor;
        public Color TintColor
        {
            get { return _tintColor; }
            // SetThemeColour assigns this field and _checkedTintColor directly, without
            // UpdateButtons. Those values reach a button through UpdateButton when it is added or
            // when another text size or colour setter runs.
            set { OnButtonColorChanged(ref _tintColor, value); }
        }

        Color _checkedTintColor;
        public Color CheckedTintColor
        {
            get { return _checkedTintColor; }
            set { OnButtonColorChanged(ref _checkedTintColor, value); }
        }


        public LegacyBindingCollection LegacyBindings { get; private set; }
        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler SelectedValueChanged;
        public event EventHandler SelectedIndexChanged;

        public NavigationButtonCollection Buttons
        {
            get { return _buttons; }
        }

        /// <summary>
        /// Every constructor ends in Initialize, so every child view and collection exists before
        /// any public member is used.
        /// </summary>
        public NavigationBar(Context context) : base(context)
        {
            Initialize();
        }

        public NavigationBar(Context context, bool usePadding) : base(context)
        {
            _usePadding = usePadding;
            Initialize();
        }
        public NavigationBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected NavigationBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        /// <summary>
        /// Order matters: the radio group must exist before the scroll view can hold it, and the
        /// arrow buttons must exist before their backgrounds and rules are set. The scroll view is
        /// added before the arrows, so RelativeLayout draws the arrows on top of it.
        /// </summary>
        private void Initialize()
        {
            _textSize = Context.Resources.GetDimensionPixelSize(Resource.Dimension.navigation_bar_text_size);
            _minButtonWidth = Context.Resources.GetDimensionPixelSize(Resource.Dimension.navigation_bar_button_width);
            _buttonPadding = Context.Resources.GetDimensionPixelSize(Resource.Dimension.navigation_bar_button_padding);
            _navigationButtonWidth = Context.Resources.GetDimensionPixelSize(Resource.Dimension.navigation_bar_arrow_button_width);
            _navigationButtonHeight = Context.Resources.GetDimensionPixelSize(Resource.Dimension.navigation_bar_arrow_button_height);

            _scrollView = new HorizontalScrollView(Context)
            {
                LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent),
                FillViewport = true,
                HorizontalScrollBarEnabled = false,
                SmoothScrollingEnabled = true,
                SoundEffectsEnabled = true
            };
            // Keeps the arrow visibility in step with the scroll position; OnUnbind detaches it.
            _scrollView.ScrollChanged += OnScrollViewChanged;

            InitializeRadioGroup();

            _scrollView.AddView(_radioGroup);

            InitializeNavButtons();

            UpdateNavigationButtonBackground();
            UpdateNavigationButtonParams();

            AddView(_scrollView);
            AddView(_leftNavButton);
            AddView(_rightNavButton);

            _buttons = new NavigationButtonCollection(_radioGroup);

            LegacyBindings = new LegacyBindingCollection(this);

            // ShowBottomBorder is still false here and isDarkMode defaults to false, so the bar
            // starts with the Aluminium colour.
            SetBackground();
            SetGravity(GravityFlags.CenterVertical);
        }

        /// <summary>
        /// Replaces the background and both tint fields, then reloads the arrow drawables.
        /// </summary>
        public void SetThemeColour(bool isDarkMode)
        {
            SetBackground(isDarkMode);

            if (isDarkMode)
            {
                _tintColor = ColorHelper.Zinc;
                _checkedTintColor = ColorHelper.White;
            }
            else
            {
                _tintColor = ColorHelper.DuctTape;
                _checkedTintColor = ColorHelper.Blueprint;
            }

            UpdateNavigationButtonBackground();
        }

        void InitializeNavButtons()
        {
            _leftNavButton = GetArrowNavButton();
            _leftNavButton.Click += OnNavButtonClicked;

            _rightNavButton = GetArrowNavButton();
            _rightNavButton.Click += OnNavButtonClicked;
        }

        /// <summary>
        /// The border drawable ignores isDarkMode. Callers that omit the argument, such as
        /// OnShowBottomBorderChanged, get the light colour when the border is off.
        /// </summary>
        private void SetBackground(bool isDarkMode = false)
        {
            if (ShowBottomBorder)
            {
                Background = ContextCompat.GetDrawable(Context, Resource.Drawable.navigation_bar_border);
            }
            else
            {
                Background = new ColorDrawable(isDarkMode ? ColorHelper.Coal : ColorHelper.Aluminium);
            }
        }

        /// <summary>
        /// Arrows start Gone, so they take no space until UpdateNavigationButtonsVisibility shows
        /// them, and they fill the bar's height.
        /// </summary>
        private Button GetArrowNavButton()
        {
            return new Button(Context)
            {
                Visibility = ViewStates.Gone,
                LayoutParameters = new LayoutParams(LayoutParams.WrapContent, LayoutParams.MatchParent)
            };
        }

        private void InitializeRadioGroup()
        {
            // Zero width is a starting value: FillViewport on the scroll view stretches this child
            // to the viewport width when its content is narrower.
            _radioGroup = new NavigationButtonGroup(Context)
            {
                LayoutParameters = new ViewGroup.LayoutParams(0, ViewGroup.LayoutParams.MatchParent),
                Orientation = Orientation.Horizontal
            };

            _radioGroup.SetGravity(GravityFlags.Bottom);

            SetPadding();
        }

        /// <summary>
        /// Applies only vertical padding. The resource is read again here, so later ButtonPadding
        /// assignments do not change it.
        /// </summary>
        private void SetPadding()
        {
            int actBarPadding = Resources.GetDimensionPixelSize(Resource.Dimension.navigation_bar_button_padding);
            if (_usePadding)
            {
                _radioGroup.SetPadding(0, actBarPadding, 0, actBarPadding);
            }
        }

        public void Unbind()
        {
            OnUnbind();
        }

        /// <summary>
        /// Disposes the legacy bindings and detaches the three handlers that Initialize attached;
        /// overrides should call base.
        /// </summary>
        protected virtual void OnUnbind()
        {
            LegacyBindings.Dispose();

            _leftNavButton.Click -= OnNavButtonClicked;

            _rightNavButton.Click -= OnNavButtonClicked;

            _scrollView.ScrollChanged -= OnScrollViewChanged;
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);

            // The layout pass is queued through BeginInvokeOnMainThread instead of running inside
            // this callback.
            ServiceManager.ThreadingService.BeginInvokeOnMainThread(UpdateLayout);
        }

        /// <summary>
        /// The automation id is the key name plus "_tabbutton", for example "AddCustomer_tabbutton"
        /// with the default key. The click wrapper updates the selection before the caller's action
        /// runs.
        /// </summary>
        public NavigationBarButton AddButton(string title, Drawable image, Action click, object value,  PageNavigationKey navigationKey = PageNavigationKey.AddCustomer, int badgeNumber = 0)
        {
            var button = new NavigationBarButton(Context)
            {
                Text = title,
                Image = image,
                BadgeCount = badgeNumber
            };

            button.NavigationKey = navigationKey;
            button.SetAutomationId($"{navigationKey.ToString()}_tabbutton");

            button.OnButtonClick = () => OnNavigationButtonClicked(click, value);
            button.Value = value;

            // While layout is suspended the new button stays invisible; the UpdateLayout below
            // returns early, and the outermost ResumeLayout shows it.
            if (_suspendLayoutCount > 0)
            {
                button.Visibility = ViewStates.Invisible;
            }

            _radioGroup.AddView(button);

            UpdateButton(button);
            UpdateLayout();

            return button;
        }

        /// <summary>
        /// A null value leaves the current selection unchanged. The click action runs after the
        /// selection events have fired.
        /// </summary>
        private void OnNavigationButtonClicked(Action click, object value)
        {
            if (value != null)
            {
                SelectedValue = value;
            }

            if (click != null)
            {
                click();
            }
        }

        /// <summary>
        /// Clearing SelectedValue unchecks nothing, since the views are gone, but it still raises
        /// the change events if a value was selected.
        /// </summary>
        public void RemoveAllButtons()
        {
            _radioGroup.RemoveAllViews();

            SelectedValue = null;

            _scrollView.ScrollTo(0, 0);
        }

        /// <summary>
        /// Hides the existing buttons at once, so half-updated sizes are never shown.
        /// </summary>
        public void SuspendLayout()
        {
            _suspendLayoutCount++;

            HideButtons();
        }

        /// <summary>
        /// An unmatched call is ignored, so the counter never goes negative. Only the outermost
        /// call lays out again. If Width is still 0 then, the buttons stay invisible until
        /// OnSizeChanged runs.
        /// </summary>
        public void ResumeLayout()
        {
            if (_suspendLayoutCount == 0)
            {
                return;
            }

            _suspendLayoutCount--;

            if (_suspendLayoutCount == 0)
            {
                UpdateLayout();
            }
        }

        private void HideButtons()
        {
            foreach (var button in _buttons)
            {
                button.Visibility = ViewStates.Invisible;
            }
        }

        private void ShowButtons()
        {
            foreach (var button in _buttons)
            {
                button.Visibility = ViewStates.Visible;
            }
        }

        private void UpdateButtons()
        {
            foreach (var button in _buttons)
            {
                UpdateButton(button);
            }
        }

        private void UpdateNavigationButtonBackground()
        {
            _leftNavButton.Background = GetNavigationButtonBackground(ArrowIconDirection.Left);
            _rightNavButton.Background = GetNavigationButtonBackground(ArrowIconDirection.Right);
        }

        /// <summary>
        /// The casts hold because GetArrowNavButton created RelativeLayout parameters. The
        /// parameters are reassigned so the new alignment rules take effect.
        /// </summary>
        private void UpdateNavigationButtonParams()
        {
            var leftButtonParams = (LayoutParams)_leftNavButton.LayoutParameters;
            leftButtonParams.AddRule(LayoutRules.AlignParentLeft);
            _leftNavButton.LayoutParameters = leftButtonParams;

            var rightButtonParams = (LayoutParams)_rightNavButton.LayoutParameters;
            rightButtonParams.AddRule(LayoutRules.AlignParentRight);
            _rightNavButton.LayoutParameters = rightButtonParams;
        }

        private Drawable GetNavigationButtonBackground(ArrowIconDirection direction)
        {
            return ContextCompat.GetDrawable(Context, direction == ArrowIconDirection.Left ? Resource.Drawable.navbar_arrows_left : Resource.Drawable.navbar_arrows_right);
        }

        private void UpdateButton(NavigationBarButton button)
        {
            button.TextSize = TextSize;
            button.TintColor = TintColor;
            button.CheckedTintColor = CheckedTintColor;
        }

        /// <summary>
        /// Guards return in this order: suspended, not yet measured, no collection, no buttons. In
        /// each case the buttons keep their current visibility.
        /// </summary>
        public void UpdateLayout()
        {
            if (_suspendLayoutCount > 0)
            {
                return;
            }

            if (Width == 0)
            {
                return;
            }

            if (_buttons == null)
            {
                return;
            }

            if (!_buttons.Any())
            {
                return;
            }

            HideButtons();

            // Natural widths come per NavigationKey in dips and are converted to pixels.
            int totalNaturalWidth = _buttons.Sum(button => Context.DipsToPixels(NavigationBarControlDimensionHelper.GetNavigationControlWidth(button.NavigationKey)));
            var isPhone = ServiceManager.Current.DeviceService.DeviceType == DeviceType.Phone;
            var currentOrientation = ServiceManager.Current.DeviceService.DeviceOrientation;

            var uniformButtonWidth = 0;
            // Phones always use a uniform width; other devices use one only when the natural
            // widths fit. Example: Width 1080, four buttons, MinButtonWidth 200 gives max(270,
            // 200) = 270. A button with a natural width of 300 keeps 300, and the others get 270,
            // so the total is 1110 > 1080 and the arrows appear.
            if (isPhone || totalNaturalWidth < Width)
            {
                uniformButtonWidth = Math.Max(Width / _buttons.Count, _minButtonWidth);
            }

            _buttonsWidth = 0;
            foreach (var button in _buttons)
            {
                var naturalButtonWidthInPixels = Context.DipsToPixels(NavigationBarControlDimensionHelper.GetNavigationControlWidth(button.NavigationKey));
                var buttonWidthInPixels = Math.Max(uniformButtonWidth, naturalButtonWidthInPixels);
                button.ButtonWidth = buttonWidthInPixels;
                // True only when the uniform width was wider than the button's natural width and
                // so replaced it.
                button.UniformWidthButton = uniformButtonWidth > naturalButtonWidthInPixels;
                _buttonsWidth += buttonWidthInPixels;
            }

            UpdateNavigationButtonsVisibility();
            ShowButtons();
        }

        /// <summary>
        /// CanScrollHorizontally(-1) is false at the left edge, which hides the left arrow.
        /// Invisible keeps the arrow's space while it is hidden, whereas Gone removes it when
        /// nothing overflows.
        /// </summary>
        private void UpdateNavigationButtonsVisibility()
        {
            _isNavigationButtonsVisible = _buttonsWidth > Width;

            if (_isNavigationButtonsVisible)
            {
                var scrolledToStart = !_scrollView.CanScrollHorizontally(-1);
                var scrolledToEnd = !_scrollView.CanScrollHorizontally(1);

                _leftNavButton.Visibility = scrolledToStart ? ViewStates.Invisible : ViewStates.Visible;
                _rightNavButton.Visibility = scrolledToEnd ? ViewStates.Invisible : ViewStates.Visible;

            }
            else
            {
                _leftNavButton.Visibility = ViewStates.Gone;
                _rightNavButton.Visibility = ViewStates.Gone;
            }
        }

        private void OnShowBottomBorderChanged(bool showBottomBorder)
        {
            // Unchanged values return early, so PropertyChanged fires only on a real change.
            if (showBottomBorder == _showBottomBorder)
            {
                return;
            }

            _showBottomBorder = showBottomBorder;

            SetBackground();

            RaisePropertyChanged("ShowBottomBorder");
        }

        private void OnSelectedValueChanged(object newSelectedValue)
        {
            // The early-out compares references, so an equal but distinct value still runs the
            // scan and raises the events.
            if (_selectedValue == newSelectedValue)
            {
                return;
            }

            _selectedValue = newSelectedValue;
            _selectedIndex = -1;

            // Each button is checked or unchecked. If several buttons hold equal values, all are
            // checked and _selectedIndex ends on the last of them. A null value unchecks every
            // button.
            for (int i = 0; i < _buttons.Count; i++)
            {
                var button = _buttons[i];
                bool isEqual = false;

                if (newSelectedValue != null)
                {
                    isEqual = newSelectedValue.Equals(button.Value);
                }

                button.IsChecked = isEqual;

                if (isEqual)
                {
                    _selectedIndex = i;
                }
            }

            // Both the value and index notifications fire, even when the index itself did not
            // change.
            RaiseSelectedValueChanged();
            RaisePropertyChanged("SelectedValue");

            RaiseSelectedIndexChanged();
            RaisePropertyChanged("SelectedIndex");
        }

        private void OnSelectedIndexChanged(int newSelectedIndex)
        {
            // Any index outside 0 to Count - 1, such as -1, clears the selection.
            if (newSelectedIndex <= -1 || newSelectedIndex >= _buttons.Count)
            {
                SelectedValue = null;
                return;
            }

            SelectedValue = _buttons[newSelectedIndex].Value;
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void OnLayoutSizePropertyChanged(ref int layoutSizeReference, int newLayoutSize)
        {
            layoutSizeReference = newLayoutSize;

            UpdateLayout();
        }

        private void OnButtonTextSizeChanged(ref float textSizeReference, float newTextSize)
        {
            textSizeReference = newTextSize;

            UpdateButtons();
        }

        private void OnButtonColorChanged(ref Color colorReference, Color newColorValue)
        {
            colorReference = newColorValue;

            UpdateButtons();
        }

        private void OnBackgroundColorChanged(ref Color colorReference, Color newColorValue)
        {
            colorReference = newColorValue;

            UpdateNavigationButtonBackground();
        }

        private void OnScrollViewChanged(object sender, EventArgs e)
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

        private void OnNavButtonClicked(object sender, EventArgs e)
        {
            // PageScroll moves by one visible width. The resulting scroll change re-runs
            // UpdateNavigationButtonsVisibility through OnScrollViewChanged.
            _scrollView.PageScroll(sender == _leftNavButton ? FocusSearchDirection.Left : FocusSearchDirection.Right);
        }

        public void ScrollToButton(NavigationBarButton button)
        {
            // GetX is relative to the radio group, which is the scroll content, so this aligns the
            // button's left edge with the viewport. The scroll view clamps the offset at the
            // content's end.
            _scrollView.ScrollTo((int)button.GetX(), 0);
        }
    }
}
