/*
 * Hosts a rich text editor for a view model's text, with an optional formatting toolbar. When the
 * view model is enabled, the screen gets Done and Cancel plus undo, bold, italic, font size and
 * font color buttons whose clicks call into the editor; when it is disabled, only Back is shown
 * and the formatting toolbar is never built. Edits flow back through the editor's
 * ContentHasChanged event into ViewModel.Text. The editor reports its formatting state as JSON,
 * which UpdateToolbarState applies to the buttons on the main thread. The size and color buttons
 * open pop-up cards in a shared area that close when a touch lands outside them.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.CardView.Widget;
using Newtonsoft.Json;

namespace JalneTia
{
	public class RichTextEntryView : ToolBarContentView<RichTextEntryViewModel>
	{
		/// <summary>
		/// Built only when the view model is enabled; in read-only mode it and every button field
		/// stay null, which is why later code checks the buttons for null.
		/// </summary>
		private LinearLayout _toolbarArea;
		/// <summary>
		/// Shared container inside the options toolbar that receives the font size slider card and
		/// the color picker card.
		/// </summary>
		private FrameLayout _popUpArea;

		public RichTextControl RichTextEditor { get; set; }

		private ToggleButton _undoButton;
		private ToggleButton _boldButton;
		private ToggleButton _italicButton;
		private ToggleButton _fontSizeButton;
		private ToggleButton _fontColorButton;

		/// <summary>
		/// Whole font size last reported by the editor or chosen on the slider; it is 0 until
		/// either happens, and the slider treats that as the minimum of 8.
		/// </summary>
		private int _currentFontSize;
		/// <summary>
		/// Lets the picker highlight the matching swatch when it opens; black until the editor
		/// reports a color or a swatch is tapped.
		/// </summary>
		private Color _currentFontColor = Color.Black;
		/// <summary>
		/// Set when the bold button flips itself locally, so UpdateToolbarState skips the editor's
		/// next bold entry once instead of setting the button again.
		/// </summary>
		private bool _toggleBoldByClick;
		/// <summary>
		/// Same one-shot skip as the bold flag, for the italic button.
		/// </summary>
		private bool _toggleItalicByClick;

		/// <summary>
		/// Slider bounds: with 8 and 48 the seek bar runs from 0 to 40, one size unit per step.
		/// </summary>
		private static int MinFontSize = 8;
		private static int MaxFontSize = 48;
		/// <summary>
		/// Seven dips converted to pixels, used as both the left and the right margin of every
		/// formatting button.
		/// </summary>
		private int _buttonHorizontalPadding = GraphicsHelper.ConvertDipsToPixel(7);

		public RichTextEntryView(MainActivity mainActivity, RichTextEntryViewModel viewModel) : base(mainActivity, viewModel)
		{
		}

		/// <summary>
		/// Enabled views offer Done, which saves, and Cancel, which leaves without calling Done;
		/// read-only views get only Back.
		/// </summary>
		protected override void InitializeToolBar(ToolBar toolBar)
		{
			if(ViewModel.IsEnabled)
			{
				toolBar.RightView = new ToolBarButton(Context, SystemButtonType.Done, DoneButtonClicked);
				toolBar.LeftView = new ToolBarButton(Context, SystemButtonType.Cancel, () => PopFromWorkspace());
			}
			else 
			{
				toolBar.LeftView = new ToolBarButton(Context, SystemButtonType.Back, () => PopFromWorkspace());
			}
		}

		private async void DoneButtonClicked()
		{
			// Need to grab content directly from the editor before closing it
			await RichTextEditor.GetEditorContent();
			ViewModel.Done();
		}

		protected override void InitializeContent(ContentHolder contentHolder)
		{
			var rootView = (RelativeLayout) LayoutInflater.From(Context).Inflate(Resource.Layout.RichTextEntryView, null);

			// The editor must exist before it is added to the layout below and before any toolbar
			// button can call into it.
			CreateRichTextEditor();

			var editorLayout = rootView.FindViewById<FrameLayout>(Resource.Id.rootView);
			editorLayout.AddView(RichTextEditor);

			if(ViewModel.IsEnabled)
			{
				SetupToolbar();

				var toolbarLayout = rootView.FindViewById<FrameLayout>(Resource.Id.toolbarLayout);
				toolbarLayout.AddView(_toolbarArea);
			}

			contentHolder.SetContentView(rootView);
		}

		private void SetupToolbar()
		{
			_toolbarArea = (LinearLayout)LayoutInflater.From(Context).Inflate(Resource.Layout.RichTextEntryOptionsToolbar, null);
			var toolbar = _toolbarArea.FindViewById<RelativeLayout>(Resource.Id.toolbar);
			_popUpArea = _toolbarArea.FindViewById<FrameLayout>(Resource.Id.popUpArea);

			// It seems like the root LinearLayout need to have more than just MATCH_PARENT here for some reason
			if (_toolbarArea.LayoutParameters == null)
			{
				_toolbarArea.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			}

			var toolbarButtonsArea = (ViewGroup)toolbar.FindViewById<LinearLayout>(Resource.Id.buttonsArea);

			// Each button is created before it is added, and the order of these adds sets their
			// order in the buttons area.
			SetupUndoButton();
			toolbarButtonsArea.AddView(_undoButton);

			SetupBoldButton();
			toolbarButtonsArea.AddView(_boldButton);

			SetupItalicButton();
			toolbarButtonsArea.AddView(_italicButton);

			SetupFontSizeButton();
			toolbarButtonsArea.AddView(_fontSizeButton);

			SetupFontColorButton();
			toolbarButtonsArea.AddView(_fontColorButton);
		}

		private void SetupUndoButton()
		{
			_undoButton = new ToggleButton(Context);
			_undoButton.Icon = ImageSourceHelper.UndoIcon.ToBitmapDrawable(Context);

			_undoButton.Click += (sender, args) =>
			{
				RichTextEditor.Undo();
			};

			_undoButton.SetMargins(_buttonHorizontalPadding, 0, _buttonHorizontalPadding, 0);
		}

		private void SetupBoldButton()
		{
			_boldButton = new ToggleButton(Context);
			_boldButton.Icon = ImageSourceHelper.BoldIcon.ToBitmapDrawable(Context);

			_boldButton.Click += (sender, args) =>
			{
				// The button flips at once so the user sees the change immediately, and the flag
				// tells UpdateToolbarState to ignore the editor's next bold report.
				_boldButton.IsToggled = !_boldButton.IsToggled;
				_toggleBoldByClick = true;
				RichTextEditor.ToggleBold();
			};

			_boldButton.SetMargins(_buttonHorizontalPadding, 0, _buttonHorizontalPadding, 0);
		}

		private void SetupItalicButton()
		{
			_italicButton = new ToggleButton(Context);
			_italicButton.Icon = ImageSourceHelper.ItalicsIcon.ToBitmapDrawable(Context);

			_italicButton.Click += (sender, args) =>
			{
				_italicButton.IsToggled = !_italicButton.IsToggled;
				_toggleItalicByClick = true;
				RichTextEditor.ToggleItalic();
			};

			_italicButton.SetMargins(_buttonHorizontalPadding, 0, _buttonHorizontalPadding, 0);
		}

		private void SetupFontSizeButton()
		{
			_fontSizeButton = new ToggleButton(Context);
			_fontSizeButton.Icon = ImageSourceHelper.FontSizeIcon.ToBitmapDrawable(Context);

			_fontSizeButton.Click += (sender, args) =>
			{
				// Stays toggled while the slider card is open; FontSliderCheckForDismiss clears
				// it.
				_fontSizeButton.IsToggled = true;

				// A new card is inflated on every click, and it is disposed when dismissed.
				_fontSliderContainer = (CardView)LayoutInflater.From(Context).Inflate(Resource.Layout.RichTextEntryFontSlider, null);
				_fontSliderContainer.Elevation = 10;
				_fontSliderContainer.SetCardBackgroundColor(ColorHelper.Paper);

				var smallTextIcon = _fontSliderContainer.FindViewById<ImageView>(Resource.Id.smallTextIcon);
				smallTextIcon.SetImageDrawable(ImageSourceHelper.SmallFontSizeIcon.ToBitmapDrawable(Context));

				var largeTextIcon = _fontSliderContainer.FindViewById<ImageView>(Resource.Id.largeTextIcon);
				largeTextIcon.SetImageDrawable(ImageSourceHelper.LargeFontSizeIcon.ToBitmapDrawable(Context));

				var slider = _fontSliderContainer.FindViewById<AppCompatSeekBar>(Resource.Id.slider);
				slider.Max = MaxFontSize - MinFontSize;
				// A size of 14 puts the thumb at 6; the initial size of 0 would give -6, so it is
				// clamped to 0.
				slider.Progress = Math.Max(_currentFontSize - MinFontSize, 0);
				// The handler is attached after Progress is set, so placing the thumb sends
				// nothing to the editor; dragging to 10 sends size 18.
				slider.ProgressChanged += (o, eventArgs) =>
				{
					_currentFontSize = eventArgs.Progress + MinFontSize;
					RichTextEditor.SetFontSize(_currentFontSize);
				};

				// Touches anywhere in the content area are watched so the card can close on a tap
				// outside it.
				ContentHolder.TouchOccurredInContentArea += FontSliderCheckForDismiss;

				_popUpArea.AddView(_fontSliderContainer);
			};

			_fontSizeButton.SetMargins(_buttonHorizontalPadding, 0, _buttonHorizontalPadding, 0);
		}

        /// <summary>
        /// Only a finger-down outside the card's visible rectangle closes it: the handler
        /// unsubscribes itself, untoggles the size button, then detaches, disposes and clears the
        /// card.
        /// </summary>
        private void FontSliderCheckForDismiss(MotionEvent touchEvent)
        {
            if (touchEvent.Action == MotionEventActions.Down)
            {
                Rect outRect = new Rect();
                // If the card is not visible, GetGlobalVisibleRect returns false and the card
                // stays open.
                if (_fontSliderContainer.GetGlobalVisibleRect(outRect) && outRect != null && !outRect.Contains((int)touchEvent.RawX, (int)touchEvent.RawY))
                {
                    ContentHolder.TouchOccurredInContentArea -= FontSliderCheckForDismiss;
                    _fontSizeButton.IsToggled = false;
                    _fontSliderContainer.RemoveFromParent();
                    _fontSliderContainer.Dispose();
                    _fontSliderContainer = null;
                }
            }
        }

        /// <summary>
        /// The open pop-up cards; each is null while closed.
        /// </summary>
        CardView _fontSliderContainer;
        CardView _fontColorContainer;
        /// <summary>
        /// The swatch whose border marks the current color; only one holds the selected border at a
        /// time.
        /// </summary>
        FloatingActionButton _selectedColorButton;
		private void SetupFontColorButton()
		{
			_fontColorButton = new ToggleButton(Context);
			_fontColorButton.Icon = ImageSourceHelper.FontColorIcon.ToBitmapDrawable(Context);

			_fontColorButton.Click += (sender, args) =>
			{
				_fontColorButton.IsToggled = true;

				_fontColorContainer = (CardView)LayoutInflater.From(Context).Inflate(Resource.Layout.RichTextEntryColorPicker, null);
				_fontColorContainer.Elevation = 10;
				_fontColorContainer.SetCardBackgroundColor(ColorHelper.Paper);

				// Each swatch is bound to a fixed RGB color, which it sends to the editor when
				// tapped.
				var blackColorButton = _fontColorContainer.FindViewById<FloatingActionButton>(Resource.Id.blackButton);
				SetupColorButton(blackColorButton, new Color(0, 0, 0));

				var whiteColorButton = _fontColorContainer.FindViewById<FloatingActionButton>(Resource.Id.whiteButton);
				SetupColorButton(whiteColorButton, new Color(255, 255, 255));

				var greenColorButton = _fontColorContainer.FindViewById<FloatingActionButton>(Resource.Id.greenButton);
				SetupColorButton(greenColorButton, new Color(42, 194, 107));

				var yellowColorButton = _fontColorContainer.FindViewById<FloatingActionButton>(Resource.Id.yellowButton);
				SetupColorButton(yellowColorButton, new Color(241, 196, 16));

				var redColorButton = _fontColorContainer.FindViewById<FloatingActionButton>(Resource.Id.redButton);
				SetupColorButton(redColorButton, new Color(224, 62, 45));

				var purpleColorButton = _fontColorContainer.FindViewById<FloatingActionButton>(Resource.Id.purpleButton);
				SetupColorButton(purpleColorButton, new Color(185, 106, 217));

				var blueColorButton = _fontColorContainer.FindViewById<FloatingActionButton>(Resource.Id.blueButton);
				SetupColorButton(blueColorButton, new Color(53, 152, 219));

				ContentHolder.TouchOccurredInContentArea += FontColorCheckForDismiss;

				_popUpArea.AddView(_fontColorContainer);
			};

			_fontColorButton.SetMargins(_buttonHorizontalPadding, 0, _buttonHorizontalPadding, 0);
		}

		/// <summary>
		/// Gives a swatch its fill and a border 4 wide in the unselected color, then wires its
		/// click to make that color current.
		/// </summary>
		private void SetupColorButton(FloatingActionButton button, Color color)
		{
			button.ColorNormal = color;
			button.BorderWidth = 4;
			var unselectedColor = ColorHelper.Aluminium;
			button.BorderColor = unselectedColor;
			button.UpdateColors();
			var selectedColor = ColorHelper.DuctTape;

			// Tapping the swatch that is already selected does nothing. Otherwise the color is
			// stored, the highlight moves from the old swatch to this one, the editor is told, and
			// the toolbar icon is tinted to match.
			button.Click += (sender, args) =>
			{
				if(button == _selectedColorButton)
				{
					return;
				}

				_currentFontColor = color;

				if(_selectedColorButton != null)
				{
					_selectedColorButton.BorderColor = unselectedColor;
				}

				_selectedColorButton = button;
				_selectedColorButton.BorderColor = selectedColor;

				RichTextEditor.SetFontColor(color);

                var multatedDrawable = _fontColorButton.Icon;
                // Mutate keeps the tint from reaching other drawables that share the icon's state;
                // SrcIn paints the color only where the icon is opaque.
                multatedDrawable.Mutate().SetColorFilter(color, PorterDuff.Mode.SrcIn);
                _fontColorButton.Icon = multatedDrawable;
			};

			// When the picker opens, the swatch equal to the current color starts highlighted; the
			// first time, that is black, the default.
			if (_currentFontColor.Equals(color))
			{
				_selectedColorButton = button;
				_selectedColorButton.BorderColor = selectedColor;
			}
		}

        /// <summary>
        /// Same outside-tap dismissal as the slider, applied to the color picker card and the color
        /// button.
        /// </summary>
        private void FontColorCheckForDismiss(MotionEvent touchEvent)
        {
            if (touchEvent.Action == MotionEventActions.Down)
            {
                Rect outRect = new Rect();
                if (_fontColorContainer.GetGlobalVisibleRect(outRect) && outRect != null && !outRect.Contains((int)touchEvent.RawX, (int)touchEvent.RawY))
                {
                    ContentHolder.TouchOccurredInContentArea -= FontColorCheckForDismiss;
                    _fontColorButton.IsToggled = false;
                    _fontColorContainer.RemoveFromParent();
                    _fontColorContainer.Dispose();
                    _fontColorContainer = null;
                }
            }
        }

		private void CreateRichTextEditor()
		{
			// The editor starts with the view model's text and is editable only when the view
			// model is enabled.
			RichTextEditor = new RichTextControl(Context, ViewModel.IsEnabled) {Text = ViewModel.Text};
			// Every change the editor reports is written straight back to ViewModel.Text.
			RichTextEditor.ContentHasChanged += (sender, s) => ViewModel.Text = s;
			// Button updates change views, so they are run on the main thread.
			RichTextEditor.ToolbarHasChanged += (sender, content) => ServiceManager.ThreadingService.InvokeOnMainThread(() => UpdateToolbarState(content)) ;

			RichTextEditor.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
		}

		/// <summary>
		/// Expects a JSON array of entries with Name, State and Value; names other than the four
		/// handled here are ignored, and continue moves on to the next entry.
		/// </summary>
		private void UpdateToolbarState(string toolbarState)
		{
            var objects = JsonConvert.DeserializeObject<RichTextToolbarState[]>(toolbarState);
            foreach (var obj in objects)
            {
				switch(obj.Name)
				{
					case "bold":
					{
						if(_toggleBoldByClick)
						{
							_toggleBoldByClick = false;
							continue;
						}

						if(_boldButton != null)
						{
							// Null in read-only mode, where the toolbar is never built.
							_boldButton.IsToggled = obj.State;
						}
						continue;
					}

					case "italic":
					{
						if(_toggleItalicByClick)
						{
							_toggleItalicByClick = false;
							continue;
						}

						if(_italicButton != null)
						{
							_italicButton.IsToggled = obj.State;
						}
						continue;
					}

					case "fontsizeselect":
					{
                        if (obj.Value.EndsWith("pt") || obj.Value.EndsWith("sp"))
						{
							// TrimEnd with a char array strips any trailing p, t or s characters,
							// so "14pt" becomes "14" and then 14; fractions are truncated.
							_currentFontSize = (int)Convert.ToSingle(obj.Value.TrimEnd("pt".ToCharArray()).TrimEnd("sp".ToCharArray()));
						}
						else if (obj.Value.EndsWith("px"))
						{
                            // "12.5px" gives 12.5 and then 12, stored without unit conversion;
                            // values with any other suffix leave the size unchanged.
                            var pointSize = Convert.ToSingle(obj.Value.TrimEnd("px".ToCharArray()));

							_currentFontSize = (int)pointSize;
						}
						continue;
					}

					case "forecolor":
					{
                        // "rgb(224, 62, 45)" loses its closing bracket and its leading r, g, b and
                        // ( characters, then splits into "224", " 62" and " 45"; Convert.ToInt32
                        // accepts the surrounding spaces.
                        var colorComponents = obj.Value.TrimEnd(')').TrimStart("rgb(".ToCharArray()).Split(',');
						// Any other shape, such as one with four parts, is skipped.
						if(colorComponents.Length == 3) 
						{
							var red = Convert.ToInt32(colorComponents[0]);
							var green = Convert.ToInt32(colorComponents[1]);
							var blue = Convert.ToInt32(colorComponents[2]);

							_currentFontColor = new Color(red, green, blue);

							if(_fontColorButton != null)
							{
                                var multatedDrawable = _fontColorButton.Icon;
                                // Tints the toolbar icon the same way a swatch tap does, so the
                                // icon shows the color the editor reports.
                                multatedDrawable.Mutate().SetColorFilter(_currentFontColor, PorterDuff.Mode.SrcIn);
                                _fontColorButton.Icon = multatedDrawable;
							}
						}
						continue;
					}
				}
            }
		}
	}
}
