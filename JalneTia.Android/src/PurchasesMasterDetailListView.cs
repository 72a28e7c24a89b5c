/*
 * Adapts the purchases list to be the master side of a master-detail layout. The current row stays
 * highlighted and row arrows are hidden. The list's current item is bound to the view model's
 * SelectedPurchase, and the view model can veto a change of selection.
 */
using JalneTia.Common;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace JalneTia
{
    public class PurchasesMasterDetailListView : PurchasesListView
    {
        protected override bool FabMoveToLeft
        {
            get
            {
                return true;
            }
        }

        public PurchasesMasterDetailListView(MainActivity mainActivity, PurchasesMasterDetailListViewModel viewModel) : base(mainActivity, viewModel)
        {
        }

        protected override void InitializeListView(Radix.Controls.ListView listView)
        {
            base.InitializeListView(listView);

            listView.HighlightCurrentItem = true;
            // A selection change is cancelled whenever CanChangeSelectedPurchase returns false, so
            // the list keeps its current row.
            listView.SelectedItemChanging += (s, e) =>
                e.Cancel = !ViewModel.CanChangeSelectedPurchase();

            listView.BindItemView += (s, e) =>
                ((Radix.Controls.Fluent.ListAccessoryView)e.View).RightItemAccessoryType =
                    Radix.Controls.Fluent.ListItemAccessoryType.Gone;

            listView.Bindings.Add(
                "CurrentItem",
                ViewModel,
                "SelectedPurchase"
            );
        }
    }
}
