/*
 * Lets the user choose estimates to invoice. A list fills the screen, and a table of grouping
 * switches is stacked beneath it when progress invoicing is unavailable or the whole quote is
 * invoiced. The BOM grouping switch is added only when the view model asks for it. Each switch
 * binds by property name to the view model.
 */
using Android.Views;
using Android.Widget;
using Mellatra.Core.Application.FeatureAccess.Interfaces;

namespace JalneTia
{
    public class SelectEstimatesForInvoiceView : SelectEstimateView
    {
        /// <summary>
        /// Set in InitializeServices and read in InitializeContent, so services must be initialised
        /// before content.
        /// </summary>
        private IFeatureAccessService _featureAccessService;

        public SelectEstimatesForInvoiceView(MainActivity mainActivity, SelectEstimatesForInvoiceViewModel viewModel) :
            base(mainActivity, viewModel)
        {
        }

        protected override void InitializeServices()
        {
            // Base services are resolved first, then the feature access check is added.
            base.InitializeServices();
            _featureAccessService = AppContext.GetService<IFeatureAccessService>();
        }

        protected override void InitializeContent(ContentHolder contentHolder)
        {
            var listView = new ListView(Context);
            // Zero height with weight 1 makes the list take whatever vertical space the
            // wrap-content switch table leaves.
            listView.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 0, 1f);
            InitializeListView(listView);

            var layout = new LinearLayout(Context);
            layout.Orientation = Orientation.Vertical;
            layout.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            layout.AddView(listView);

            var viewModel = (SelectEstimatesForInvoiceViewModel)ViewModel;
            // For example, with progress invoicing available and a type other than EntireQuote, no
            // switches are added and only the list is shown.
            if (_featureAccessService.IsProgressInvoicingAvailable() is false
                || viewModel.InvoiceType == InvoiceType.EntireQuote)
            {
                layout.AddView(CreateInvoiceSettingSwitches());
            }

            // This replaces the holder's content with the combined layout.
            contentHolder.SetContentView(layout);
        }

        private TableView CreateInvoiceSettingSwitches()
        {
            // Wrap-content height keeps the table at the bottom with only the space it needs.
            var tableView = new TableView(Context) { LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) };
            var section = new TableViewSection(Context, AppStrings.InvoiceCreationOptions);
            tableView.Sections.Add(section);

            section.Add(CreateGroupEstimateGroupsSwitch());
            // Without this flag the section has only the estimate-group switch.
            if (((SelectEstimatesForInvoiceViewModel)ViewModel).ShouldShowBOMSwitch)
            {
                section.Add(CreateGroupBOMsSwitch());
            }
            return tableView;
        }

        private ListLabelledCheckBox CreateGroupEstimateGroupsSwitch()
        {
            // The binding uses a literal property name, so it must match the view model property
            // exactly.
            var didNotSelectEstimateGroupHeaderInvoiceCheckbox = new ListLabelledCheckBox(Context, AppStrings.GroupEstimateGroupsIntoASingleLine)
                {
                    IsLabelTextMultiline = true,
                    LegacyBindings = { { "IsChecked", ViewModel, "GroupEstimateGroupsIntoASingleLine" } },
                };

            return didNotSelectEstimateGroupHeaderInvoiceCheckbox;
        }

        private ListLabelledCheckBox CreateGroupBOMsSwitch()
        {
            // Bound by literal name to GroupBOMsIntoASingleLine on the view model. The label may
            // wrap onto more lines.
            var groupBillOfMaterialsIntoSingleLineItem = new ListLabelledCheckBox(Context, AppStrings.GroupBOMsIntoASingleLine)
                {
                    IsLabelTextMultiline = true,
                    LegacyBindings = { { "IsChecked", ViewModel, "GroupBOMsIntoASingleLine" } },
                };

            return groupBillOfMaterialsIntoSingleLineItem;
        }

    }
}
