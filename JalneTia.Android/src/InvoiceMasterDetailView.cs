/*
 * Master-detail screen for invoices; its only setup shows the no-invoice-selected caption while no
 * detail is open.
 */
using JalneTia;

namespace JalneTia
{
    public class InvoiceMasterDetailView : MasterDetailView<InvoiceMasterDetailViewModel>, IMasterDetailWorkspaceContainer
    {        
        public InvoiceMasterDetailView(MainActivity mainActivity, InvoiceMasterDetailViewModel viewModel) : base(mainActivity, viewModel)
        {

        }

        protected override void InitializeMasterDetailWorkspace(MonoDroidMasterDetailWorkspace masterDetailWorkspace)
        {
            masterDetailWorkspace.NoDetailCaption = AppStrings.NoInvoiceSelected;
        }
    }
}
