/*
 * An estimate picker for building an invoice: a list filling the screen, with a table of two
 * grouping checkboxes below it when the invoice settings apply. The base class sets up the list,
 * and each checkbox is bound to a view model property that controls how estimate groups and BOMs
 * are turned into invoice lines.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using JalneTia.Framework.Controls;

namespace JalneTia
{
    public class SelectEstimatesForInvoiceView : SelectEstimateView
    {
        public SelectEstimatesForInvoiceView(MainActivity mainActivity, SelectEstimatesForInvoiceViewModel viewModel) : base (mainActivity, viewModel)
        {

        }
        
        protected override void InitializeContent(ContentHolder contentHolder)
        {
            var listView = new ListView(Context);
            // A height of zero with weight 1 makes the list take the space left over by the
            // options table below it, which wraps its content.
            listView.LayoutParameters = new LinearLayout.LayoutParams(LayoutParams.MatchParent, 0, 1);
            
            InitializeListView(listView);
            
            var parentLayout = new LinearLayout(Context);
            parentLayout.Orientation = Orientation.Vertical;
            parentLayout.LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
            parentLayout.AddView(listView);

            // The constructor only takes a SelectEstimatesForInvoiceViewModel, which this cast
            // expects.
            var viewModel = (SelectEstimatesForInvoiceViewModel)ViewModel;
            var invoiceType = viewModel.InvoiceType;
            var createInvoiceToQuoteFeatureIsOn = AppSettings.IsFeatureEnabled(Feature.CreateInvoiceToQuotes);
            
            // The options are shown when the CreateInvoiceToQuotes feature is off, or when the
            // invoice is Final. With the feature on, a Final invoice still shows them and any
            // other type hides them.
            if(!createInvoiceToQuoteFeatureIsOn || invoiceType == InvoiceType.Final)
                parentLayout.AddView(CreateInvoiceSettingSwitches());

            contentHolder.SetContentView(parentLayout);
        }

        private TableView CreateInvoiceSettingSwitches()
        {
            var tableView = new TableView(Context);
            // Wrap-content height keeps the options table as short as its rows.
            tableView.LayoutParameters = new ViewGroup.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
            var section = new TableViewSection(Context, AppStrings.InvoiceCreationOptions);
            tableView.Sections.Add(section);     

            section.Add(CreateGroupEstimateGroupsSwitch());
            
            section.Add(CreateGroupBOMsSwitch());

            return tableView;
        }

        private ListLabelledCheckBox CreateGroupEstimateGroupsSwitch()
        {
            var groupEstimateGroupsSwitch = new ListLabelledCheckBox(Context, AppStrings.GroupEstimateGroupsIntoASingleLine) { IsLabelTextMultiline = true };
            groupEstimateGroupsSwitch.Bindings.Add("IsChecked", ViewModel, "GroupEstimateGroupsIntoASingleLine");
            return groupEstimateGroupsSwitch;
        }

        private ListLabelledCheckBox CreateGroupBOMsSwitch()
        {
            var groupBOMsSwitch = new ListLabelledCheckBox(Context, AppStrings.GroupBOMsIntoASingleLine) { IsLabelTextMultiline = true };
            groupBOMsSwitch.Bindings.Add("IsChecked", ViewModel, "GroupBOMsIntoASingleLine");
            return groupBOMsSwitch;
        }

        protected override void OnShow()
        {
            // Screen data is sent before the base class shows the view.
            ViewModel.SendScreenData ();
            base.OnShow();
        }
	}
}
