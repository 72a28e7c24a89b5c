namespace JalneTia;

/// <summary>
/// The "Sales" tab: enquiry, quote and invoice counts; a tap on a section opens its list.
/// </summary>
public partial class SalesView : MauiView<SalesViewModel>
{
    private bool _isLoaded;

    public SalesView(SalesViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }

    /// <summary>
    /// The summary loads on the first appearance; pull to refresh reloads it.
    /// </summary>
    protected override void OnAppearing()
    {
        base.OnAppearing();
        if (_isLoaded)
        {
            return;
        }
        _isLoaded = true;
        ViewModel.LoadDefaultData();
    }

    protected override bool OnBackButtonPressed() => ViewModel.NavigateBack();
}
