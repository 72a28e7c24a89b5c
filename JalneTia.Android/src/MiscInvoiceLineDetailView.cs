/*
 * Builds the edit screen for a miscellaneous invoice line: description, pricing rows, and an
 * options section with an optional account code picker and a tax rate picker. Toolbar buttons
 * forward Cancel, Done and Add Another to the view model. The service fields are filled in
 * InitializeServices and are needed later by InitializeTableView. A TaxRateAddedMessage
 * subscription keeps the tax rate picker on a newly added rate until Dispose unsubscribes it.
 */
using Android.Widget;
using Mellatra.Core.Application.Messaging.Models.Settings;
using JalneTia.Common.Services.Settings;

namespace JalneTia
{
    public class MiscInvoiceLineDetailView : ToolBarTableView<MiscInvoiceLineDetailViewModel>
    {
        /// <summary>
        /// Holds the same description row instance that is placed in the first section of the
        /// table.
        /// </summary>
        private ListLabelledEditText _description;
        /// <summary>
        /// Subscriptions on this service are keyed by this view, so Subscribe and Unsubscribe must
        /// both pass `this`.
        /// </summary>
        private Mellatra.Core.Application.Messaging.Interfaces.IMessagingService _messagingService;
        /// <summary>
        /// Used, with the role permission service, only to build the tax rate row.
        /// </summary>
        private ITaxRateSettingsService _taxRateSettingsService;
        private IRolePermissionService _rolePermissionService;

        public MiscInvoiceLineDetailView(MainActivity mainActivity, MiscInvoiceLineDetailViewModel viewModel) :
            base(mainActivity, viewModel)
        {
        }

        protected override void InitializeServices()
        {
            // Resolved from the app context each time a view instance is set up.
            _messagingService = AppContext.GetService<Mellatra.Core.Application.Messaging.Interfaces.IMessagingService>();
            _taxRateSettingsService = AppContext.GetService<ITaxRateSettingsService>();
            _rolePermissionService = AppContext.GetService<IRolePermissionService>();
        }

        #region Base Overrides

        /// <summary>
        /// The title is centred and allowed to fill the space between the left and right buttons.
        /// </summary>
        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.InvoiceLine;
            toolBar.AllowTitleViewToFillRemainingSpace = true;
            toolBar.TitleView.TextAlignment = Android.Views.TextAlignment.Center;

            var toolBarLeftButton = new ToolBarButton(Context, SystemButtonType.Cancel, () => ViewModel.Cancel());
            toolBar.LeftView = toolBarLeftButton;
            // This literal label, and the others below, stay the same across locales, unlike the
            // captions.
            toolBarLeftButton.ContentDescription = "Cancel";

            var toolBarRightAnotherButton = new ToolBarButton(Context, SystemButtonType.Success, AppStrings.AddAnotherCaption, () => ViewModel.AddAnother());
            toolBarRightAnotherButton.ContentDescription = "AddAnother";

            var toolBarRightButton = new ToolBarButton(Context, SystemButtonType.Done, () => ViewModel.Done());
            toolBarRightButton.ContentDescription = "Done";

            // Two right-hand buttons are given as a list, with Done first.
            toolBar.RightViews = new List<ToolBarButton> { toolBarRightButton, toolBarRightAnotherButton };
        }

        /// <summary>
        /// Unlike the labour line, this screen has no work type row. The options section ends with
        /// the tax rate.
        /// </summary>
        protected override void InitializeTableView(TableView tableView)
        {
            var invoiceLine = ViewModel.InvoiceLine;
            // Kept in a field, and also placed as the only row of the first section.
            _description = invoiceLine.CreateDescriptionView(Context, null);
            var section = new TableViewSection(Context)
                              {
                                  _description,
                              };
            tableView.Sections.Add(section);

            // Quantity, unit price, discount and amount are shown together. Only the amount row is
            // given the view model.
            var section2 = new TableViewSection(Context, AppStrings.PricingDetails)
                               {
                                   invoiceLine.CreateQuantityView(Context),
                                   invoiceLine.CreateUnitPriceView(Context),
                                   invoiceLine.CreateDiscountView(Context),
                                   invoiceLine.CreateAmountView(Context, ViewModel),
                               };
            tableView.Sections.Add(section2);

            var section3 = new TableViewSection(Context, AppStrings.MoreOptions);
            // The account code picker binds to "InvoiceLine.AccountCode" and uses
            // "InvoiceLine.Invoice.CanUpdate" as its second path, both built with nameof.
            if (ViewModel.IsAccountCodesVisible)
            {
                section3.Add(CreateAccountCodePicker($"{nameof(ViewModel.InvoiceLine)}.{nameof(ViewModel.InvoiceLine.AccountCode)}",
                                                    $"{nameof(ViewModel.InvoiceLine)}.{nameof(ViewModel.InvoiceLine.Invoice)}.{nameof(ViewModel.InvoiceLine.Invoice.CanUpdate)}",
                                                    ViewModel.AccountCodesToSelect));
            }
            // Cast so the handler can change the picker's selection directly.
            var taxRate = invoiceLine.CreateTaxRateView(Context, _taxRateSettingsService, _rolePermissionService) as ListPickList;
            // The lambda closes over taxRate, so each message updates the picker created in this
            // call.
            _messagingService.Subscribe<TaxRateAddedMessage>(this, message =>
            {
                // The id in the message is matched against the rates in the default domain
                // context.
                var taxRateEntity = MellatraDomainContext.Default.TaxRates.FirstOrDefault(t => t.Id == message.TaxRateId);
                if (taxRateEntity == null)
                {
                    // Nothing changes when the id is not found.
                    return;
                }

                taxRate.SelectedItem = taxRateEntity;
                taxRate.Refresh();
            });
            section3.Add(taxRate);
            // The options section is added last, so it appears after pricing.
            tableView.Sections.Add(section3);
        }

        /// <summary>
        /// Base disposal runs first, then the tax rate subscription is dropped.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            TearDownListeners();
        }

        private void TearDownListeners()
        {
            // Removes the handler registered for this view in InitializeTableView.
            _messagingService.Unsubscribe<TaxRateAddedMessage>(this);
        }

        #endregion
    }
}
