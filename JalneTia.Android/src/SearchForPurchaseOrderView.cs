/*
 * Supplies purchase order rows to the base searchable picker: OnGetItemView creates a new
 * PurchaseListStatusView, and OnBindItemView casts that view and the item back and assigns the
 * order to the row's BoundEntity.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
    /// <summary>
    /// Purchase order picker that shows each order in a status row.
    /// </summary>
    public class SearchForPurchaseOrderView : SearchableSelectItemView<PurchaseOrderEntity>
    {
        public SearchForPurchaseOrderView(MainActivity mainActivity, SearchableSelectItemViewModel<PurchaseOrderEntity> viewModel) : base(mainActivity, viewModel)
        {
        }

        protected override void OnGetItemView(GetListItemEventArgs e)
        {
            e.View = new PurchaseListStatusView(Context);
        }

        protected override void OnBindItemView(BindListItemEventArgs e)
        {
            // The view cast depends on OnGetItemView having made this row; a row of another type
            // throws InvalidCastException before anything is bound.
            PurchaseListStatusView itemView = (PurchaseListStatusView)e.View;
            PurchaseOrderEntity purchaseOrder = (PurchaseOrderEntity)e.Item;
            itemView.BoundEntity = purchaseOrder;
        }
    }
}
