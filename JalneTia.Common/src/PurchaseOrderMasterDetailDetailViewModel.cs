/*
 * Purchase order detail view model for a detail workspace. It turns off transition animations,
 * clears the workspace before pushing, and pops its view when done.
 */
using Mellatra.Core;

namespace JalneTia
{
	public class PurchaseOrderMasterDetailDetailViewModel : PurchaseOrderDetailViewModel
	{
		public override bool UseTransitionAnimations { get { return false; } }
		public override bool ClearWorkspaceBeforePushingView { get { return true; } }
		public override bool PopViewFromWorkspaceWhenDone { get { return true; } }

		public PurchaseOrderMasterDetailDetailViewModel(IWorkspace workspace, FastObservableCollection<Entity> list, Entity parent) : base(workspace, list, parent)
		{
		}
	}
}
