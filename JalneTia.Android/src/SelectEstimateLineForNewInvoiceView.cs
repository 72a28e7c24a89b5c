/*
 * Lists estimate lines for a new invoice using EstimateLineSelectionListItemView rows.
 * OnBindItemView is overridden as empty, so the base binding step never runs here.
 */
namespace JalneTia
{
    public class SelectEstimateLineForNewInvoiceView : SelectItemView<EstimateLineEntity>
    {
        public SelectEstimateLineForNewInvoiceView(MainActivity mainActivity, SelectEstimateLineForNewInvoiceViewModel viewModel) :
            base(mainActivity, viewModel)
        {
        }

        protected override void OnGetItemView(GetListItemEventArgs e)
        {
            e.View = new EstimateLineSelectionListItemView(Context);
        }

        protected override void OnBindItemView(BindListItemEventArgs e)
        {
        }
    }
}
