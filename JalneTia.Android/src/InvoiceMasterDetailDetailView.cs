/*
 * Master-detail invoice detail pane, reusing InvoiceDetailView unchanged with its own view model.
 */
namespace JalneTia
{
    public class InvoiceMasterDetailDetailView : InvoiceDetailView
    {
        public InvoiceMasterDetailDetailView(MainActivity mainActivity, InvoiceMasterDetailDetailViewModel viewModel
          ) : base(mainActivity, viewModel)
        {
            
        }
    }
}
