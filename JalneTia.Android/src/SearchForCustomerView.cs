/*
 * Supplies customer rows to the base searchable picker: OnGetItemView creates a new
 * CustomerListItemView, and OnBindItemView casts that view and the result item back and hands the
 * customer to the row's Customer property.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
    /// <summary>
    /// Customer picker that shows each result in a customer row.
    /// </summary>
    public class SearchForCustomerView : SearchableSelectItemView<CustomerEntity>
    {
        public SearchForCustomerView(MainActivity mainActivity, SearchableSelectItemViewModel<CustomerEntity> viewModel) : base(mainActivity, viewModel)
        {
        }

        protected override void OnGetItemView(GetListItemEventArgs e)
        {
            e.View = new CustomerListItemView(Context);
        }

        protected override void OnBindItemView(BindListItemEventArgs e)
        {
            // The cast assumes e.View came from OnGetItemView; a row of any other type throws
            // InvalidCastException.
            CustomerListItemView itemView = (CustomerListItemView)e.View;
            CustomerEntity customer = (CustomerEntity)e.Item;
            itemView.Customer = customer;
        }
    }
}
