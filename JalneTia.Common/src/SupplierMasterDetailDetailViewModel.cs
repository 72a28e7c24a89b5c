/*
 * Supplier detail view model for a detail workspace. It turns off transition animations, clears
 * the workspace before pushing its view, and pops that view when done, taking only the shared
 * supplier list.
 */
using Mellatra.Core;
using JalneTia.Common;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls;

namespace JalneTia
{
	public class SupplierMasterDetailDetailViewModel : SupplierDetailViewModel
	{
        public override bool UseTransitionAnimations { get { return false; } }
        public override bool ClearWorkspaceBeforePushingView { get { return true; } }
        public override bool PopViewFromWorkspaceWhenDone { get { return true; } }

		public SupplierMasterDetailDetailViewModel(IWorkspace workspace, FastObservableCollection<SupplierEntity> list) : base(workspace, list)
		{
        }
    }
}
