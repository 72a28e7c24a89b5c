/*
 * Binds a MAUI page to its view model, passes taps on price-group cells to the view model for
 * editing, and sends both back buttons to the view model's dismissal.
 */
namespace JalneTia;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PricingLevelListView : MauiView<PricingLevelListViewModel>
{
  public PricingLevelListView(PricingLevelListViewModel viewModel) : base(viewModel)
  {
    BindingContext = ViewModel;
    InitializeComponent();
  }

  public async void OnPricingLevelTapped(object sender, EventArgs e)
  {
    // Taps from other cell types, or from cells bound to something else, are ignored.
    if (sender is ListTextViewCell cell && cell.BindingContext is PriceGroupEntity prg)
    {
      await ViewModel.EditPricingLevel(prg);

      return;
    }
  }

  public void OnBackButtonTapped(object sender, EventArgs e)
  {
    ViewModel?.DismissView();
  }

  protected override bool OnBackButtonPressed()
  {
    ViewModel.DismissView();
    // Returning true consumes the hardware back press, so only the view model's dismissal runs.
    return true;
  }
}
