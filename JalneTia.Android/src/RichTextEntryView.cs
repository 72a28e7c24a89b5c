/*
 * Hosts a rich-text editor page with a formatting toolbar and an optional text-assistant menu.
 * InitializeServices resolves the services first. InitializeContent then builds the editor and any
 * banners, and adds the toolbar only when the view model is enabled. Toolbar clicks send bold,
 * italic, size and color commands to the RichTextControl. The control reports its style state back
 * as JSON, and UpdateToolbarState maps that onto the buttons and the current size and color
 * fields. Assistant actions read the editor's selection or full content, send it to the text
 * assistant service, and write the response back into the editor while a busy indicator is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Mellatra.Core;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.CardView.Widget;
using CommunityToolkit.Maui.Markup;
using Microsoft.Maui.Devices;
using Newtonsoft.Json;
using Mellatra.Core.Infrastructure.Analytics;
using Mellatra.Core.Infrastructure.SharedPreferences.Interfaces;
using Mellatra.Core.Presentation.UserInterfaces.ActionSheets.Enumerations;
using Mellatra.Core.Presentation.UserInterfaces.ActionSheets.Interfaces;
using Mellatra.Core.Presentation.UserInterfaces.ActionSheets.Models;
using Mellatra.Core.Presentation.UserInterfaces.ActionSheets.Request;
using Mellatra.Core.Presentation.UserInterfaces.BusyIndicators.Interfaces;
using Mellatra.Core.Application.FeatureAccess.Interfaces;
using JalneTia.Common.Application.TextAssistant.Enums;
using JalneTia.Common.Application.TextAssistant.Interfaces;
using JalneTia.Common.Application.TextAssistant.Models;
using AColor = Android.Graphics.Color;

namespace JalneTia
{
    public class RichTextEntryView : ToolBarContentView<RichTextEntryViewModel>
    {
        /// <summary>
        /// These stay null until InitializeServices assigns them from the application container.
        /// </summary>
        IBusyIndicatorService _busyIndicatorService;
        IFeatureAccessService _featureAccessService;
        IActionSheetService _actionSheetService;
        ITextAssistantService _textAssistantService;
        IAnalytics _analytics;
        
        /// <summary>
        /// Both stay null for a read-only view, because SetupToolbar runs only when
        /// ViewModel.IsEnabled is true.
        /// </summary>
        LinearLayout _toolbarArea;
        FrameLayout _popUpArea;

        /// <summary>
        /// All six buttons are null when the view is not enabled. The text assistant button is also
        /// null when the assistant is unavailable. This is why UpdateToolbarState checks buttons
        /// for null before setting their state.
        /// </summary>
        ToggleButton _undoButton;
        ToggleButton _boldButton;
        ToggleButton _italicButton;
        ToggleButton _fontSizeButton;
        ToggleButton _fontColorButton;
        ToggleButton _textAssistantButton;

        /// <summary>
        /// Starts at zero and is then set from the size the editor reports or the slider sets.
        /// While it is zero, the slider opens at its minimum position.
        /// </summary>
        int _currentFontSize;
        AColor _currentFontColor = AColor.Black;
        /// <summary>
        /// A bold or italic click sets its flag, and the next matching entry in UpdateToolbarState
        /// clears it. That entry is skipped, so the state the click just flipped on the button is
        /// not overwritten.
        /// </summary>
        bool _toggleBoldByClick;
        bool _toggleItalicByClick;
        /// <summary>
        /// Bounds of the font size slider: it spans 48 - 8 = 40 steps, and each step adds one to
        /// the minimum size.
        /// </summary>
        static int MinFontSize = 8;
        static int MaxFontSize = 48;
        /// <summary>
        /// Horizontal margin applied to both sides of every toolbar button, converted from
        /// density-independent units to pixels once per instance.
        /// </summary>
        readonly int _buttonHorizontalPadding = GraphicsHelper.ConvertDipsToPixel(7f);
        /// <summary>
        /// Fallback used when an editor-reported size has a recognised unit but no digits to parse.
        /// </summary>
        static readonly int DefaultFontSize = 11;

        /// <summary>
        /// Each popup card is created on its button's click, and disposed and set to null when a
        /// touch lands outside it.
        /// </summary>
        CardView _fontSliderContainer;
        CardView _fontColorContainer;
        /// <summary>
        /// The palette button currently drawn with the selected border; clicking it again does
        /// nothing.
        /// </summary>
        FloatingActionButton _selectedColorButton;

        /// <summary>
        /// True only when the feature is enabled and both entity type and task context are set.
        /// Assistant code later reads both with .Value, and the assistant button and warning are
        /// created only when this holds.
        /// </summary>
        bool IsTextAssistantAvailable => _featureAccessService.IsRichTextAssistantAvailable() && ViewModel.TextAssistantEntityType != null && ViewModel.TextAssistantTaskContext != null;
        /// <summary>
        /// Supplied by the view model and used only by GenerateDescription.
        /// </summary>
        ITextAssistantDescriptionGenerator DescriptionGenerator => ViewModel.TextAssistantDescriptionGenerator;

        public RichTextEntryView(MainActivity mainActivity, RichTextEntryViewModel viewModel) : base(mainActivity, viewModel)
        {
        }

        /// <summary>
        /// An enabled view gets Done and Cancel buttons, a read-only one only a Back button. Cancel
        /// and Back both pop the page without calling ViewModel.Done.
        /// </summary>
        protected override void InitializeToolBar(ToolBar toolBar)
        {
            if (ViewModel.IsEnabled)
            {
                toolBar.RightView = new ToolBarButton(Context, SystemButtonType.Done, DoneButtonClicked);
                toolBar.LeftView = new ToolBarButton(Context, SystemButtonType.Cancel, () => PopFromWorkspace(true));
            }
            else
            {
                toolBar.LeftView = new ToolBarButton(Context, SystemButtonType.Back, () => PopFromWorkspace(true));
            }            
        }

        /// <summary>
        /// Async void because it is a toolbar button callback; ViewModel.Done runs only after
        /// FinishEditingAsync completes.
        /// </summary>
        async void DoneButtonClicked()
        {
            await RichTextEditor.FinishEditingAsync(); // Fixes a race condition that causes text to be sent before the last edits are saved to the editor
            ViewModel.Done();
        }

        /// <summary>
        /// Returns true only when four checks all pass: the manufacturer matches a fixed name
        /// ignoring case, the OS version is 13.0 or later, a specific keyboard package is among the
        /// installed input methods, and the user has not dismissed the banner. A missing preference
        /// counts as not dismissed. A null input method manager or list counts as the keyboard
        /// being absent.
        /// </summary>
        bool ShowSamsungKeyboardIssueBanner()
        {
            var sharedPreferencesService = AppContext.GetService<ISharedPreferencesService>();
            var samsungKeyboardInfoDismissed = sharedPreferencesService.GetBoolean("SamsungKeyboardInfoDismissed", "UserPreferences") ?? false;

            var manufacturer = Microsoft.Maui.Devices.DeviceInfo.Manufacturer;
            var androidVersion = Microsoft.Maui.Devices.DeviceInfo.Version;
            var inputMethodManager = (InputMethodManager)MainActivity.GetSystemService(Context.InputMethodService);
            var isManufacturerSamsung = manufacturer.Equals("samsung", StringComparison.OrdinalIgnoreCase);
            var isAndroidVersion13OrLater = androidVersion >= System.Version.Parse("13.0");
            var islatestKeyboardApp = inputMethodManager?.InputMethodList?.Any(inputMethod => inputMethod.PackageName == "com.samsung.android.honeyboard") ?? false;

            return isManufacturerSamsung && isAndroidVersion13OrLater && islatestKeyboardApp && !samsungKeyboardInfoDismissed;
        }

        /// <summary>
        /// Calls the base first, then resolves the services this view uses.
        /// </summary>
        protected override void InitializeServices()
        {
            base.InitializeServices();

            _busyIndicatorService = AppContext.GetService<IBusyIndicatorService>();
            _featureAccessService = AppContext.GetService<IFeatureAccessService>();
            _actionSheetService = AppContext.GetService<IActionSheetService>();
            _textAssistantService = AppContext.GetService<ITextAssistantService>();
            _analytics = AppContext.GetService<IAnalytics>();
        }

        protected override void InitializeContent(ContentHolder contentHolder)
        {
            // Inflated with no parent, so it only gets layout parameters from the container it is
            // later placed in.
            var view = (RelativeLayout)((LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.RichTextEntryView, null);

            // The assistant warning is added only when the assistant is available; its visibility
            // then follows ViewModel.IsTextAssistantGenerated.
            if (IsTextAssistantAvailable)
                view.FindViewById<FrameLayout>(Resource.Id.content).AddView(CreateTextAssistantWarning());
                
            var contentArea = view.FindViewById<FrameLayout>(Resource.Id.contentArea);
            contentArea.SetAutomationId("RichTextView");
            
            // The editor must exist before it is added to contentArea below, and before
            // SetupToolbar, whose button handlers call it.
            CreateRichTextEditor();

            if (ShowSamsungKeyboardIssueBanner()) 
            {
                var richTextEntryViewInfoArea = view.FindViewById<FrameLayout>(Resource.Id.richTextEntryViewInfoArea);
                var infoView = new InfoView(Context)
                {
                    InfoText = AppStrings.SamsungKeyboardIssueWarningMessage,
                    InfoLink = SupportHelper.GetArticleLink("15537010968601"),
                    InfoLinkText = AppStrings.LearnMore,
                    InfoTextColor = ColorHelper.WarningYellow,
                    InfoLinkColor = ColorHelper.WarningYellow,
                    InfoBackgroundColor = ColorHelper.WarningYellowTint
                };
                // Dismissing stores the same preference flag that the banner check reads, so the
                // banner stays hidden on later opens; it is also hidden at once.
                infoView.DismissAction = () =>
                {
                    var sharedPreferencesService = AppContext.GetService<ISharedPreferencesService>();
                    sharedPreferencesService.SetBoolean("SamsungKeyboardInfoDismissed", true, "UserPreferences");
                    
                    infoView.Visibility = ViewStates.Gone;
                };
                infoView.LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                richTextEntryViewInfoArea.AddView(infoView);
                richTextEntryViewInfoArea.Visibility = ViewStates.Visible;                
            }

            contentArea.AddView(RichTextEditor);
            
            // Read-only views get no formatting toolbar, which leaves every button field null.
            if (ViewModel.IsEnabled)
            {
                SetupToolbar();
                var toolbar = view.FindViewById<FrameLayout>(Resource.Id.toolbar);
                toolbar.AddView(_toolbarArea);
            }

            contentHolder.SetContentView(view);
        }

        private void SetupToolbar()
        {
            // Builds the toolbar strip and its pop-up area. Buttons are added in a fixed order:
            // undo, then the assistant button when available, then bold, italic, font size and
            // font color.
            _toolbarArea = (LinearLayout)((LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.RichTextEntryToolbar, null);
            var toolbarView = _toolbarArea.FindViewById<RelativeLayout>(Resource.Id.toolbarView);
            _popUpArea = _toolbarArea.FindViewById<FrameLayout>(Resource.Id.popUpArea);
            
            // A view inflated with a null parent has no layout parameters, so full width and
            // content height are supplied here.
            if (_toolbarArea.LayoutParameters == null)
            {
                _toolbarArea.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            }

            var toolbarContainer = toolbarView.FindViewById<LinearLayout>(Resource.Id.toolbarContainer);

            SetupUndoButton();
            toolbarContainer.AddView(_undoButton);

            if (IsTextAssistantAvailable)
            {
                SetupTextAssistantButton();
                toolbarContainer.AddView(_textAssistantButton);
            }

            SetupBoldButton();
            toolbarContainer.AddView(_boldButton);

            SetupItalicButton();
            toolbarContainer.AddView(_italicButton);

            SetupFontSizeButton();
            toolbarContainer.AddView(_fontSizeButton);

            SetupFontColorButton();
            toolbarContainer.AddView(_fontColorButton);
        }

        void SetupUndoButton()
        {
            _undoButton = new ToggleButton(Context);
            _undoButton.Icon = ImageSourceHelper.UndoIcon.ToBitmapDrawable(Context);
            // A named handler rather than a lambda, so Dispose can detach it.
            _undoButton.Click += OnUndoTapped;
            _undoButton.SetMargins(_buttonHorizontalPadding, 0, _buttonHorizontalPadding, 0);
            _undoButton.SetAutomationId("UndoButton");
        }

        void SetupTextAssistantButton()
        {
            _textAssistantButton = new ToggleButton(Context);

            var enabledIcon = ImageSourceHelper.SparkleIcon.ToBitmapDrawable(Context);
            enabledIcon.Gravity = GravityFlags.Center;
            var disabledIcon = ImageSourceHelper.SparkleDisabledIcon.ToBitmapDrawable(Context);
            disabledIcon.Gravity = GravityFlags.Center;

            // The enabled and disabled states show different sparkle icons. The enabled state
            // follows ViewModel.IsTextAssistantButtonEnabled through the one-way binding below.
            var selectorDrawable = new StateListDrawable();
            selectorDrawable.AddState(new int[] { Android.Resource.Attribute.StateEnabled }, enabledIcon);
            selectorDrawable.AddState(new int[] { -Android.Resource.Attribute.StateEnabled }, disabledIcon);
            _textAssistantButton.Background = selectorDrawable;

            _textAssistantButton.LegacyBindings.Add("Enabled", ViewModel, nameof(ViewModel.IsTextAssistantButtonEnabled), LegacyBindingMode.OneWay, null, null);

            // Opens the assistant menu; its options are rebuilt on every tap from the current view
            // model state.
            _textAssistantButton.Click += async (sender, args) =>
            {
                await ShowActionSheet();
            };

            _textAssistantButton.SetMargins(_buttonHorizontalPadding, 0, _buttonHorizontalPadding, 0);
            _textAssistantButton.SetAutomationId("TextAssistantButton");
        }

        void SetupBoldButton()
        {
            _boldButton = new ToggleButton(Context);
            _boldButton.Icon = ImageSourceHelper.BoldIcon.ToBitmapDrawable(Context);
            _boldButton.Click += (sender, args) =>
            {
                // The button is flipped locally before the editor reacts. The click flag makes
                // UpdateToolbarState skip the next bold entry, so this flip is kept.
                _boldButton.IsToggled = !_boldButton.IsToggled;
                _toggleBoldByClick = true;
                RichTextEditor.ToggleBold();
            };
            _boldButton.SetMargins(_buttonHorizontalPadding, 0, _buttonHorizontalPadding, 0);
            _boldButton.SetAutomationId("BoldButton");
        }

        void SetupItalicButton()
        {
            _italicButton = new ToggleButton(Context);
            _italicButton.Icon = ImageSourceHelper.ItalicsIcon.ToBitmapDrawable(Context);
            _italicButton.Click += (sender, args) =>
            {
                // Same scheme as bold, using the italic click flag.
                _italicButton.IsToggled = !_italicButton.IsToggled;
                _toggleItalicByClick = true;
                RichTextEditor.ToggleItalic();
            };
            _italicButton.SetMargins(_buttonHorizontalPadding, 0, _buttonHorizontalPadding, 0);
            _italicButton.SetAutomationId("ItalicButton");
        }

        void SetupFontSizeButton()
        {
            _fontSizeButton = new ToggleButton(Context);
            _fontSizeButton.Icon = ImageSourceHelper.FontSizeIcon.ToBitmapDrawable(Context);
            _fontSizeButton.Click += (sender, args) =>
            {
                // Each click inflates a new popup and subscribes a dismiss handler; the popup
                // closes only through FontSliderCheckForDismiss.
                _fontSizeButton.IsToggled = true;

                //Create the RelativeLayout for the container 
                _fontSliderContainer = (CardView)((LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.FontSizePopUp, null);
                _fontSliderContainer.Elevation = 10f;
                _fontSliderContainer.SetCardBackgroundColor(ColorHelper.Paper);

                var smallSizeIcon = _fontSliderContainer.FindViewById<ImageView>(Resource.Id.smallSizeIcon);
                smallSizeIcon.SetImageDrawable(ImageSourceHelper.SmallFontSizeIcon.ToBitmapDrawable(Context));

                var largeSizeIcon = _fontSliderContainer.FindViewById<ImageView>(Resource.Id.largeSizeIcon);
                largeSizeIcon.SetImageDrawable(ImageSourceHelper.LargeFontSizeIcon.ToBitmapDrawable(Context));

                var fontSizeSlider = _fontSliderContainer.FindViewById<AppCompatSeekBar>(Resource.Id.fontSizeSlider);
                fontSizeSlider.SetAutomationId("FontSlider");
                // The slider reports an offset from the minimum size. A current size of 11 opens
                // at progress 3, and dragging to 28 sets size 36. A size below 8, including the
                // initial zero, opens at 0.
                fontSizeSlider.Max = MaxFontSize - MinFontSize;
                fontSizeSlider.Progress = Math.Max(_currentFontSize - MinFontSize, 0);
                fontSizeSlider.ProgressChanged += (o, eventArgs) =>
                {
                    // Each slider move applies the size to the editor immediately and stores it
                    // for the next time the popup opens.
                    _currentFontSize = eventArgs.Progress + MinFontSize;
                    RichTextEditor.SetFontSize(_currentFontSize);
                };

                // Pop up area covers whole page, check for touch events in it to check if we should close pop up 
                ContentHolder.TouchOccurredInContentArea += FontSliderCheckForDismiss;

                _popUpArea.AddView(_fontSliderContainer);
            };
            _fontSizeButton.SetMargins(_buttonHorizontalPadding, 0, _buttonHorizontalPadding, 0);
            _fontSizeButton.SetAutomationId("FontSizeButton");
        }

        /// <summary>
        /// Only a touch-down outside the popup's global visible rectangle closes it; touches
        /// inside, moves and ups are ignored. Closing unsubscribes this handler first, untoggles
        /// the button, then removes, disposes and clears the card, so a later click builds a fresh
        /// popup.
        /// </summary>
        void FontSliderCheckForDismiss(MotionEvent touchEvent)
        {
            if (touchEvent.Action == MotionEventActions.Down)
            {
                Rect containerRect = new Rect();
                var visible = _fontSliderContainer.GetGlobalVisibleRect(containerRect);
                if (visible && containerRect != null && !containerRect.Contains((int)touchEvent.RawX, (int)touchEvent.RawY))
                {
                    ContentHolder.TouchOccurredInContentArea -= FontSliderCheckForDismiss;
                    _fontSizeButton.IsToggled = false;
                    _fontSliderContainer.RemoveFromParent();
                    _fontSliderContainer.Dispose();
                    _fontSliderContainer = null;
                }
            }
        }

        void SetupFontColorButton()
        {
            _fontColorButton = new ToggleButton(Context);
            _fontColorButton.Icon = ImageSourceHelper.FontColorIcon.ToBitmapDrawable(Context);
            _fontColorButton.Click += (sender, args) =>
                {
                    // Mirrors the font size popup: each click builds a fresh palette card, which
                    // FontColorCheckForDismiss closes.
                    _fontColorButton.IsToggled = true;

                    //Create the RelativeLayout for the container 
                    _fontColorContainer = (CardView)((LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.FontColorPopUp, null);
                    _fontColorContainer.Elevation = 10f;
                    _fontColorContainer.SetCardBackgroundColor(ColorHelper.Paper);

                    // SetupColorButton gives each palette entry its color and click behaviour; the
                    // entry matching _currentFontColor starts selected.
                    var color_black = _fontColorContainer.FindViewById<FloatingActionButton>(Resource.Id.color_black);
                    SetupColorButton(color_black, new AColor(0, 0, 0));

                    var color_white = _fontColorContainer.FindViewById<FloatingActionButton>(Resource.Id.color_white);
                    SetupColorButton(color_white, new AColor(255, 255, 255));

                    var color_green = _fontColorContainer.FindViewById<FloatingActionButton>(Resource.Id.color_green);
                    SetupColorButton(color_green, new AColor(42, 194, 107));

                    var color_yellow = _fontColorContainer.FindViewById<FloatingActionButton>(Resource.Id.color_yellow);
                    SetupColorButton(color_yellow, new AColor(241, 196, 16));

                    var color_red = _fontColorContainer.FindViewById<FloatingActionButton>(Resource.Id.color_red);
                    SetupColorButton(color_red, new AColor(224, 62, 45));

                    var color_purple = _fontColorContainer.FindViewById<FloatingActionButton>(Resource.Id.color_purple);
                    SetupColorButton(color_purple, new AColor(185, 106, 217));

                    var color_blue = _fontColorContainer.FindViewById<FloatingActionButton>(Resource.Id.color_blue);
                    SetupColorButton(color_blue, new AColor(53, 152, 219));

                    color_black.SetAutomationId("BlackButton");
                    color_white.SetAutomationId("WhiteButton");
                    color_green.SetAutomationId("GreenButton");
                    color_yellow.SetAutomationId("YellowButton");
                    color_red.SetAutomationId("RedButton");
                    color_purple.SetAutomationId("PurpleButton");
                    color_blue.SetAutomationId("BlueButton");

                    // Pop up area covers whole page, check for touch events in it to check if we should close pop up 
                    ContentHolder.TouchOccurredInContentArea += FontColorCheckForDismiss;

                    _popUpArea.AddView(_fontColorContainer);
                };
            _fontColorButton.SetMargins(_buttonHorizontalPadding, 0, _buttonHorizontalPadding, 0);
            _fontColorButton.SetAutomationId("FontColorButton");
        }

        /// <summary>
        /// Sets the palette button's fill and unselected border. A click applies the color to the
        /// editor, moves the selected border from the previous button, and tints the toolbar color
        /// icon with the chosen color.
        /// </summary>
        void SetupColorButton(FloatingActionButton button, AColor color)
        {
            button.ColorNormal = color;
            button.BorderWidth = 4;
            var unselectedColor = ColorHelper.Aluminium;
            button.BorderColor = unselectedColor;
            button.UpdateColors();

            var selectedColor = ColorHelper.DuctTape;

            button.Click += (sender, args) =>
            {
                // Clicking the current button again is a no-op, so the editor gets no repeated
                // color command.
                if (button == _selectedColorButton)
                    return;

                _currentFontColor = color;

                if (_selectedColorButton != null)
                {
                    _selectedColorButton.BorderColor = unselectedColor;
                }

                _selectedColorButton = button;
                _selectedColorButton.BorderColor = selectedColor;

                RichTextEditor.SetFontColor(color);
                
                // Mutate stops the tint from being shared with other drawables made from the same
                // icon source. SrcIn paints the icon's opaque pixels in the chosen color.
                var buttonColor = (BitmapDrawable)_fontColorButton.Icon;
                buttonColor.Mutate().SetColorFilter(color, PorterDuff.Mode.SrcIn);
                _fontColorButton.Icon = buttonColor;
            };

            // Runs at setup, not on click: when the palette opens, it marks the button matching
            // the editor's current color as selected.
            if (_currentFontColor.Equals(color))
            {
                _selectedColorButton = button;
                _selectedColorButton.BorderColor = selectedColor;
            }
        }

        /// <summary>
        /// Same dismiss rules as FontSliderCheckForDismiss, applied to the color palette card.
        /// </summary>
        void FontColorCheckForDismiss(MotionEvent touchEvent)
        {
            if (touchEvent.Action == MotionEventActions.Down)
            {
                Rect containerRect = new Rect();
                var visible = _fontColorContainer.GetGlobalVisibleRect(containerRect);
                if (visible && containerRect != null && !containerRect.Contains((int)touchEvent.RawX, (int)touchEvent.RawY))
                {
                    ContentHolder.TouchOccurredInContentArea -= FontColorCheckForDismiss;
                    _fontColorButton.IsToggled = false;
                    _fontColorContainer.RemoveFromParent();
                    _fontColorContainer.Dispose();
                    _fontColorContainer = null;
                }
            }
        }

        /// <summary>
        /// The warning's Visibility is bound one-way to ViewModel.IsTextAssistantGenerated through
        /// a boolean converter, so it follows assistant output and undo.
        /// </summary>
        InfoView CreateTextAssistantWarning()
        {
            var warning = new InfoView(Context)
            {
                InfoText = AppStrings.TextAssistantWarningHtml,
                IsHtmlInfoText = true,
                Image = ImageSourceHelper.CircleSparkleIcon
            };

            warning.LegacyBindings.Add("Visibility", ViewModel, nameof(ViewModel.IsTextAssistantGenerated), LegacyBindingMode.OneWay, new ViewStatesFromBooleanConverter(), null);

            return warning;
        }

        public RichTextControl RichTextEditor { get; set; }

        void CreateRichTextEditor()
        {
            // Create new control
            RichTextEditor = new RichTextControl(Context, ViewModel.IsEnabled)
            {
                IsEmail = ViewModel.IsEmail,
                HtmlDocumentEnabled = ViewModel.HtmlDocumentEnabled
            };

            // Set Initial text
            RichTextEditor.SetInitialText(ViewModel.Text);

            // Callback when text in editor is changes
            RichTextEditor.ContentHasChanged += (sender, s) =>
            {
                // Every content change the editor reports replaces ViewModel.Text, so the view
                // model holds the latest editor content.
                ViewModel.Text = s;
            };

            // Callback when any styles change in editor.
            RichTextEditor.ToolbarHasChanged += (sender, content) =>
            {
                // The style report is handled on the main thread because UpdateToolbarState
                // changes toolbar button state.
                ServiceManager.ThreadingService.InvokeOnMainThread(() => 
                {
                    UpdateToolbarState(content);
                });
            };

            RichTextEditor.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
        }

        /// <summary>
        /// Expects a JSON array of style entries, each with a name, a state and a value. Only four
        /// names are handled; any other entry is ignored.
        /// </summary>
        private void UpdateToolbarState(string toolbarState)
        {
            var deserializedToolbarState = JsonConvert.DeserializeObject<RichTextToolbarState[]>(toolbarState);

            foreach (var style in deserializedToolbarState)
            {
                switch (style.Name)
                {
                    case "bold":
                        // A set click flag skips exactly one bold entry and then clears itself,
                        // keeping the click's local toggle.
                        if (_toggleBoldByClick)
                        {
                            _toggleBoldByClick = false;
                            break;
                        }

                        // Buttons are null for a read-only view, and the reported state is then
                        // dropped.
                        if (_boldButton != null)
                            _boldButton.IsToggled = style.State;
                        break;
                    case "italic":
                        if (_toggleItalicByClick)
                        {
                            _toggleItalicByClick = false;
                            break;
                        }

                        if (_italicButton != null)
                            _italicButton.IsToggled = style.State;
                        break;
                    case "fontsizeselect":
                        var value = (string)style.Value;
                        // Only sizes ending in pt, sp or px are used; other units leave the
                        // current size unchanged.
                        if (!(value.EndsWith("pt") || value.EndsWith("sp") || value.EndsWith("px")))
                            break;

                        // The first run of digits is taken: 14pt gives 14 and 12.5pt gives 12. If
                        // a value has the unit but no digits, the match is empty, parsing fails
                        // and the size becomes 11.
                        var valueInt = int.TryParse(Regex.Match(value, @"\d+").Value, out var outInt) ? outInt : DefaultFontSize;
                        _currentFontSize = valueInt;
                        break;
                    case "forecolor":
                        // Turns an rgb(...) string into three channel strings. rgb(10, 20, 30)
                        // loses the closing parenthesis, then its leading r, g, b and (
                        // characters, and splits into 10, 20 and 30. Any form that does not give
                        // exactly three parts, such as a hex value or a four-part rgba, is
                        // skipped.
                        var valuesRGB = ((string)style.Value).TrimEnd(')').TrimStart("rgb(".ToCharArray()).Split(',');
                        if (valuesRGB.Length != 3)
                            break;

                        var red = Convert.ToInt32(valuesRGB[0]);
                        var green = Convert.ToInt32(valuesRGB[1]);
                        var blue = Convert.ToInt32(valuesRGB[2]);

                        // Stored so the palette can preselect the matching button the next time it
                        // opens.
                        _currentFontColor = new AColor(red, green, blue);

                        if (_fontColorButton != null)
                        {
                            var buttonColor = (BitmapDrawable)_fontColorButton.Icon;
                            buttonColor.Mutate().SetColorFilter(_currentFontColor, PorterDuff.Mode.SrcIn);
                            _fontColorButton.Icon = buttonColor;
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Undo also clears the assistant-generated flag, which hides the warning through its
        /// binding.
        /// </summary>
        void OnUndoTapped(object sender, EventArgs e)
        {
            ViewModel.IsTextAssistantGenerated = false;
            RichTextEditor.Undo();
        }

        /// <summary>
        /// Shows the assistant menu built by GetTextAssistantActionSheetOptions; each chosen option
        /// runs its own async action.
        /// </summary>
        async Task ShowActionSheet()
        {
            var showActionSheetRequest = new ShowActionSheetRequest()
            {
                Title = AppStrings.TextAssistantName,
                Options = GetTextAssistantActionSheetOptions()
            };
            await _actionSheetService.ShowAsync(showActionSheetRequest);
        }

        /// <summary>
        /// The generate option appears only when ViewModel.CanGenerateDescription is true, and the
        /// six writing options only when the view model reports text. When neither holds, an empty
        /// option list is shown.
        /// </summary>
        List<ActionSheetOption> GetTextAssistantActionSheetOptions()
        {
            var options = new List<ActionSheetOption>();

            if (ViewModel.CanGenerateDescription)
            {
                options.Add(new ActionSheetOption(AppStrings.TextAssistantGenerateDescription, async () =>
                    await GenerateDescription(), ActionSheetOptionType.Other));
            }

            if (ViewModel.HasText)
            {  
                options.Add(new ActionSheetOption(AppStrings.TextAssistantImproveWriting, async () =>
                    await ImproveWriting(ImproveWritingShortcut.ImproveWriting), ActionSheetOptionType.Other));
                options.Add(new ActionSheetOption(AppStrings.TextAssistantFixSpellingGrammar, async () =>
                    await ImproveWriting(ImproveWritingShortcut.SpellingGrammar), ActionSheetOptionType.Other));
                options.Add(new ActionSheetOption(AppStrings.TextAssistantImproveFormat, async () =>
                    await ImproveWriting(ImproveWritingShortcut.Format), ActionSheetOptionType.Other));
                options.Add(new ActionSheetOption(AppStrings.TextAssistantSummarise, async () =>
                    await ImproveWriting(ImproveWritingShortcut.Summarise), ActionSheetOptionType.Other));                
                options.Add(new ActionSheetOption(AppStrings.TextAssistantElaborate, async () =>
                    await ImproveWriting(ImproveWritingShortcut.Elaborate), ActionSheetOptionType.Other));                
                options.Add(new ActionSheetOption(AppStrings.TextAssistantChangeToneToProfessional, async () =>
                    await ImproveWriting(ImproveWritingShortcut.ToneProfessional), ActionSheetOptionType.Other));   
            }

            return options;
        }

        /// <summary>
        /// Works on the selection when there is one, otherwise on the whole content. The analytics
        /// event is sent before the busy indicator appears. A null result leaves the editor and the
        /// generated flag unchanged.
        /// </summary>
        async Task ImproveWriting(ImproveWritingShortcut shortcut)
        {
            _textAssistantService.SendImproveWritingAnalyticsEvent(shortcut, ViewModel.TextAssistantEntityType.Value, ViewModel.TextAssistantTaskContext.Value);
            
            await _busyIndicatorService.ShowAsync(AppStrings.TextAssistantGenerating);

            try
            {
                var selectedText = await RichTextEditor.GetSelectedContentAsync();
                // With an empty selection, the whole document is sent and all text replaced;
                // otherwise only the selected part is sent and replaced.
                if (string.IsNullOrEmpty(selectedText))
                {
                    var text = await RichTextEditor.GetAllContentAsync(); 
                    var result = await _textAssistantService.ImproveAsync(CreateImproveWritingRequest(shortcut, text));

                    if (result is not null)
                    {
                        await RichTextEditor.ReplaceTextAsync(result.Response);
                        ViewModel.IsTextAssistantGenerated = true;
                    }
                }
                else
                {
                    var result = await _textAssistantService.ImproveAsync(CreateImproveWritingRequest(shortcut, selectedText));
                    if (result is not null)
                    {
                        await RichTextEditor.ReplaceSelectedContentAsync(result.Response);
                        ViewModel.IsTextAssistantGenerated = true;
                    }
                }
            }
            finally
            {
                // The busy indicator is hidden even if an awaited call throws.
                await _busyIndicatorService.HideAsync();
            }
        }

        /// <summary>
        /// The editor text goes into the request's Context property. Entity type and task context
        /// come from the view model and must be non-null here.
        /// </summary>
        ImproveWritingRequest CreateImproveWritingRequest(ImproveWritingShortcut shortcut, string content)
        {
            return new ImproveWritingRequest
            {
                Context = content,
                EntityType = ViewModel.TextAssistantEntityType.Value,
                TaskContext = ViewModel.TextAssistantTaskContext.Value,
                Shortcut = shortcut
            };
        }

        /// <summary>
        /// Saves through the description generator first. If Save reports failure, no analytics
        /// event is sent, no busy indicator is shown and the text stays as it is. A non-null result
        /// replaces all editor text.
        /// </summary>
        async Task GenerateDescription()
        {
            if(!await DescriptionGenerator.Save())
                return;

            _textAssistantService.SendGenerateDescriptionAnalyticsEvent(ViewModel.TextAssistantEntityType.Value, ViewModel.TextAssistantTaskContext.Value);
            
            await _busyIndicatorService.ShowAsync(AppStrings.TextAssistantGenerating);

            try
            {
                var result = await DescriptionGenerator.GenerateDescription();

                if (result is not null)
                {
                    await RichTextEditor.ReplaceTextAsync(result.Response);
                    ViewModel.IsTextAssistantGenerated = true;
                }
            }
            finally
            {
                // As with ImproveWriting, the busy indicator is hidden even if an earlier call
                // throws.
                await _busyIndicatorService.HideAsync();
            }
        }

        /// <summary>
        /// When disposing, detaches the undo handler and disposes the undo button; the base class
        /// Dispose runs in every case.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_undoButton != null)
                {
                    _undoButton.Click -= OnUndoTapped;
                    _undoButton.Dispose();
                    _undoButton = null;
                }
            }
            base.Dispose(disposing);
        }
    }
}
