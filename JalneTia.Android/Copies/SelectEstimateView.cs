/*
 * Picks one or more estimates. Multi-select uses selection rows and single-select uses status
 * rows. Each row receives the estimate wrapped in its ItemSelection.
 */
using Android.App;
using Android.Views;

namespace JalneTia
{
	public class SelectEstimateView : SelectItemView<EstimateEntity>
	{
		public SelectEstimateView(MainActivity mainActivity, SelectItemViewModel<EstimateEntity> viewModel)
			: base(mainActivity, viewModel)
		{
			
		}

		protected override void OnGetItemView(GetListItemEventArgs e)
		{
			if (ViewModel.AllowMultiSelect)
			{
				e.View = new EstimateSelectionListItemView(Context);
			}
			else
			{
				e.View = new EstimateListStatusView(Context);
			}
		}

		protected override void OnBindItemView(BindListItemEventArgs e)
		{
			// Binding happens only for EstimateListStatusView rows holding an ItemSelection; any
			// other view or item is skipped.
			if (!(e.View is EstimateListStatusView view))
				return;
			
			if (!(e.Item is ItemSelection<EstimateEntity> selection))
				return;
			
			view.BoundEntity = selection.Item;
		}

		protected override void OnShow()
		{
			ViewModel.SendScreenData(null);

			base.OnShow();
		}
	}
}
