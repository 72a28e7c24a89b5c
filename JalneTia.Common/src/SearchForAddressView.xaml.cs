/*
 * Address search page that starts the view model's search on appearing, ends it on disappearing,
 * passes search text to the view model, and sends the back button to its cancel command.
 */
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;

namespace JalneTia;

public partial class SearchForAddressView : MauiView<SearchForAddressViewModel> {
  private ICommand? _searchCommand = null;
  /// <summary>
  /// Created on first access and reused afterwards.
  /// </summary>
  public ICommand SearchCommand => this._searchCommand ??= new AsyncRelayCommand<string>(this.ExecuteSearchAddress);

  public SearchForAddressView(SearchForAddressViewModel viewModel) : base(viewModel) {
    BindingContext = viewModel;

    InitializeComponent();

    SearchField.Focus();
  }

  protected override void OnAppearing() {
    base.OnAppearing();

    this.ViewModel.StartSearch();
  }

  protected override void OnDisappearing() {
    base.OnDisappearing();

    this.ViewModel.EndSearch();
  }

  private async Task ExecuteSearchAddress(string text) {
    await this.ViewModel.SearchForAddressAsync(text);
  }

  protected override bool OnBackButtonPressed() {
    this.ViewModel.CancelCommand.Execute(null);

    // Returning true stops the default back navigation.
    return true;
  }
}
