/*
 * Supplies supplier invoice rows to the base searchable picker: OnGetItemView creates a new
 * SupplierInvoiceListStatusView, and OnBindItemView casts that view and the item back and assigns
 * the supplier invoice to the row's BoundEntity.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
    /// <summary>
    /// Supplier invoice picker that shows each invoice in a status row.
    /// </summary>
    public class SearchForSupplierInvoiceView : SearchableSelectItemView<SupplierInvoiceEntity>
    {
        public SearchForSupplierInvoiceView(MainActivity mainActivity, SearchableSelectItemViewModel<SupplierInvoiceEntity> viewModel) : base(mainActivity, viewModel)
        {
        }

        protected override void OnGetItemView(GetListItemEventArgs e)
        {
            e.View = new SupplierInvoiceListStatusView(Context);
        }

        protected override void OnBindItemView(BindListItemEventArgs e)
        {
            // This cast must match the type created in OnGetItemView; if one is changed without
            // the other, every bind throws InvalidCastException.
            SupplierInvoiceListStatusView itemView = (SupplierInvoiceListStatusView)e.View;
            SupplierInvoiceEntity supplierInvoice = (SupplierInvoiceEntity)e.Item;
            itemView.BoundEntity = supplierInvoice;
        }
    }
}
