/*
 * Shares the tax rate editor, giving it the new-tax-rate title and rendering it once the base has
 * set the view model.
 */
namespace JalneTia;

public class NewTaxRateDetailView : BaseTaxRateDetailView<NewTaxRateDetailViewModel>
{
    protected override string PageTitle => AppStrings.NewTaxRate;

    public NewTaxRateDetailView(NewTaxRateDetailViewModel viewModel) : base(viewModel)
    {
        Render();
    }
}
