/*
 * Invoice detail view model for a detail workspace. It turns off transition animations, clears the
 * workspace before pushing its view, and pops that view when done.
 */
using Mellatra.Core;

namespace JalneTia
{
	public class InvoiceMasterDetailDetailViewModel : InvoiceDetailViewModel
	{
		public override bool UseTransitionAnimations { get { return false; } }
		public override bool ClearWorkspaceBeforePushingView { get { return true; } }
		public override bool PopViewFromWorkspaceWhenDone { get { return true; } }

		public InvoiceMasterDetailDetailViewModel(IWorkspace workspace, FastObservableCollection<InvoiceEntity> list, Entity parent) : base(workspace, list, parent)
		{
		}
	}
}
