/*
 * A Material-style entry field with suggestions: it wraps the inner EntryField, forwards its text,
 * focus and completion events, and feeds typed text to SearchFunc to fill ResultItemSource. Typing
 * or gaining focus calls DelayedSearchQuery, which waits 500 ms and restarts that wait on every
 * new call, so only the last text in a burst is searched. Losing focus or tapping a suggestion
 * empties the results. Listeners are attached in the constructor and removed in Dispose.
 */
using Microsoft.Maui.Controls.Shapes;
using System.Collections;
using System.Text.RegularExpressions;
using System.Windows.Input;
using JalneTia.Common.Views.Common.Controls.Material.Interfaces;
using JalneTia.Common.Views.Common.Controls.Layouts;


namespace JalneTia.Common.Views.Common.Controls.Material;


public partial class MaterialAutoCompleteTextField : MaterialEntryFieldContainer, IDisposable, ITextFieldElement
{
    #region "Public properties"

    public static readonly BindableProperty TextProperty =
        BindableProperty.Create(nameof(Text), typeof(string), typeof(MaterialAutoCompleteTextField), null, Microsoft.Maui.Controls.BindingMode.TwoWay);

    public static readonly BindableProperty KeyboardProperty =
        BindableProperty.Create(nameof(Keyboard), typeof(Keyboard), typeof(MaterialAutoCompleteTextField), Keyboard.Text, Microsoft.Maui.Controls.BindingMode.OneWayToSource);

    public static readonly BindableProperty ReturnTypeProperty =
        BindableProperty.Create(nameof(ReturnType), typeof(ReturnType), typeof(MaterialAutoCompleteTextField), ReturnType.Done, Microsoft.Maui.Controls.BindingMode.OneWayToSource);

    public static readonly BindableProperty ClearButtonVisibilityProperty =
    BindableProperty.Create(nameof(ClearButtonVisibility), typeof(ClearButtonVisibility), typeof(MaterialAutoCompleteTextField), ClearButtonVisibility.Never, Microsoft.Maui.Controls.BindingMode.OneWayToSource);

    /// <summary>
    /// Takes the current text and returns the suggestions to show; while it is null, RefreshAsync
    /// returns at once and no search runs.
    /// </summary>
    public static readonly BindableProperty SearchFuncProperty =
    BindableProperty.Create(nameof(SearchFunc), typeof(Func<string, Task<string[]>>), typeof(MaterialAutoCompleteTextField), null, Microsoft.Maui.Controls.BindingMode.OneWayToSource);

    public static readonly BindableProperty ResultItemSourceProperty =
    BindableProperty.Create(nameof(ResultItemSource), typeof(IEnumerable<string>), typeof(MaterialAutoCompleteTextField), null, Microsoft.Maui.Controls.BindingMode.OneWayToSource);

    public string? Text
    {
        get => (string?)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    public Keyboard Keyboard
    {
        get => (Keyboard)GetValue(KeyboardProperty);
        set => SetValue(KeyboardProperty, value);
    }

    public ReturnType ReturnType
    {
        get => (ReturnType)GetValue(ReturnTypeProperty);
        set => SetValue(ReturnTypeProperty, value);
    }

    public ClearButtonVisibility ClearButtonVisibility
    {
        get => (ClearButtonVisibility)GetValue(ClearButtonVisibilityProperty);
        set => SetValue(ClearButtonVisibilityProperty, value);
    }

    public Func<string, Task<string[]>> SearchFunc
    {
        get => (Func<string, Task<string[]>>)GetValue(SearchFuncProperty);
        set => SetValue(SearchFuncProperty, value);
    }

    public IEnumerable<string> ResultItemSource
    {
        get => (IEnumerable<string>)GetValue(ResultItemSourceProperty);
        set => SetValue(ResultItemSourceProperty, value);
    }
    #endregion

    /// <summary>
    /// Created on first access and then reused; it passes the tapped suggestion string to
    /// OnSuggestionTapped.
    /// </summary>
    public ICommand SuggestionTappedCommand =>
        _suggestionTappedCommand ??= new Command<string>(OnSuggestionTapped);
    ICommand? _suggestionTappedCommand;

    /// <summary>
    /// Holds the token of the pending 500 ms wait; every DelayedSearchQuery call replaces it and
    /// cancels the previous one.
    /// </summary>
    CancellationTokenSource _throttleCancellationTokenSource = new();

    #region "Public events"
    public event EventHandler<TextChangedEventArgs>? EntryTextChanged;
    public event EventHandler<EventArgs>? Completed;
    #endregion

    #region "Constructor and Destructor"
    public MaterialAutoCompleteTextField()
    {
        InitializeComponent();
        // Runs after InitializeComponent because EntryField is only available once the layout is
        // loaded.
        AttachListeners();
    }

    public void Dispose()
    {
        DetachListeners();
    }
    #endregion

    #region "Public methods"
    public void ClearFocus()
    {
        EntryField?.Unfocus();
    }
    public void GetFocus(object? sender, EventArgs eventArgs)
    {
        EntryField?.Focus();
    }

    public void OnComplete(object? sender, EventArgs eventArgs)
    {
        Completed?.Invoke(this, null);
    }

    public void EntryFieldFocusChangedHandler(object? sender, FocusEventArgs e)
    {
        // The UI changes below are posted to the main thread.
        MainThread.BeginInvokeOnMainThread(() =>
        {
            if (e.IsFocused)
            {
                EntryLayout.OnFocus();
                // The placeholder is hidden while focused and restored from PlaceholderText on
                // unfocus.
                EntryField.Placeholder = null;
                // Searching on focus shows suggestions for the existing text before the user types
                // anything.
                DelayedSearchQuery(Text);
                EntryLayout.FooterContent.IsVisible = true;
            }
            else
            {
                EntryLayout.OnUnfocus();
                EntryField.Placeholder = PlaceholderText;

                // Both the results and their container are cleared, so a later focus starts from
                // an empty list.
                ClearSuggestions();
                SuggestionsContainer.IsVisible = false;
            }
        });
    }

    public void EntryFieldTextChanged(object? sender, TextChangedEventArgs e)
    {
        // With a numeric keyboard every non-digit is stripped, e.g. "12a3" becomes "123".
        if (Keyboard == Keyboard.Numeric && !string.IsNullOrEmpty(Text))
        {
            Regex digitsOnly = new Regex(@"[^\d]");
            Text = digitsOnly.Replace(Text, "");
        }
        EntryTextChanged?.Invoke(this, e);
        // Only focused edits trigger a search, so text set while unfocused does not reopen
        // suggestions.
        if (EntryField.IsFocused) DelayedSearchQuery(e.NewTextValue);
    }
    #endregion
    #region "Private methods"
    private void AttachListeners()
    {
        EntryField.FocusChanged += EntryFieldFocusChangedHandler;
        EntryField.TextChanged += EntryFieldTextChanged;
        EntryField.Completed += OnComplete;
    }
    private void DetachListeners()
    {
        EntryField.FocusChanged -= EntryFieldFocusChangedHandler;
        EntryField.TextChanged -= EntryFieldTextChanged;
        EntryField.Completed -= OnComplete;
    }



    private async void DelayedSearchQuery(string text)
    {
        try
        {
            // Swapping in a new source and then cancelling the old one makes an earlier pending
            // wait end cancelled, so its continuation is skipped. Example: text changes at 0 ms
            // and 300 ms; the first wait is cancelled at 300 ms and one search runs at about 800
            // ms with the second text.
            var previousCancellationTokenSource = Interlocked.Exchange(ref _throttleCancellationTokenSource, new CancellationTokenSource());
            previousCancellationTokenSource.Cancel();
            // The continuation runs only if the delay completed, on the captured synchronization
            // context, so RefreshAsync sets ResultItemSource there; the cancellation raised by
            // awaiting a skipped continuation is swallowed by the empty catch.
            await Task.Delay(TimeSpan.FromMilliseconds(500), _throttleCancellationTokenSource.Token)
                .ContinueWith(async _ => { await RefreshAsync(text); },
                    CancellationToken.None,
                    TaskContinuationOptions.OnlyOnRanToCompletion,
                    TaskScheduler.FromCurrentSynchronizationContext());
        }
        catch { }
    }

    private async Task RefreshAsync(string text)
    {
        if (SearchFunc == null) return;
        // The returned array replaces the whole result list instead of being merged into it.
        ResultItemSource = await SearchFunc(text);
    }

    private void OnSuggestionTapped(string text)
    {
        // Unfocusing before setting the text means the focus-change handler closes and clears the
        // suggestions.
        EntryField.Unfocus();
        EntryField.Text = text;
        ClearSuggestions();
    }

    private void ClearSuggestions()
    {
        // An empty array rather than null, so anything reading ResultItemSource gets an empty
        // collection.
        ResultItemSource = Array.Empty<string>();
    }
    #endregion
}
