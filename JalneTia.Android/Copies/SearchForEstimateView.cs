/*
 * Lists estimates for search and selection: rows are EstimateListStatusView instances made in
 * OnGetItemView and given their EstimateEntity through BoundEntity. OnShow calls SendScreenData on
 * the view model before the base OnShow.
 */
namespace JalneTia
{
    public class SearchForEstimateView : SearchableSelectItemView<EstimateEntity>
    {
		public SearchForEstimateView (MainActivity mainActivity, SearchableSelectItemViewModel<EstimateEntity> viewModel) : base(mainActivity, viewModel) { }

		protected override void OnGetItemView (GetListItemEventArgs e)
		{
			e.View = new EstimateListStatusView(Context);
		}

		protected override void OnBindItemView (BindListItemEventArgs e)
		{
			var itemView = (EstimateListStatusView)e.View;
			var entity = (EstimateEntity)e.Item;
			itemView.BoundEntity = entity;
		}

		protected override void OnShow ()
		{
			ViewModel.SendScreenData ();

			base.OnShow ();
		}
	}
}
