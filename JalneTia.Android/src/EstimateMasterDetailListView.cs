/*
 * Shows the estimate list as the master pane. It moves the floating button to the left, adds a
 * quote coach mark after the button is set up, highlights the current row and keeps the list's
 * current item bound to the view model's selected estimate.
 */
namespace JalneTia
{
    public class EstimateMasterDetailListView : EstimateListView
    {
        public EstimateMasterDetailListView(MainActivity mainActivity, EstimateMasterDetailListViewModel viewModel) :
            base(mainActivity, viewModel)
        {
        }

        protected override bool FabMoveToLeft
        {
            get { return true; }
        }

        protected override void InitializeFab()
        {
            base.InitializeFab();
            SetupAddQuoteCoachMark();
        }

        protected override void InitializeListView(ListView listView)
        {
            base.InitializeListView(listView);

            listView.HighlightCurrentItem = true;
            // Setting Cancel vetoes a selection change whenever the view model says the selected
            // estimate may not change now.
            listView.SelectedItemChanging += (s, e) => e.Cancel = !ViewModel.CanChangeSelectedEstimate();

            listView.BindItemView += (s, e) =>
            {
                var lsv = (EstimateListStatusView)e.View;
                // Runs as each row is bound, hiding the right accessory on every row.
                lsv.RightItemAccessoryType = ListItemAccessoryType.Gone;
            };

            listView.Bindings.Add("CurrentItem", ViewModel, "SelectedEstimate");
        }
    }
}
