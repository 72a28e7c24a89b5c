/*
 * A search box control that throttles searches: each change of the bound text, and each completion
 * of the field, restarts a 500 ms wait, and only a wait that ends without being canceled runs the
 * bound command with the text. One shared cancellation source links the calls, since each call
 * cancels the wait of the one before. While the command runs, the search icon gives way to a
 * spinning loading indicator. Cancel clears the text, which itself queues a throttled search with
 * an empty string.
 */
using System.Windows.Input;
using Mellatra.Core.Extensions;

namespace JalneTia.Common.Views.Common.Controls.Modern;

public partial class SearchEntry : Grid
{
    /// <summary>
    /// Belongs to the wait now pending; each call to DelayedSearchQuery swaps in a new source and
    /// cancels this one.
    /// </summary>
    private CancellationTokenSource _throttleCancellationTokenSource = new();

    /// <summary>
    /// Two-way, so the text cleared by the cancel button also reaches the bound source; every
    /// change runs OnSearchTextChanged.
    /// </summary>
    public static readonly BindableProperty SearchTextProperty = BindableProperty.Create(
        nameof(SearchText),
        typeof(string),
        typeof(SearchEntry),
        null,
        Microsoft.Maui.Controls.BindingMode.TwoWay,
        null,
        OnSearchTextChanged);

    public static readonly BindableProperty SearchPlaceholderProperty = BindableProperty.Create(
        nameof(SearchPlaceholder),
        typeof(string),
        typeof(SearchEntry),
        AppStrings.SearchPlaceholderText,
        Microsoft.Maui.Controls.BindingMode.OneWay);

    public static readonly BindableProperty SearchCommandProperty = BindableProperty.Create(
        nameof(SearchCommand),
        typeof(ICommand),
        typeof(SearchEntry));

    public static readonly BindableProperty SearchCommandParameterProperty = BindableProperty.Create(
        nameof(SearchCommandParameter),
        typeof(object),
        typeof(SearchEntry));

    public string SearchText
    {
        get => (string)GetValue(SearchTextProperty);
        set => SetValue(SearchTextProperty, value);
    }

    public string SearchPlaceholder
    {
        get => (string)GetValue(SearchPlaceholderProperty);
        set => SetValue(SearchPlaceholderProperty, value);
    }

    public ICommand SearchCommand
    {
        get => (ICommand)GetValue(SearchCommandProperty);
        set => SetValue(SearchCommandProperty, value);
    }

    public object SearchCommandParameter
    {
        get => GetValue(SearchCommandParameterProperty);
        set => SetValue(SearchCommandParameterProperty, value);
    }

    public SearchEntry()
    {
        InitializeComponent();
    }

    public void OnCancelClicked(object sender, EventArgs e)
    {
        SearchField.Unfocus();
        SearchText = string.Empty;
    }

    public void OnSearchFieldFocused(object sender, FocusEventArgs e)
    {
        CancelButton.IsVisible = e.IsFocused;
        SearchViewFrame.Stroke = e.IsFocused ? StyleHelper.Blueprint : Colors.Transparent;
    }

    public void OnSearchFieldCompleted(object sender, EventArgs e)
    {
        SearchField.Unfocus();
        // Completion goes through the same throttle, so it cancels a wait already queued by typing
        // and starts a fresh 500 ms one.
        DelayedSearchQuery(SearchText);
    }

    public static void OnSearchTextChanged(BindableObject bindable, object oldValue, object newValue)
    {
        // A null value stays null and is passed on as it is.
        string text = newValue?.ToString();

        if (bindable is SearchEntry entry)
        {
            entry.DelayedSearchQuery(text);
        }
    }

    private async void DelayedSearchQuery(string text)
    {
        try
        {
            // Exchange puts the new source in place and returns the old one; canceling it makes
            // the earlier call's delay throw, so its search never runs.
            await Interlocked.Exchange(ref _throttleCancellationTokenSource, new()).CancelAsync();

            // OnlyOnRanToCompletion skips the search after a canceled delay, and the scheduler
            // from the current synchronization context runs SearchAsync on the calling context so
            // it can update the controls.
            await Task.Delay(TimeSpan.FromMilliseconds(500), _throttleCancellationTokenSource.Token)
                .ContinueWith(
                    async (task) => await SearchAsync(text),
                    CancellationToken.None,
                    TaskContinuationOptions.OnlyOnRanToCompletion,
                    TaskScheduler.FromCurrentSynchronizationContext());
        }
        catch
        {
            // do nothing — task was canceled
        }
    }

    private async Task SearchAsync(string text)
    {
        SetSearchingState(true);

        if (SearchCommand is not null)
        {
            await SearchCommand.RunAsync(text);
        }

        SetSearchingState(false);
    }

    /// <summary>
    /// Shows either the search icon or the running loading indicator, never both at once.
    /// </summary>
    private void SetSearchingState(bool isBusy)
    {
        SearchIcon.IsVisible = !isBusy;
        LoadingIndicator.IsVisible = isBusy;
        LoadingIndicator.IsRunning = isBusy;
    }
}
