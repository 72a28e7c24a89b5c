/*
 * Turns typing in an edit text into debounced searches and shows a spinner while each search runs.
 * Each text change updates the clear button, raises the text-changed notifications and then calls
 * BeginTextChanged. That method drops any pending delayed search and either searches at once on
 * empty text or schedules a search after SearchDelay. InvokeSearch and InvokeSearchAsync share one
 * spinner: the event path stops it when the handler calls back, and the async path stops it when
 * the awaited task ends. A view built with the immediate-search flag also starts a search when it
 * is attached to a window.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
    /// <summary>
    /// A search box that debounces typing by SearchDelay, then runs either the Search event or
    /// SearchAsync depending on UseAsync, and shows a spinner while the search runs.
    /// </summary>
    public class SearchView : ContentHolder
    {
        /// <summary>
        /// Only the constructor taking the bool sets this. Every other constructor leaves it false,
        /// so no search runs on attach for those.
        /// </summary>
        private bool _shouldSearchImmediately;
        /// <summary>
        /// Holds the pending delayed search, or null when none is pending. CancelTextChanged
        /// cancels it and resets it to null.
        /// </summary>
        private DelayedTask _textChangedTask;
        /// <summary>
        /// True only while the Text setter writes to the edit text, so BeginTextChanged returns
        /// early for text set from code.
        /// </summary>
        private bool _suspendTextChanged;
        /// <summary>
        /// A plain field rather than a property, so changing it raises no change notification.
        /// </summary>
        public bool UseAsync;
        public Func<string, Task> SearchAsync;
        /// <summary>
        /// With the default value, typing "ab" quickly gives one search, one second after the last
        /// keystroke.
        /// </summary>
        private TimeSpan _searchDelay = TimeSpan.FromMilliseconds(1000);

        public event EventHandler TextChanged;
        public event EventHandler<SearchEventArgs> Search;

        protected EditText EditText { get; set; }
        protected ImageView ImageViewSearch { get; set; }
        protected global::Android.Widget.ImageButton ImageButtonClear { get; set; }
        protected ProgressBar ProgressBar { get; set; }

        public string Text
        {
            get { return EditText.Text; }
            set
            {
                if (value == EditText.Text)
                {
                    return;
                }
                // Setting Text from code does not start a search. Only user typing or the clear
                // button does.
                _suspendTextChanged = true;
                // The finally resets the flag even if the assignment throws, so later typing can
                // still start searches.
                try
                {
                    EditText.Text = value;
                }
                finally
                {
                    _suspendTextChanged = false;
                }
            }
        }

        public string Hint
        {
            get { return EditText.Hint; }
            set
            {
                if (value == EditText.Hint)
                {
                    return;
                }
                EditText.Hint = value;
                this.RaisePropertyChanged("Hint");
            }
        }

        public TimeSpan SearchDelay
        {
            get { return _searchDelay; }
            set
            {
                if (_searchDelay == value)
                {
                    return;
                }
                _searchDelay = value;
                this.RaisePropertyChanged("SearchDelay");
            }
        }

        public bool IsSearchEnabled
        {
            get { return EditText.Enabled; }
            set { EditText.Enabled = value; }
        }

        public SearchView(Context context, bool shouldSearchImmediately = false) : base(context)
        {
            _shouldSearchImmediately = shouldSearchImmediately;

            Initialize();
        }

        public SearchView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected SearchView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public SearchView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        public void RequestFocus()
        {
            EditText.RequestFocus();
        }

        public void ClearFocus()
        {
            EditText.ClearFocus();
        }

        private void Initialize()
        {
            // The layout must be inflated before the FindViewById calls below, because they look
            // up its child views.
            SetContentView(Resource.Layout.inventory_search_view);

            EditText = FindViewById<EditText>(Resource.Id.editText1);
            EditText.InputType = InputTypes.ClassText;
            EditText.TextChanged += EditText_TextChanged;
            EditText.FocusChange += EditText_FocusChange;

            ImageViewSearch = FindViewById<ImageView>(Resource.Id.imageViewSearch);
            ImageButtonClear = FindViewById<global::Android.Widget.ImageButton>(Resource.Id.imageButtonClear);
            ImageButtonClear.Click += ImageButtonClear_Click;

            ProgressBar = FindViewById<ProgressBar>(Resource.Id.progressBar1);
        }

        private void EditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The three steps run in this order: clear button, then notifications, then search.
            SetImageButtonClearVisibility();
            // This runs even for text set from code. Only the search is suppressed, so TextChanged
            // subscribers still see those changes.
            RaiseTextChanged();
            BeginTextChanged();
        }

        private void EditText_FocusChange(object sender, FocusChangeEventArgs e)
        {
            SetImageButtonClearVisibility();
        }

        private void ImageButtonClear_Click(object sender, EventArgs e)
        {
            // Setting Text from code suppresses the search, so the search is started explicitly
            // here. With empty text it runs at once, without the delay.
            this.Text = "";
            this.BeginTextChanged();
            SetImageButtonClearVisibility();
        }

        private void RaiseTextChanged()
        {
            this.RaisePropertyChanged("Text");
            this.TextChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// An empty box searches at once with no delay. Any other text waits SearchDelay, and every
        /// new keystroke cancels the pending search.
        /// </summary>
        private async void BeginTextChanged()
        {
            if (_suspendTextChanged)
            {
                return;
            }
            // Does nothing when no handler exists for the active mode.
            if (UseAsync && SearchAsync == null)
            {
                return;
            }
            if (!UseAsync && Search == null)
            {
                return;
            }

            // Every keystroke discards the previous pending search. With keystrokes 300 ms apart
            // and a 1000 ms delay, only the search after the last one runs.
            CancelTextChanged();

            // Null text also counts as empty here.
            if (string.IsNullOrEmpty(this.Text))
            {
                if (UseAsync)
                {
                    await this.InvokeSearchAsync();
                }
                else
                {
                    this.InvokeSearch();
                }
                return;
            }

            _textChangedTask = DelayedTask.StartNew(async (task) =>
            {
                // A task cancelled after it was scheduled ends here without searching.
                if (task.IsCancelled)
                {
                    return;
                }

                if (UseAsync)
                {
                    await this.InvokeSearchAsync();
                }
                else
                {
                    this.InvokeSearch();
                }

            }, this.SearchDelay, true);
        }

        private void CancelTextChanged()
        {
            if (_textChangedTask != null)
            {
                _textChangedTask.Cancel();
                _textChangedTask = null;
            }
        }

        public void InvokeSearch()
        {
            // A direct call also drops any pending delayed search, so no older scheduled search
            // runs after it.
            CancelTextChanged();
            StartBusyIndicator();

            // StopBusyIndicator is passed as the callback, so the spinner stays until the handler
            // reports back.
            var e = new SearchEventArgs(this.Text, StopBusyIndicator);
            this.Search?.Invoke(this, e);
        }

        public async Task InvokeSearchAsync()
        {
            CancelTextChanged();
            StartBusyIndicator();
            // With no delegate, the spinner is shown and hidden right away and no search runs.
            if (this.SearchAsync == null)
            {
                StopBusyIndicator();
                return;
            }

            // If SearchAsync throws, the busy indicator is never stopped.
            await this.SearchAsync(this.Text);
            StopBusyIndicator();
        }

        private void StartBusyIndicator()
        {
            // The spinner takes the place of the search icon, and StopBusyIndicator swaps them
            // back.
            ImageViewSearch.Visibility = ViewStates.Gone;

            this.ProgressBar.Indeterminate = true;
            this.ProgressBar.Visibility = ViewStates.Visible;
        }

        private void StopBusyIndicator()
        {
            this.ProgressBar.Visibility = ViewStates.Gone;
            this.ProgressBar.Indeterminate = false;

            this.ImageViewSearch.Visibility = ViewStates.Visible;
        }

        private void SetImageButtonClearVisibility()
        {
            // The clear button shows only when the box has focus and holds text. It is updated on
            // text change, focus change and clear.
            bool visible = this.EditText.HasFocus && !string.IsNullOrEmpty(this.EditText.Text);
            ImageButtonClear.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            
            // The same checks as for typing apply here: no handler for the active mode means no
            // search, and non-empty text waits SearchDelay.
            if (_shouldSearchImmediately)
            {
                BeginTextChanged();
            }
        }
    }
}
