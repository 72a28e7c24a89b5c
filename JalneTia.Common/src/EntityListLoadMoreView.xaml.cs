/*
 * A tappable frame for a "load more" action, with bindable display texts and a loading flag that
 * the tap handler raises while the assigned command runs. Async relay commands are awaited so the
 * flag stays on until loading finishes; any other command runs synchronously.
 */
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;

namespace JalneTia;

public partial class EntityListLoadMoreView : Microsoft.Maui.Controls.Frame
{
    public static readonly BindableProperty LoadMoreTextProperty = BindableProperty.Create(nameof(LoadMoreText), typeof(string), typeof(EntityListLoadMoreView), default(string));
    public static readonly BindableProperty LoadingMoreTextProperty = BindableProperty.Create(nameof(LoadingMoreText), typeof(string), typeof(EntityListLoadMoreView), default(string));
    public static readonly BindableProperty IsLoadingMoreProperty = BindableProperty.Create(nameof(IsLoadingMore), typeof(bool), typeof(EntityListLoadMoreView), default(bool));

    /// <summary>
    /// Plain property rather than a bindable one; when null, a tap only sets and then clears
    /// IsLoadingMore.
    /// </summary>
    public ICommand TappedCommand { get; set; }

    public string LoadMoreText
    {
        get => (string)GetValue(LoadMoreTextProperty);
        set => SetValue(LoadMoreTextProperty, value);
    }

    public string LoadingMoreText
    {
        get => (string)GetValue(LoadingMoreTextProperty);
        set => SetValue(LoadingMoreTextProperty, value);
    }

    public bool IsLoadingMore
    {
        get => (bool)GetValue(IsLoadingMoreProperty);
        set => SetValue(IsLoadingMoreProperty, value);
    }

    public EntityListLoadMoreView()
    {
        InitializeComponent();
    }

    public async void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
    {
        IsLoadingMore = true;
        if(TappedCommand is IAsyncRelayCommand asyncCommand)
        {
            // Awaiting keeps IsLoadingMore true until the async work completes, with no command
            // parameter passed.
            await asyncCommand.ExecuteAsync(null);
        }
        else
        {
            // On this path the flag is cleared as soon as Execute returns.
            TappedCommand?.Execute(null);
        }
        IsLoadingMore = false;
    }
}
