using System.Windows.Input;

namespace JalneTia;

/// <summary>
/// The "More" tab: one row per sub-menu item with its badge; a tap opens the item's screen.
/// </summary>
public partial class MoreView : MauiView<MoreViewModel>
{
    private bool _isLoaded;

    /// <summary>
    /// Opens the tapped menu item
    /// </summary>
    public ICommand OpenMenuItemCommand => ViewModel.OpenMenuItemCommand;

    public MoreView(MoreViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }

    /// <summary>
    /// Default data loads on the first appearance; badges are read again on each return to the
    /// tab, so counts changed elsewhere show.
    /// </summary>
    protected override void OnAppearing()
    {
        base.OnAppearing();
        if (_isLoaded)
        {
            ViewModel.RefreshBadges();
            return;
        }
        _isLoaded = true;
        ViewModel.LoadDefaultData();
    }
}
