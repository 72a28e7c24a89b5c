/*
 * Invoice list used as the master pane of the master-detail layout. It moves the floating button
 * to the left, adds a coach mark after the base button setup, highlights the current row, and
 * binds the current row to the view model's SelectedInvoice. Changing the selection can be vetoed
 * by the view model.
 */
using Android.Content;
using Android.Views;
using JalneTia.Common;
using Xamarin.Forms;

namespace JalneTia
{
    public class InvoiceMasterDetailListView : InvoiceListView
    {
        #region Life Cycle        
        #region Constructor
        public InvoiceMasterDetailListView(MainActivity mainActivity, InvoiceMasterDetailListViewModel viewModel) : base(mainActivity, viewModel)
        {

        }

        protected override bool FabMoveToLeft
        {
            get { return true; }
        }        
        #endregion
        #endregion

        #region UI Elements
        #region FAB Button
        protected override void InitializeFab()
        {
            base.InitializeFab();
            // Runs after the base button is created, adding a coach mark for adding a quote.
            SetupAddQuoteCoachMark();
        }
        #endregion

        #region List View
        protected override void InitializeListView(ListView listView)
        {
            base.InitializeListView(listView); // Required

            listView.HighlightCurrentItem = true;
            listView.SelectedItemChanging += (s, e) =>
            {
                // Cancels the change when the view model says the selected invoice may not change
                // now, leaving the current row as it was.
                e.Cancel = !ViewModel.CanChangeSelectedInvoice();
            };
            // Every bound row hides its right accessory arrow in this list.
            listView.BindItemView += (s, e) =>
            {
                ((InvoiceListStatusView) e.View).RightItemAccessoryType = ListItemAccessoryType.Gone;
            };
            listView.Bindings.Add("CurrentItem", ViewModel, "SelectedInvoice");
        }

      
        #endregion
        #endregion
    }
}
