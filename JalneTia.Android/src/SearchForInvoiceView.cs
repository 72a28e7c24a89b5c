/*
 * Supplies invoice rows to the base searchable picker: OnGetItemView creates a new
 * InvoiceListStatusView, and OnBindItemView casts that view and the item back and assigns the
 * invoice to the row's BoundEntity.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
    /// <summary>
    /// Invoice picker that shows each invoice in a status row.
    /// </summary>
    public class SearchForInvoiceView : SearchableSelectItemView<InvoiceEntity>
    {
        public SearchForInvoiceView(MainActivity mainActivity, SearchableSelectItemViewModel<InvoiceEntity> viewModel) : base(mainActivity, viewModel)
        {
        }

        protected override void OnGetItemView(GetListItemEventArgs e)
        {
            e.View = new InvoiceListStatusView(Context);
        }

        protected override void OnBindItemView(BindListItemEventArgs e)
        {
            InvoiceListStatusView itemView = (InvoiceListStatusView)e.View;
            // A null item casts to null and is assigned as is, while an item of another type
            // throws InvalidCastException.
            InvoiceEntity invoice = (InvoiceEntity)e.Item;
            itemView.BoundEntity = invoice;
        }
    }
}
