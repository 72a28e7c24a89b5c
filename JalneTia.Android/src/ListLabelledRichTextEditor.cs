/*
 * Shows rich HTML text in a read-only WebView preview inside a labelled list row, and opens a
 * separate rich-text editor screen when the preview or its floating edit button is released. Text
 * comes in through the Text property, which reloads the preview and toggles the hint. EditEntry
 * copies the row's settings into a RichTextEntryViewModel and writes the edited HTML back through
 * that same property when editing ends. Initialize must run before anything else, because every
 * property and handler works on the child views it looks up from the layout. Click and touch
 * handlers on the label and preview are added on attach and removed on detach.
 */
namespace JalneTia
{
	using System;
	using Android.Content;
	using Android.Graphics;
	using Android.Runtime;
	using Android.Util;
	using Android.Views;
	using Android.Views.InputMethods;
	using Android.Widget;
	#region Using Directives


	using AndroidX.Core.Content;

	using Android.Text;
	using static JalneTia.ImageSourceExtensions;
	using Android.Webkit;

	#endregion

	/// <summary>
	/// Implements IMultilineTextEditor, but the editing happens on the screen that EditEntry
	/// pushes, not in this row.
	/// </summary>
	public class ListLabelledRichTextEditor : ListLabelledItemView, IMultilineTextEditor
    {
        /// <summary>
        /// Holds the raw HTML last assigned through Text. EditEntry hands this to the editor, not
        /// the WebView's rendered content.
        /// </summary>
        private String _text;

        protected LinearLayout LinearLayoutContent { get; set; }

		private FocusedBorder FocusedBorder { get; set; }

		private WebView RichTextEditorPreview { get; set; }

        protected FrameLayout FrameLayout { get; private set; }

        private LinearLayout LabelRow { get; set; }

        private TextView TextViewHint { get; set; }

        protected FloatingActionButton RichTextEditorEditButton {get; set;}

        public String Text
        {
            get
            {
                return this._text;
            }
            set
            {
                // An equal value returns early, so the WebView is not reloaded and no Text change
                // is raised when the editor ends with the text unchanged.
                if (this._text != value)
                {
                    _text = value;
                    this.RichTextEditorPreview.Visibility = ViewStates.Gone;

                    this.RichTextEditorPreview.Visibility = ViewStates.Visible;
                    // The base URL points inside the app's tinymce asset folder, so relative
                    // references in the markup resolve against those assets.
                    this.RichTextEditorPreview.LoadDataWithBaseURL("file:///android_asset/tinymce/.", value, "text/html", "UTF-8", null);
                    this.SetHintVisibility();
                    this.RaisePropertyChanged ("Text");
                }
            }
        }

        public String Hint
        {
            get
            {
                return TextViewHint?.Text;
            }
            set
            {
                if (this.TextViewHint != null && TextViewHint.Text != value)
                {
                    this.TextViewHint.Text = value;
                    this.RaisePropertyChanged ("Hint");
                }
            }
        }

        private Color _hintColour;
        public Color HintColour
        {
            get { return _hintColour; }
            set
            {
                _hintColour = value;
                // The colour is stored even when the hint view is missing, but it is only applied
                // if the view exists.
                TextViewHint?.SetTextColor(value);
            }
        }

        private Microsoft.Maui.Controls.ImageSource _hintImage;
        /// <summary>
        /// Shown before the hint text, tinted with HintImageColour.
        /// </summary>
        public Microsoft.Maui.Controls.ImageSource HintImage
        {
            get { return _hintImage; }
            set
            {
                _hintImage = value;
                // SetHintImage is called when either the image or its colour changes, so the two
                // can be set in any order and the last one set rebuilds the drawable.
                SetHintImage();
            }
        }

        private Color _hintImageColour;
        public Color HintImageColour
        {
            get { return _hintImageColour; }
            set
            {
                _hintImageColour = value;
                SetHintImage();
            }
        }

        /// <summary>
        /// IsEmail and the three text-assistant settings below are not read by the row itself.
        /// EditEntry copies them into the editor's view model each time it opens.
        /// </summary>
        public bool IsEmail { get; set; }

        public EntityType? TextAssistantEntityType { get; set; }

        public Common.Application.TextAssistant.Enums.TaskContext? TextAssistantTaskContext { get; set; }

        public Common.Application.TextAssistant.Interfaces.ITextAssistantDescriptionGenerator TextAssistantDescriptionGenerator { get; set; }

        public GravityFlags Gravity { get; set; }

        private Color _titleColor = Color.Black;
        public Color TitleColor
        {
            get
            {
                return this._titleColor;
            }
            set
            {
                // When the label view is missing, the colour is not stored either, so the getter
                // keeps returning the previous value.
                if (this._titleColor == value || this.LabelTextView == null)
                {
                    return;
                }
                this._titleColor = value;
                this.LabelTextView.SetTextColor(value);
                return;
            }
        }

        public Color TextColor { get; set; }

        private Color _backgroundColor = Color.Transparent;
        public Color BackgroundColor
        {
            get
            {
                return this._backgroundColor;
            }
            set
            {
                if (this._backgroundColor == value)
                {
                    return;
                }
                // The field is assigned before the helper runs because SetViewBackgroundColor
                // reads the field, not its argument, to choose the border.
                this._backgroundColor = value;
                this.SetViewBackgroundColor (value);
                return;
            }
        }

        public Orientation Orientation { get; set; }

        public InputTypes InputType { get; set; }

        public ImeAction ImeOptions { get; set; }

        /// <summary>
        /// This always returns true, and assignments are ignored.
        /// </summary>
        public virtual bool IsMultiline
        {
            get
            {
                return true;
            }
            set
            {
                return;
            }
        }

        private int _maxLines = Int32.MaxValue;
        /// <summary>
        /// This always reports Int32.MaxValue, and assignments are ignored.
        /// </summary>
        public virtual int MaxLines
        {
            get
            {
                return this._maxLines;
            }
            set
            {
                return;
            }
        }

        public virtual MultilineEntrySize EntrySize { get; set; }
		public override Boolean IsEnabled
		{
			get
			{
				return base.IsEnabled;
			}
			set
			{
				base.IsEnabled = value;
				// This runs after the base flag changes, so the edit button icon matches the new
				// state. A disabled row still opens the editor, and passes IsEnabled false to it.
				this.RefreshControlState(value);
			}
		}

        private Boolean _showErrorBorder;
        public Boolean ShowErrorBorder
        {
            get
            {
                return this._showErrorBorder;
            }
            set
            {
                if (value == this._showErrorBorder)
                {
                    return;
                }
                this._showErrorBorder = value;
                this.ToggleErrorBorder ();
                this.RaisePropertyChanged ("ShowErrorBorder");
            }
        }

        /// <summary>
        /// Defaults to true, which matches Initialize looking up the error view unconditionally.
        /// </summary>
        private Boolean _useErrorView = true;
        public Boolean UseErrorView
        {
            get
            {
                return this._useErrorView;
            }
            set
            {
                if (value == this._useErrorView)
                {
                    return;
                }
                this._useErrorView = value;
                this.ToggleErrorView ();
                this.RaisePropertyChanged ("UseErrorView");
            }
        }

        #region Constructors

        /// <summary>
        /// Chains to the one-argument constructor, so Initialize has already looked up
        /// LabelTextView before LabelText is assigned.
        /// </summary>
        public ListLabelledRichTextEditor (Context context, String labelText) : this (context)
        {
            this.LabelText = labelText;

        }

        public ListLabelledRichTextEditor(Context context) : base(context) {
            this.Initialize();
        }
        public ListLabelledRichTextEditor(Context context, IAttributeSet attrs) : base(context, attrs) {
            this.Initialize();
        }
        protected ListLabelledRichTextEditor(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) {
            this.Initialize();
        }
        public ListLabelledRichTextEditor(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) {
            this.Initialize();
        }

        #endregion

        #region Initialization

        /// <summary>
        /// The layout must contain every id looked up here. Only the edit button and the right
        /// accessory holder are checked for absence; the other views are used without a check
        /// later.
        /// </summary>
        protected virtual void Initialize() {
            this.SetContentView(Resource.Layout.ListLabelledRichTextEditor);

            this.FocusedBorder = this.FindViewById<FocusedBorder>(Resource.Id.FocusedBorder);
            this.LinearLayoutContent = this.FindViewById<LinearLayout>(Resource.Id.LinearLayoutContent);
            this.LabelRow = this.FindViewById<LinearLayout>(Resource.Id.LabelRow);
            this.LabelTextView = this.FindViewById<TextView>(Resource.Id.LabelTextView);
            this.TextViewHint = this.FindViewById<TextView>(Resource.Id.TextViewHint);
            this.RightAccessoryViewHolder = this.FindViewById<ContentHolder>(Resource.Id.RightAccessoryViewHolder);
            this.RichTextEditorPreview = this.FindViewById<WebView>(Resource.Id.RichTextEditorPreview);
            this.FrameLayout = this.FindViewById<FrameLayout>(Resource.Id.FrameLayout1);
            this.RichTextEditorEditButton = this.FindViewById<FloatingActionButton>(Resource.Id.RichTextEditorEditButton);

            if(this.RichTextEditorEditButton != null)
            {
                this.RichTextEditorEditButton.Elevation = 14f;
                this.RichTextEditorEditButton.ColorNormal = ColorHelper.White;
                this.RichTextEditorEditButton.ColorPressed = ColorHelper.BlueprintLight;
                this.RichTextEditorEditButton.ColorRipple = ColorHelper.White;
                // Subscribed once for the life of the control, unlike the preview's touch handler,
                // which follows attach and detach.
                this.RichTextEditorEditButton.Touch += OnEditTextTouched;
            }

			if (RightAccessoryViewHolder != null)
			{
				this.RightAccessoryViewHolder.Visibility = ViewStates.Gone;
			}

            // The error view is looked up now because UseErrorView starts out true.
            this.CreateErrorView();
        }

		protected override void OnAttachedToWindow() {
            base.OnAttachedToWindow();

            // This is paired with DetachViewListeners in OnDetachedFromWindow. Repeated attach and
            // detach cycles therefore never stack duplicate handlers, which would open the editor
            // more than once per tap.
            this.AttachViewListeners();
        }

        private void AttachViewListeners() {
            this.LabelTextView.Click +=		this.OnLabelTextViewClicked;
            this.LabelRow.Click +=			this.OnLabelTextViewClicked;
            this.RichTextEditorPreview.Touch += OnEditTextTouched;

            this.Click +=					this.OnListLabelledEditTextClicked;
        }
		private void SetViewBackgroundColor(Color color)
		{
			this.LinearLayoutContent.SetBackgroundColor(color);
			// A non-transparent colour gets a solid light_gunmetal border behind the content.
			// Transparent falls back to the adaptive rounded border drawable.
			if (this._backgroundColor != Color.Transparent)
			{
				this.FocusedBorder.SetBackgroundColor(new Color(ContextCompat.GetColor(this.Context, Resource.Color.light_gunmetal)));
			}
			else
			{
				this.FocusedBorder.Background = ContextCompat.GetDrawable(this.Context, Resource.Drawable.rounded_border_adaptive);
			}
			// This also colours the view itself. A later ShowErrorBorder change replaces that
			// background.
			SetBackgroundColor(color);
		}

		protected override void OnDetachedFromWindow() {
            base.OnDetachedFromWindow();

            this.DetachViewListeners();
        }

        private void DetachViewListeners() {
            this.LabelTextView.Click -=		this.OnLabelTextViewClicked;
            this.LabelRow.Click -=			this.OnLabelTextViewClicked;
            this.RichTextEditorPreview.Touch -= OnEditTextTouched;

            this.Click -=					this.OnListLabelledEditTextClicked;
        }

        #endregion

        #region Color Methods

        private void SetHintImage()
        {
            var drawable = _hintImage?.ToBitmapDrawable(Context);
            // With no image, the drawable stays null and the hint's left drawable is cleared. A
            // colour still at its default value leaves the image untinted.
            if (drawable != null && _hintImageColour != default(Color))
                drawable.TintDrawable(_hintImageColour);
            TextViewHint?.SetCompoundDrawablesWithIntrinsicBounds(drawable, null, null, null);
        }

        protected void SetHintVisibility()
        {
            if (this.TextViewHint != null)
                this.TextViewHint.Visibility = string.IsNullOrWhiteSpace (this.Text) ? ViewStates.Visible : ViewStates.Gone;
        }

        #endregion

        #region Error View

        private void ToggleErrorView() {
            // Turning the error view off only drops the reference. Turning it back on looks the
            // view up again from the layout.
            if (!this._useErrorView) {
                this.ErrorView = null;
                return;
            }

            this.CreateErrorView ();
        }

        private void CreateErrorView()
        {
            // The lookup happens only when no view is held, so an ErrorView that is already
            // assigned is kept.
            if (this.ErrorView == null) {
                this.ErrorView = this.FindViewById<ErrorView> (Resource.Id.ErrorView);
            }
        }

        #endregion

        #region Event Handlers

        private void OnEditTextTouched(object sender, View.TouchEventArgs e)
        {
            // Only the release action is acted on, so one tap opens the editor once. Down and move
            // events stay unhandled and go on to the view's own handling.
            if (e.Event.Action == MotionEventActions.Up)
            {
                this.EditEntry();
                e.Handled = true;
            }
        }

        protected void EditEntry()
        {
            // Each call builds a fresh view model. Its EditingEnded handler writes back through
            // Text, so the preview reloads and Text is raised only when the result differs from
            // the current HTML.
            var richTextEntryViewModel = new RichTextEntryViewModel();
            richTextEntryViewModel.Text = _text;
            richTextEntryViewModel.IsEnabled = IsEnabled;
            richTextEntryViewModel.IsEmail = IsEmail;
            richTextEntryViewModel.TextAssistantEntityType = TextAssistantEntityType;
            richTextEntryViewModel.TextAssistantTaskContext = TextAssistantTaskContext;
            richTextEntryViewModel.TextAssistantDescriptionGenerator = TextAssistantDescriptionGenerator;
            // The editor opens in the workspace that shows the screen this field is on.
            richTextEntryViewModel.Workspace = this.FindParentOfType<MonoDroidView>().CurrentWorkspace;
            richTextEntryViewModel.EditingEnded += (editingSender, args) =>
			{
				this.Text = richTextEntryViewModel.Text;
			};
            // The view model is pushed last, after all values and the write-back handler are set.
            richTextEntryViewModel.PushViewOnToWorkspace();
        }

        protected void OnListLabelledEditTextClicked (object sender, EventArgs e)
        {
            // Label and row clicks only move focus to the preview. Opening the editor needs a
            // touch release on the preview or the edit button.
            this.RichTextEditorPreview.RequestFocus ();
        }

        protected virtual void OnLabelTextViewClicked (object sender, EventArgs e)
        {
            this.RichTextEditorPreview.RequestFocus ();
        }

        #endregion

        #region Private Methods

        private void ToggleErrorBorder() {
            // Error state swaps this view's background for the error border drawable. Clearing it
            // sets the view's background to transparent.
            if (this._showErrorBorder)
                this.Background = ContextCompat.GetDrawable (this.Context, Resource.Drawable.rounded_border_error);
            else
                this.SetBackgroundColor (Color.Transparent);
        }
		private void RefreshControlState(Boolean isEnabled)
		{
			if (RichTextEditorPreview != null)
			{
				// The icon change is posted to the main thread whichever thread set IsEnabled.
				// Enabled shows the edit icon and disabled shows the expand icon.
				ServiceManager.ThreadingService.InvokeOnMainThread(() =>
				{
					RichTextEditorEditButton.SetImageDrawable(isEnabled ? ImageSourceHelper.BlueprintEdit.ToBitmapDrawable(this.Context) : ImageSourceHelper.BlueprintExpand.ToBitmapDrawable(this.Context));
				});
			}
        }

        #endregion

        #region IMultilineTextEditor Members

        public void RequestFocus()
        {
            // Focus goes to the WebView preview, the same target that label and row clicks use.
            RichTextEditorPreview.RequestFocus();
        }

        public void MoveCursorToBeginningPosition(int position)
		{
		}

        public View GetView()
        {
            // Returns the control itself as the editor's view.
            return this;
        }
		#endregion
	}
}
