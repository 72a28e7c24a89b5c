
/*
 * Hosts the start-up loading screen, flags the view as appeared and, once authentication is known,
 * finishes start-up with that result.
 */
namespace JalneTia;

public partial class StartUpLoadingView : MauiView<StartUpLoadingViewModel>
{
    public StartUpLoadingView(StartUpLoadingViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
        BindingContext = ViewModel;
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        ViewModel.IsViewAppeared = true;
        // A null result means authentication is still unknown, so nothing is finished here.
        if (!ViewModel.IsAuthenticated.HasValue)
            return;

        await ViewModel.FinishedActionAsync(ViewModel.IsAuthenticated.Value);
    }

    protected override bool OnBackButtonPressed() => false;
}
