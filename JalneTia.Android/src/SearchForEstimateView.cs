/*
 * Supplies estimate rows to the base searchable picker: OnGetItemView creates a new
 * EstimateListStatusView, and OnBindItemView casts that view and the item back and assigns the
 * estimate to the row's BoundEntity.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
    /// <summary>
    /// Quote picker that shows each estimate in a status row.
    /// </summary>
    public class SearchForEstimateView : SearchableSelectItemView<EstimateEntity>
    {
        public SearchForEstimateView(MainActivity mainActivity, SearchableSelectItemViewModel<EstimateEntity> viewModel) : base(mainActivity, viewModel)
        {
        }

        protected override void OnGetItemView(GetListItemEventArgs e)
        {
            e.View = new EstimateListStatusView(Context);
        }

        protected override void OnBindItemView(BindListItemEventArgs e)
        {
            // Both casts throw InvalidCastException if the row was not made by OnGetItemView or
            // the item is not an estimate.
            EstimateListStatusView itemView = (EstimateListStatusView)e.View;
            EstimateEntity estimate = (EstimateEntity)e.Item;
            itemView.BoundEntity = estimate;
        }
    }
}
