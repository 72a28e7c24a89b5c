/*
 * A purchase order detail view built from the master-detail view model, adding no behaviour.
 */
namespace JalneTia
{
	public class PurchaseOrderMasterDetailDetailView : PurchaseOrderDetailView
	{
        public PurchaseOrderMasterDetailDetailView(MainActivity mainActivity, PurchaseOrderMasterDetailDetailViewModel viewModel) : base(mainActivity, viewModel)
		{
		}
	}
}
