/*
 * Builds a horizontally scrolling tab strip: a RelativeLayout holding a HorizontalScrollView
 * around a NavigationButtonGroup of NavigationBarButtons, with left and right arrow buttons laid
 * over its edges. AddButton creates each tab, applies the shared text size and tint colours, and
 * reruns UpdateLayout. UpdateLayout stretches tabs to fill the bar when they fit (or always on
 * tablets); otherwise it keeps their natural widths and shows the arrows. Selection is held as
 * SelectedValue, and setting it, setting SelectedIndex or tapping a tab checks the matching tabs
 * and raises both change events plus PropertyChanged. SuspendLayout and ResumeLayout nest around
 * batches of changes, hiding tabs until the last resume lays them out, and Unbind detaches what
 * Initialize attached.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using Orientation = Android.Widget.Orientation;
using Android.Graphics.Drawables;
using Android.Graphics;
using System.Runtime.CompilerServices;
using JalneTia.Framework;

namespace JalneTia.Native
{
    /// <summary>
    /// Implements IUnbind; Unbind has to be called to dispose Bindings and detach the arrow and
    /// scroll handlers, which otherwise stay attached to the child views.
    /// </summary>
    public class NavigationBar 
        : RelativeLayout, INotifyPropertyChanged, IBindings, IUnbind
    {
        /// <summary>
        /// Created at the end of Initialize with this view as its owner, and disposed in OnUnbind.
        /// </summary>
        public BindingCollection Bindings { get; private set; }

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler SelectedValueChanged;
        public event EventHandler SelectedIndexChanged;

        #region View Fields
        HorizontalScrollView _scrollView;
        NavigationButtonGroup _radioGroup;
        /// <summary>
        /// Sum of the pixel widths given to tabs by the last full UpdateLayout; compared with Width
        /// to decide whether the arrows are used.
        /// </summary>
        int _buttonsWidth;
        Button _leftNavButton;
        Button _rightNavButton;
        /// <summary>
        /// Nesting depth of SuspendLayout calls; while above zero, UpdateLayout returns at once and
        /// newly added tabs start invisible.
        /// </summary>
        int _suspendLayoutCount;
        #endregion

        #region Data Fields
        /// <summary>
        /// Built over _radioGroup in Initialize; the loops here read the tabs through it, while
        /// AddButton adds them to the group directly.
        /// </summary>
        NavigationButtonCollection _buttons;
        bool _isNavigationButtonsVisible;
        int _navigationButtonWidth;
        int _navigationButtonHeight;
        bool _showBottomBorder;
        object _selectedValue;
        float _textSize;
        int _minButtonWidth;
        int _buttonPadding;
        Color _tintColor;
        Color _checkedTintColor;
        #endregion

        #region Public Properties
        public NavigationButtonCollection Buttons { get { return _buttons; } }
        public bool IsNavigationButtonsVisible { get { return _isNavigationButtonsVisible; } }
        public int NavigationButtonWidth { get { return _navigationButtonWidth; } }
        public int NavigationButtonHeight { get { return _navigationButtonHeight; } }
        /// <summary>
        /// Setters route through the On...Changed methods below, which store the value and refresh
        /// only the part of the view it affects.
        /// </summary>
        public bool ShowBottomBorder { get { return _showBottomBorder; } set { OnShowBottomBorderChanged(value); }}
        public object SelectedValue { get { return _selectedValue; } set { OnSelectedValueChanged(value); }}
        /// <summary>
        /// Backed by _selectedIndex, which is always recomputed from SelectedValue and is -1 when
        /// no tab matches.
        /// </summary>
        public int SelectedIndex { get { return _selectedIndex;} set { OnSelectedIndexChanged(value); }}
        public float TextSize { get { return _textSize; } set { OnButtonTextSizeChanged(ref _textSize, value); }}
        /// <summary>
        /// Changing either size reruns UpdateLayout, whereas colour and text size changes only
        /// restyle the existing tabs.
        /// </summary>
        public int MinButtonWidth { get { return _minButtonWidth; } set { OnLayoutSizePropertyChanged(ref _minButtonWidth, value); }}
        public int ButtonPadding { get { return _buttonPadding; } set { OnLayoutSizePropertyChanged(ref _buttonPadding, value); }}
        public Color TintColor { get { return _tintColor; } set {OnButtonColorChanged(ref _tintColor, value);}}
        public Color CheckedTintColor { get { return _checkedTintColor; } set { OnButtonColorChanged(ref _checkedTintColor, value); } }
        #endregion
        
        /// <summary>
        /// Cleared only by the two-argument constructor; when false, the tab group gets no vertical
        /// padding.
        /// </summary>
        private bool _usePadding = true;
        /// <summary>
        /// -1 means no tab is selected.
        /// </summary>
        private int _selectedIndex = -1;

        #region Constructor

        public NavigationBar(Context context) 
            : base(context)
        {
            Initialize();
        }

        public NavigationBar(Context context, bool usePadding)
            : base(context)
        {
            _usePadding = usePadding;
            Initialize();
        }

        public NavigationBar(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
        }

        /// <summary>
        /// Used by the Android runtime when it wraps an existing Java object; it still builds the
        /// full child view tree.
        /// </summary>
        protected NavigationBar(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            Initialize();
        }
        
        #endregion

        #region Initialization

        /// <summary>
        /// Builds the view tree in a fixed order: sizes from resources, the scroll view, the tab
        /// group inside it, then the arrow buttons, whose RelativeLayout parameters must exist
        /// before UpdateNavigationButtonParams casts them.
        /// </summary>
        void Initialize()
        {
            _textSize = Context.Resources.GetDimensionPixelSize(Resource.Dimension.design_tab_text_size);
            _minButtonWidth = Context.Resources.GetDimensionPixelSize(Resource.Dimension.navigation_bar_button_min_width);
            _buttonPadding = Context.Resources.GetDimensionPixelSize(Resource.Dimension.navigation_button_padding);
            _navigationButtonWidth = Context.Resources.GetDimensionPixelSize(Resource.Dimension.navigation_bar_scroll_arrow_width);
            _navigationButtonHeight = Context.Resources.GetDimensionPixelSize(Resource.Dimension.navigation_bar_scroll_arrow_height);

            _scrollView = new HorizontalScrollView(Context)
            {
                LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent),
                FillViewport = true,
                HorizontalScrollBarEnabled = false,
                SmoothScrollingEnabled = true,
                SoundEffectsEnabled = true
            };
            // Every scroll change re-evaluates which arrows can still scroll.
            _scrollView.ScrollChanged += OnScrollViewChanged;

            InitializeRadioGroup();
            _scrollView.AddView(_radioGroup);

            InitializeNavButtons();
            UpdateNavigationButtonBackground();
            UpdateNavigationButtonParams();

            // The scroll view is added first so the arrow buttons, added after it, draw on top of
            // its edges.
            AddView(_scrollView);
            AddView(_leftNavButton);
            AddView(_rightNavButton);

            // Created only after the group exists, because it wraps that group.
            _buttons = new NavigationButtonCollection(_radioGroup);

            Bindings = new BindingCollection(this);

            // Starts with the light background until SetThemeColour is called.
            SetBackground(false);
            SetGravity(GravityFlags.CenterVertical);
        }

        /// <summary>
        /// Colours are written to the backing fields rather than through TintColor and
        /// CheckedTintColor, so UpdateButtons does not run here; AddButton applies them to tabs
        /// added later, and only the arrow backgrounds are refreshed now.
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
        /// When the bottom border is enabled it replaces the solid colour, so isDarkMode has no
        /// effect in that case.
        /// </summary>
        void SetBackground(bool isDarkMode = false)
        {
            if (_showBottomBorder)
            {
                Background = ContextCompat.GetDrawable(Context, Resource.Drawable.border_bottom);
                return;
            }

            Background = new ColorDrawable(isDarkMode ? ColorHelper.Coal : ColorHelper.Aluminium);
        }

        /// <summary>
        /// Arrows start Gone and fill the bar's height; UpdateNavigationButtonsVisibility decides
        /// when they appear.
        /// </summary>
        Button GetArrowNavButton()
        {
            return new Button(Context)
            {
                Visibility = ViewStates.Gone,
                LayoutParameters = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.WrapContent, RelativeLayout.LayoutParams.MatchParent)
            };
        }

        void InitializeRadioGroup()
        {
            _radioGroup = new NavigationButtonGroup(Context)
            {
                LayoutParameters = new ViewGroup.LayoutParams(0, LayoutParams.MatchParent),
                Orientation = Orientation.Horizontal
            };
            // Tabs sit at the bottom of the group.
            _radioGroup.SetGravity(GravityFlags.Bottom);
            SetPadding();
        }

        /// <summary>
        /// Reads the padding resource again instead of using _buttonPadding, and applies it to the
        /// top and bottom only.
        /// </summary>
        void SetPadding()
        {
            var buttonPadding = Resources.GetDimensionPixelSize(Resource.Dimension.navigation_button_padding);
            if (_usePadding)
            {
                _radioGroup.SetPadding(0, buttonPadding, 0, buttonPadding);
            }
        }

        #endregion

        #region Tear Down

        public void Unbind()
        {
            OnUnbind();
        }

        /// <summary>
        /// Disposes Bindings and detaches the three handlers Initialize attached; an override that
        /// skips the base call leaves them attached.
        /// </summary>
        protected virtual void OnUnbind()
        {
            Bindings.Dispose();

            _leftNavButton.Click -= OnNavButtonClicked;
            _rightNavButton.Click -= OnNavButtonClicked;

            _scrollView.ScrollChanged -= OnScrollViewChanged;
        }

        #endregion

        

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            // Hands UpdateLayout to the threading service's main-thread invoke instead of running
            // it inside the size callback; UpdateLayout needs a non-zero Width and does nothing
            // before one is known.
            ServiceManager.ThreadingService.BeginInvokeOnMainThread(UpdateLayout);
        }

        #region Button Methods

        #region Public Methods


        /// <summary>
        /// Creates a tab, wires its click to select value and then run click, and lays the bar out
        /// again; the button is returned so the caller can keep it, for example for ScrollToButton.
        /// </summary>
        public NavigationBarButton AddButton(string title, Drawable image,
            Action click, object value, NavigationKey navigationKey = NavigationKey.TabDefault, int badgeNumber = 0)
        {
            var button = new NavigationBarButton(Context)
            {
                Text = title,
                Image = image,
                BadgeCount = badgeNumber,
                NavigationKey = navigationKey,
            };

            // Each tab's description comes from its key; for example, TabDefault gives
            // "TabDefault_tabbutton".
            button.ContentDescription = $"{navigationKey.ToString()}_tabbutton";

            button.OnButtonClick = () => OnNavigationButtonClicked(click, value);
            button.Value = value;

            // During a suspended layout the tab stays invisible until the last ResumeLayout, whose
            // UpdateLayout shows all tabs.
            if (_suspendLayoutCount > 0)
            {
                button.Visibility = ViewStates.Invisible;
            }
            _radioGroup.AddView(button);
            UpdateButton(button);

            // Runs once per added tab; wrapping a batch of AddButton calls in SuspendLayout and
            // ResumeLayout lays them out only once.
            UpdateLayout();

            return button;
        }

        /// <summary>
        /// A null value leaves the selection as it is but still runs click.
        /// </summary>
        void OnNavigationButtonClicked(Action click, object value)
        {
            if (value != null)
            {
                SelectedValue = value;
            }

            click?.Invoke();
        }

        /// <summary>
        /// Clearing SelectedValue after removing the tabs raises the change events if something was
        /// selected, and scrolling to 0 resets the strip for new tabs.
        /// </summary>
        public void RemoveAllButtons()
        {
            _radioGroup.RemoveAllViews();
            SelectedValue = null;
            _scrollView.ScrollTo(0,0);
        }

        #endregion

        #region Layout Methods

        /// <summary>
        /// Calls nest, so each one must be paired with a ResumeLayout before layout runs again.
        /// </summary>
        public void SuspendLayout()
        {
            _suspendLayoutCount++;
            HideButtons();
        }

        public void ResumeLayout()
        {
            // An unmatched resume is ignored so the count never goes negative.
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

        void HideButtons()
        {
            foreach (var button in _buttons)
            {
                button.Visibility = ViewStates.Invisible;
            }
        }

        void ShowButtons()
        {
            foreach (var button in _buttons)
            {
                button.Visibility = ViewStates.Visible;
            }
        }

        void UpdateButtons()
        {
            foreach (var button in _buttons)
            {
                UpdateButton(button);
            }
        }

        void UpdateNavigationButtonBackground()
        {
            _leftNavButton.Background = GetNavigationButtonBackground(ArrowIconDirection.Left);
            _rightNavButton.Background = GetNavigationButtonBackground(ArrowIconDirection.Right);
        }

        void UpdateNavigationButtonParams()
        {
            RelativeLayout.LayoutParams leftButtonParams = (RelativeLayout.LayoutParams)_leftNavButton.LayoutParameters;
            leftButtonParams.AddRule(LayoutRules.AlignParentLeft);
            _leftNavButton.LayoutParameters = leftButtonParams;

            RelativeLayout.LayoutParams rightButtonParams = (RelativeLayout.LayoutParams)_rightNavButton.LayoutParameters;
            rightButtonParams.AddRule(LayoutRules.AlignParentRight);
            _rightNavButton.LayoutParameters = rightButtonParams;
        }

        Drawable GetNavigationButtonBackground(ArrowIconDirection direction)
        {
            int drawableId = direction == ArrowIconDirection.Left ?
                Resource.Drawable.navbutton_leftarrow : Resource.Drawable.navbutton_rightarrow;
            return ContextCompat.GetDrawable(Context, drawableId);
        }

        /// <summary>
        /// Pushes the current text size and tint colours onto one tab; used both when a tab is
        /// added and when a style property changes.
        /// </summary>
        void UpdateButton(NavigationBarButton button)
        {
            button.TextSize = _textSize;
            button.TintColor = _tintColor;
            button.CheckedTintColor = _checkedTintColor;
        }

        /// <summary>
        /// Update the button sizes and NavigationBar's navbar button state
        /// </summary>
        public void UpdateLayout()
        {
            // Each early return leaves tab visibility untouched: when layout is suspended, before
            // the bar has a width, or when there are no tabs.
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
            
            // Tabs are hidden while their widths change and shown again at the end.
            HideButtons();

            // Natural width of all tabs in pixels, taken from each tab's NavigationKey width in
            // dips.
            var tabsWidth = _buttons.Sum(button => ContextExtensions.DipsToPixels(Context, NavigationBarControlDimensionHelper.GetNavigationControlWidth(button.NavigationKey)));

            var device = ServiceManager.Current.DeviceService.DeviceType;
            var orientation = ServiceManager.Current.DeviceService.DeviceOrientation;

            var isTablet = device == DeviceType.Tablet;
            var equalTabWidths = 0;
            // Tabs get an equal share on tablets always, and on other devices only when their
            // natural widths fit. Example: Width 1080, four tabs of 200 px and a minimum of 120
            // give tabsWidth 800 < 1080, so equalTabWidths = max(1080/4, 120) = 270.
            if (isTablet || tabsWidth < Width)
            {
                // Integer division; the minimum width can push the total past Width, which then
                // brings up the arrows.
                equalTabWidths = Math.Max(Width/_buttons.Count, _minButtonWidth);
            }

            _buttonsWidth = 0;
            foreach (var button in _buttons)
            {
                var buttonWidth = ContextExtensions.DipsToPixels(Context, NavigationBarControlDimensionHelper.GetNavigationControlWidth(button.NavigationKey));
                // Each tab takes the larger of the equal share and its natural width, so a share
                // of 0 keeps natural widths. Example: a phone with Width 1080 and six tabs of 250
                // px has tabsWidth 1500, the share stays 0, and _buttonsWidth becomes 1500.
                var actionButtonWidth = Math.Max(equalTabWidths, buttonWidth);
                button.ButtonWidth = actionButtonWidth;
                // Marks tabs that were stretched beyond their natural width.
                button.UniformWidthButton = equalTabWidths > buttonWidth;
                _buttonsWidth += actionButtonWidth;
            }

            UpdateNavigationButtonsVisibility();
            ShowButtons();
        }

        /// <summary>
        /// With _buttonsWidth 1500 and Width 1080 the arrows are used: each is Visible only while
        /// the scroll view can still move that way and Invisible otherwise, while a strip that fits
        /// sets both Gone.
        /// </summary>
        void UpdateNavigationButtonsVisibility()
        {
            _isNavigationButtonsVisible = _buttonsWidth > Width;

            if (_isNavigationButtonsVisible)
            {
                // -1 asks about scrolling toward the left edge, 1 toward the right.
                var canScrollLeft = _scrollView.CanScrollHorizontally(-1);
                var canScrollRight = _scrollView.CanScrollHorizontally(1);

                _leftNavButton.Visibility = canScrollLeft ? ViewStates.Visible : ViewStates.Invisible;
                _rightNavButton.Visibility = canScrollRight ? ViewStates.Visible : ViewStates.Invisible;
            }
            else
            {
                _leftNavButton.Visibility = ViewStates.Gone;
                _rightNavButton.Visibility = ViewStates.Gone;
            }
        }

        #endregion

        #region Property Changed

        /// <summary>
        /// Setting the same value returns early; otherwise the background is rebuilt with the light
        /// default and PropertyChanged is raised.
        /// </summary>
        void OnShowBottomBorderChanged(bool showBottomBorder)
        {
            if (showBottomBorder == _showBottomBorder)
            {
                return;
            }

            _showBottomBorder = showBottomBorder;
            SetBackground();
            RaisePropertyChanged(nameof(ShowBottomBorder));
        }

        void OnSelectedValueChanged(object newSelectedValue)
        {
            // == compares object references here, so a distinct but equal value, such as a
            // separately boxed number, still reruns the loop and raises the events.
            if (_selectedValue == newSelectedValue)
            {
                return;
            }
            
            _selectedValue = newSelectedValue;
            _selectedIndex = -1;
            
            // Checks each tab whose Value equals the new value and unchecks the rest; if several
            // tabs match, _selectedIndex ends at the last one, and a null value unchecks all.
            for (var i = 0; i < _buttons.Count; i++)
            {
                var button = _buttons[i];

                var isSelected = false;
                if (newSelectedValue != null)
                {
                    isSelected = newSelectedValue.Equals(button.Value);
                }

                button.IsChecked = isSelected;
                if (isSelected)
                {
                    _selectedIndex = i;
                }
            }
            // Events fire only after all tabs are updated, the value events before the index
            // events.
            RaiseSelectedValueChanged();
            RaisePropertyChanged(nameof(SelectedValue));
            RaiseSelectedIndexChanged();
            RaisePropertyChanged(nameof(SelectedIndex));

        }

        void OnSelectedIndexChanged(int newSelectedIndex)
        {
            // Out-of-range indexes clear the selection. Example: with three tabs, 3 or -1 sets
            // SelectedValue to null, while 1 selects the second tab's Value and the index is then
            // recomputed from it.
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

        /// <summary>
        /// There is no equality check, so every set reruns UpdateLayout even when the value is
        /// unchanged.
        /// </summary>
        void OnLayoutSizePropertyChanged(ref int layoutSizeReference, int newLayoutSize)
        {
            layoutSizeReference = newLayoutSize;
            UpdateLayout();
        }
        
        void OnButtonTextSizeChanged(ref float textSizeReference, float newTextSize)
        {
            textSizeReference = newTextSize;
            UpdateButtons();
        }

        void OnButtonColorChanged(ref Color colorReference, Color newColorValue)
        {
            colorReference = newColorValue;
            UpdateButtons();
        }

        void OnBackgroundColorChanged(ref Color colorReference, Color newColorValue)
        {
            colorReference = newColorValue;
            UpdateNavigationButtonBackground();
        }


        /// <summary>
        /// Keeps the arrows in step with the scroll position, including scrolls started by the
        /// arrows themselves.
        /// </summary>
        void OnScrollViewChanged(object sender, EventArgs e)
        {
            UpdateNavigationButtonsVisibility();
        }

        #endregion

        #region Events

        void RaiseSelectedValueChanged()
        {
            SelectedValueChanged?.Invoke(this, EventArgs.Empty);
        }

        void RaiseSelectedIndexChanged()
        {
            SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Both arrows share this handler; the sender picks the direction, and the scroll view
        /// moves by one page.
        /// </summary>
        void OnNavButtonClicked(object sender, EventArgs e)
        {
            _scrollView.PageScroll(sender == _leftNavButton ? FocusSearchDirection.Left : FocusSearchDirection.Right);
        }
        #endregion

       

        #endregion

        /// <summary>
        /// Scrolls so the tab's X position within the group becomes the strip's left edge; the
        /// scroll view limits the offset near the end.
        /// </summary>
        public void ScrollToButton(NavigationBarButton button)
        {
            _scrollView.ScrollTo((int)button.GetX(), 0);
        }
    }
}
