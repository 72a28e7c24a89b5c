/*
 * Builds the edit screen for a product invoice line. The first section has a product row that
 * opens product selection, followed by the description. Below it are the pricing rows and an
 * options section with an optional account code picker and a tax rate picker. Services from
 * InitializeServices are needed by InitializeTableView. A TaxRateAddedMessage subscription,
 * removed in Dispose, moves the tax rate picker to a newly added rate.
 */
using JalneTia.Common.Services.Settings;
using Mellatra.Core.Application.Messaging.Models.Settings;

namespace JalneTia
{
    public class ProductInvoiceLineDetailView : ToolBarTableView<ProductInvoiceLineDetailViewModel>
    {
        /// <summary>
        /// The view itself is the subscription key, so Unsubscribe with `this` undoes the Subscribe
        /// call.
        /// </summary>
        private Mellatra.Core.Application.Messaging.Interfaces.IMessagingService _messagingService;
        /// <summary>
        /// Handed to CreateTaxRateView, together with the role permission service.
        /// </summary>
        private ITaxRateSettingsService _taxRateSettingsService;
        private IRolePermissionService _rolePermissionService;

        public ProductInvoiceLineDetailView(MainActivity mainActivity, ProductInvoiceLineDetailViewModel viewModel) :
            base(mainActivity, viewModel)
        {
        }

        protected override void InitializeServices()
        {
            // Each service is fetched from the app context when the view is set up.
            _messagingService = AppContext.GetService<Mellatra.Core.Application.Messaging.Interfaces.IMessagingService>();
            _taxRateSettingsService = AppContext.GetService<ITaxRateSettingsService>();
            _rolePermissionService = AppContext.GetService<IRolePermissionService>();
        }

        #region Base Overrides

        /// <summary>
        /// Centred title that may use all space between the buttons.
        /// </summary>
        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.InvoiceLine;
            toolBar.AllowTitleViewToFillRemainingSpace = true;
            toolBar.TitleView.TextAlignment = Android.Views.TextAlignment.Center;

            var toolBarLeftButton = new ToolBarButton(Context, SystemButtonType.Cancel, () => ViewModel.Cancel());
            toolBar.LeftView = toolBarLeftButton;
            // A fixed literal for accessibility, independent of the localised captions.
            toolBarLeftButton.ContentDescription = "Cancel";
            
            var toolBarRightAnotherButton = new ToolBarButton(Context, SystemButtonType.Success, AppStrings.AddAnotherCaption, () => ViewModel.AddAnother());
            toolBarRightAnotherButton.ContentDescription = "AddAnother";

            var toolBarRightButton = new ToolBarButton(Context, SystemButtonType.Done, () => ViewModel.Done());
            toolBarRightButton.ContentDescription = "Done";

            // Done comes first in the list of right-hand buttons, ahead of Add Another.
            toolBar.RightViews = new List<ToolBarButton> { toolBarRightButton, toolBarRightAnotherButton };
        }

        /// <summary>
        /// Only the product line puts a product picker above the description.
        /// </summary>
        protected override void InitializeTableView(TableView tableView)
        {
            var invoiceLine = ViewModel.InvoiceLine;
            var section = new TableViewSection(Context)
                              {
                                  invoiceLine.CreateProductView(Context, (s, e) => ViewModel.SelectProduct()), 
                                  invoiceLine.CreateDescriptionView(Context, null),
                              };
            tableView.Sections.Add(section);

            // The amount row is the only one in this section that is given the view model.
            var section2 = new TableViewSection(Context, AppStrings.PricingDetails)
                               {
                                   invoiceLine.CreateQuantityView(Context),
                                   invoiceLine.CreateUnitPriceView(Context),
                                   invoiceLine.CreateDiscountView(Context),
                                   invoiceLine.CreateAmountView(Context, ViewModel),
                               };
            tableView.Sections.Add(section2);

            var section3 = new TableViewSection(Context, AppStrings.MoreOptions);
            // When shown, the picker binds "InvoiceLine.AccountCode" and uses
            // "InvoiceLine.Invoice.CanUpdate" as its second path.
            if (ViewModel.IsAccountCodesVisible)
            {
                section3.Add(CreateAccountCodePicker($"{nameof(ViewModel.InvoiceLine)}.{nameof(ViewModel.InvoiceLine.AccountCode)}",
                                                    $"{nameof(ViewModel.InvoiceLine)}.{nameof(ViewModel.InvoiceLine.Invoice)}.{nameof(ViewModel.InvoiceLine.Invoice.CanUpdate)}",
                                                    ViewModel.AccountCodesToSelect));
            }
            // Cast so the message handler can set the selected item and refresh.
            var taxRate = invoiceLine.CreateTaxRateView(Context, _taxRateSettingsService, _rolePermissionService) as ListPickList;
            // The handler keeps a reference to this picker and selects each newly added tax rate
            // in it.
            _messagingService.Subscribe<TaxRateAddedMessage>(this, message =>
            {
                // The rate is looked up by the id carried in the message.
                var taxRateEntity = MellatraDomainContext.Default.TaxRates.FirstOrDefault(t => t.Id == message.TaxRateId);
                if (taxRateEntity == null)
                {
                    // An unknown id leaves the picker as it was.
                    return;
                }

                taxRate.SelectedItem = taxRateEntity;
                // Redraws the row after the selection is set in code.
                taxRate.Refresh();
            });
            section3.Add(taxRate);
            tableView.Sections.Add(section3);
        }

        /// <summary>
        /// Unsubscribes after base disposal, whether or not disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            TearDownListeners();
        }

        /// <summary>
        /// Keyed on this view, matching the earlier Subscribe.
        /// </summary>
        private void TearDownListeners()
        {
            _messagingService.Unsubscribe<TaxRateAddedMessage>(this);
        }
        #endregion
    }
}
