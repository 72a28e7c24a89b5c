/*
 * A picker for InvoiceEntity items, shown as a popover when it is built without a workspace.
 */
namespace JalneTia
{
    public class SelectPartialInvoiceViewModel : SelectItemViewModel<InvoiceEntity>
    {
        public SelectPartialInvoiceViewModel() : base()
        {
        }

        public SelectPartialInvoiceViewModel(IWorkspace workspace) : base(workspace)
        {
        }
    }
}
