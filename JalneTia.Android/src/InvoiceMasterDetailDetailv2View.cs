/*
 * Master-detail invoice detail pane, reusing InvoiceDetailv2View unchanged with its own view
 * model.
 */
namespace JalneTia
{
    public class InvoiceMasterDetailDetailv2View : InvoiceDetailv2View
    {
        public InvoiceMasterDetailDetailv2View(MainActivity mainActivity, InvoiceMasterDetailDetailv2ViewModel viewModel
          ) : base(mainActivity, viewModel)
        {
            
        }
    }
}
