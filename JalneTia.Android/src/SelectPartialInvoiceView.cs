/*
 * Lists invoices for partial selection using their own row view.
 */
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
    public class SelectPartialInvoiceView : SelectItemView<InvoiceEntity>
    {
        public SelectPartialInvoiceView(MainActivity mainActivity, SelectItemViewModel<InvoiceEntity> viewModel)
            : base(mainActivity, viewModel)
        {
        }

        protected override void OnGetItemView(GetListItemEventArgs e)
        {
            e.View = new PartialInvoiceSelectionListItemView(Context);
        }

        /// <summary>
        /// Left empty so that the base binding, which casts rows to ListTickView, does not run for
        /// these rows.
        /// </summary>
        protected override void OnBindItemView(BindListItemEventArgs e)
        {
        }
    }
}
