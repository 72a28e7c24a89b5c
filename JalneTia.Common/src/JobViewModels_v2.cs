/*
 * Declares the v2 job detail view models. JobDetailv2ViewModel passes both constructor forms
 * straight to JobDetailViewModel. Its master-detail subclass overrides three flags so it shows in
 * a detail pane without animation, clears that workspace first and stays when done.
 */
namespace JalneTia
{
	#region Job ViewModels

	/// <summary>
	/// View model for editing a job entity.
	/// </summary>
	public class JobDetailv2ViewModel : JobDetailViewModel
	{
		public JobDetailv2ViewModel(IWorkspace workspace, FastObservableCollection<JobEntity> list, Entity parent)
			: base(workspace, list, parent)
		{
		}

		public JobDetailv2ViewModel(IWorkspace workspace, CustomerEntity customer, IActionable wrappedAction)
			: base(workspace, customer, wrappedAction)
		{
		}
	}

	public class JobMasterDetailDetailv2ViewModel : JobDetailv2ViewModel
	{
		public override bool UseTransitionAnimations { get { return false; } }
		public override bool ClearWorkspaceBeforePushingView { get { return true; } }
		public override bool PopViewFromWorkspaceWhenDone { get { return false; } }

		public JobMasterDetailDetailv2ViewModel(IWorkspace workspace, FastObservableCollection<JobEntity> list, Entity parent)
			: base(workspace, list, parent)
		{
		}
	}
	#endregion
}
