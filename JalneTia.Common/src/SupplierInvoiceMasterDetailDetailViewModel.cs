/*
 * Supplier invoice detail view model for a detail workspace. It turns off transition animations,
 * clears the workspace before pushing its view, and pops that view when done.
 */
using Mellatra.Core;

namespace JalneTia
{
	public class SupplierInvoiceMasterDetailDetailViewModel : SupplierInvoiceDetailViewModel
	{
		public override bool UseTransitionAnimations { get { return false; } }
		public override bool ClearWorkspaceBeforePushingView { get { return true; } }
		public override bool PopViewFromWorkspaceWhenDone { get { return true; } }

        public SupplierInvoiceMasterDetailDetailViewModel(IWorkspace workspace, FastObservableCollection<Entity> list, Entity parent) : base(workspace, list, parent)
		{
		}
    }
}
