/*
 * Wraps RefreshView so a pull runs a bound command and then clears IsRefreshing itself. Async
 * relay commands are awaited, so the spinner lasts until their task ends.
 */
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;

namespace JalneTia;

/// <summary>
/// Pull-to-refresh container: a pull runs RefreshCommand and the spinner stops when the command
/// has finished (awaited for async commands).
/// </summary>
public class RefreshLayout : RefreshView
{
    public static readonly BindableProperty RefreshCommandProperty = BindableProperty.Create(nameof(RefreshCommand), typeof(ICommand), typeof(RefreshLayout));

    public RefreshLayout()
    {
        Refreshing += OnRefreshing;
    }

    public ICommand RefreshCommand
    {
        get => (ICommand)GetValue(RefreshCommandProperty);
        set => SetValue(RefreshCommandProperty, value);
    }

    private async void OnRefreshing(object sender, EventArgs e)
    {
        try
        {
            if (RefreshCommand is IAsyncRelayCommand asyncCommand)
            {
                await asyncCommand.ExecuteAsync(null);
            }
            else if (RefreshCommand?.CanExecute(null) == true)
            {
                // A plain command runs synchronously, so the refresh ends when Execute returns.
                RefreshCommand.Execute(null);
            }
        }
        finally
        {
            // This runs in finally, so the spinner also stops when the command throws or when no
            // command is bound.
            IsRefreshing = false;
        }
    }
}
