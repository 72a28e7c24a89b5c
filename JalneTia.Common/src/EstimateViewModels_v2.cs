using JalneTia.Resources;

namespace JalneTia
{
	#region Enquiry Estimate View Models

	/// <summary>
	/// View model for editing a bom enquiry estimate entity.
	/// </summary>
	public class BOMEstimateLineDetailv2ViewModel : BOMEstimateLineDetailViewModel
	{
		public BOMEstimateLineDetailv2ViewModel(IWorkspace workspace)
			: base(workspace)
		{
		}		
	}

	/// <summary>
	/// View model for editing an estimate bom estimate line entity.
	/// </summary>
	public class EstimateBOMLineDetailv2ViewModel : EstimateBOMLineDetailViewModel
	{
		public EstimateBOMLineDetailv2ViewModel(IWorkspace workspace)
			: base(workspace)
		{
		}
	}
		
	/// <summary>
	/// View model for editing an estimate (v2) entity.
	/// </summary>
	public class EstimateDetailv2ViewModel : EstimateDetailViewModel
	{
		public EstimateDetailv2ViewModel(IWorkspace workspace, FastObservableCollection<EstimateEntity> list, Entity parent)
			: base(workspace, list, parent)
		{
		}

		public EstimateDetailv2ViewModel(IWorkspace workspace, CustomerEntity customer, IActionable wrappedAction)
			: base(workspace, customer, wrappedAction)
		{
		}
	}	

	/// <summary>
	/// View model for editing an estimate line entity.
	/// </summary>
	public class EstimateLineDetailv2ViewModel : EstimateLineDetailViewModel
	{
		public EstimateLineDetailv2ViewModel(IWorkspace workspace)
			: base(workspace)
		{
		}
	}

	/// <summary>
	/// Detail pane for the tablet estimate screen: it clears the detail workspace before pushing,
	/// skips animations, and stays open when done.
	/// </summary>
	public class EstimateMasterDetailDetailv2ViewModel : EstimateDetailv2ViewModel
	{
		public override bool UseTransitionAnimations { get { return false; } }
		public override bool ClearWorkspaceBeforePushingView { get { return true; } }
		public override bool PopViewFromWorkspaceWhenDone { get { return false; } }

		public EstimateMasterDetailDetailv2ViewModel(IWorkspace workspace, FastObservableCollection<EstimateEntity> list, Entity parent)
			: base(workspace, list, parent)
		{
		}
	}

	/// <summary>
	/// Tablet estimate screen that hands loading, dismissal and filtering on to a list view model
	/// that has master and detail workspaces.
	/// </summary>
	public class EstimateMasterDetailViewModel : ViewModel
	{
		public override Mellatra.Core.Application.Navigation.Enumerations.PageNavigationKey? NavigationKey { get { return Mellatra.Core.Application.Navigation.Enumerations.PageNavigationKey.Estimates; } }

		private EstimateMasterDetailListViewModel _estimateListViewModel;

		public EstimateMasterDetailViewModel(IWorkspace workspace)
			: base(workspace)
		{
			// The cast throws unless this view is a master-detail container; both child workspaces
			// take their container from it.
			IMasterDetailWorkspaceContainer masterDetailContainer = (IMasterDetailWorkspaceContainer) View;
			_estimateListViewModel = new EstimateMasterDetailListViewModel(masterDetailContainer.MasterWorkspace, masterDetailContainer.DetailWorkspace);
			_estimateListViewModel.Workspace.WorkspaceContainerView = masterDetailContainer;
			_estimateListViewModel.DetailWorkspace.WorkspaceContainerView = masterDetailContainer;
			// The list is pushed during construction, so it exists before any load or filter call
			// comes in.
			_estimateListViewModel.PushViewOnToWorkspace(TransitionAnimation.None);
		}

		protected override void OnLoadDefaultData()
		{
			_estimateListViewModel.LoadDefaultData();
		}

		/// <summary>
		/// Whether the screen can close depends on the list, which may hold an unsaved detail.
		/// </summary>
		protected override bool OnCanDismissView()
		{
			return _estimateListViewModel.CanDismissView();
		}

		protected override bool OnDismissViewRequested(object requestor)
		{
			return _estimateListViewModel.DismissViewRequested(requestor);
		}

		public void GetEstimates(EstimateListFilter filter)
		{
			_ = _estimateListViewModel.GetEstimatesAsync(filter);
		}

		public void LoadDefaultDataAndAddNewEstimate()
		{
			_estimateListViewModel.LoadDefaultDataAndAddNewEstimate();
		}
	}

	/// <summary>
	/// View model for editing an estimate labour line entity.
	/// </summary>
	public class LabourEstimateLineDetailv2ViewModel : LabourEstimateLineDetailViewModel
	{
		public LabourEstimateLineDetailv2ViewModel(IWorkspace workspace)
			: base(workspace)
		{
		}
	}

	/// <summary>
	/// View model for editing an estimate misc line entity.
	/// </summary>
	public class MiscEstimateLineDetailv2ViewModel : MiscEstimateLineDetailViewModel
	{
		public MiscEstimateLineDetailv2ViewModel(IWorkspace workspace)
			: base(workspace)
		{
		}
	}

	/// <summary>
	/// View model for editing an estimate product line entity.
	/// </summary>
	public class ProductEstimateLineDetailv2ViewModel : ProductEstimateLineDetailViewModel
	{
		public ProductEstimateLineDetailv2ViewModel(IWorkspace workspace)
			: base(workspace)
		{
		}
	}
	#endregion
}
