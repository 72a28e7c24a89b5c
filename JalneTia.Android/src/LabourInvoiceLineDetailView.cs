/*
 * Builds the edit screen for a labour invoice line. The toolbar has Cancel, Done and Add Another
 * buttons that call the view model, and the table has three sections whose rows are produced by
 * factory methods on the invoice line. InitializeServices must fill the service fields before
 * InitializeTableView runs, because the tax rate row and the message subscription both read them.
 * While the view is alive, a TaxRateAddedMessage moves the tax rate picker to the new rate, and
 * Dispose removes that subscription.
 */
using Android.Widget;
using Mellatra.Core.Application.Messaging.Models.Settings;
using JalneTia.Common.Services.Settings;

namespace JalneTia
{
    public class LabourInvoiceLineDetailView : ToolBarTableView<LabourInvoiceLineDetailViewModel>
    {
        /// <summary>
        /// Resolved in InitializeServices. The view registers itself as the subscriber key, so the
        /// later Unsubscribe with `this` removes the same handler.
        /// </summary>
        private Mellatra.Core.Application.Messaging.Interfaces.IMessagingService _messagingService;
        /// <summary>
        /// Both this and the role permission service are handed to CreateTaxRateView, which builds
        /// the tax rate row from them.
        /// </summary>
        private ITaxRateSettingsService _taxRateSettingsService;
        private IRolePermissionService _rolePermissionService;

        public LabourInvoiceLineDetailView(MainActivity mainActivity, LabourInvoiceLineDetailViewModel viewModel) :
            base(mainActivity, viewModel)
        {
        }

        protected override void InitializeServices()
        {
            // All three services come from the app-wide container, once per view instance.
            _messagingService = AppContext.GetService<Mellatra.Core.Application.Messaging.Interfaces.IMessagingService>();
            _taxRateSettingsService = AppContext.GetService<ITaxRateSettingsService>();
            _rolePermissionService = AppContext.GetService<IRolePermissionService>();
        }

        #region Base Overrides

        /// <summary>
        /// The title is centred and may take the width left over by the side buttons.
        /// </summary>
        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.InvoiceLine;
            toolBar.AllowTitleViewToFillRemainingSpace = true;
            toolBar.TitleView.TextAlignment = Android.Views.TextAlignment.Center;

            var toolBarLeftButton = new ToolBarButton(Context, SystemButtonType.Cancel, () => ViewModel.Cancel());
            toolBar.LeftView = toolBarLeftButton;
            // ContentDescription is set to fixed, non-localised strings, which accessibility
            // tooling can use to find each button whatever the UI language.
            toolBarLeftButton.ContentDescription = "Cancel";

            var toolBarRightAnotherButton = new ToolBarButton(Context, SystemButtonType.Success, AppStrings.AddAnotherCaption, () => ViewModel.AddAnother());
            toolBarRightAnotherButton.ContentDescription = "AddAnother";

            var toolBarRightButton = new ToolBarButton(Context, SystemButtonType.Done, () => ViewModel.Done());
            toolBarRightButton.ContentDescription = "Done";

            // Done is placed first in RightViews, ahead of Add Another.
            toolBar.RightViews = new List<ToolBarButton> { toolBarRightButton, toolBarRightAnotherButton };
        }

        /// <summary>
        /// The first section holds only the description, the second holds the pricing rows, and the
        /// third holds optional account code, tax rate and work type rows.
        /// </summary>
        protected override void InitializeTableView(TableView tableView)
        {
            var invoiceLine = ViewModel.InvoiceLine;

            var section = new TableViewSection(Context)
                              {
                                  invoiceLine.CreateDescriptionView(Context, null),
                              };
            tableView.Sections.Add(section);

            // CreateAmountView is the only pricing row that also receives the view model.
            var section2 = new TableViewSection(Context, AppStrings.PricingDetails)
                               {
                                   invoiceLine.CreateQuantityView(Context),
                                   invoiceLine.CreateUnitPriceView(Context),
                                   invoiceLine.CreateDiscountView(Context),
                                   invoiceLine.CreateAmountView(Context, ViewModel),
                               };
            tableView.Sections.Add(section2);

            var section3 = new TableViewSection(Context, AppStrings.MoreOptions);
            // The account code row is added only when the view model allows it. The nameof strings
            // resolve to "InvoiceLine.AccountCode" for the value and
            // "InvoiceLine.Invoice.CanUpdate" for the second binding path.
            if (ViewModel.IsAccountCodesVisible)
            {
                section3.Add(CreateAccountCodePicker($"{nameof(ViewModel.InvoiceLine)}.{nameof(ViewModel.InvoiceLine.AccountCode)}",
                                                    $"{nameof(ViewModel.InvoiceLine)}.{nameof(ViewModel.InvoiceLine.Invoice)}.{nameof(ViewModel.InvoiceLine.Invoice.CanUpdate)}",
                                                    ViewModel.AccountCodesToSelect));
            }
            // The row is cast to ListPickList so the message handler below can set SelectedItem
            // and call Refresh on it.
            var taxRate = invoiceLine.CreateTaxRateView(Context, _taxRateSettingsService, _rolePermissionService) as ListPickList;
            // The handler captures the picker created just above. When a tax rate is added
            // elsewhere, the handler moves the picker to that new rate.
            _messagingService.Subscribe<TaxRateAddedMessage>(this, message =>
            {
                // The message carries only an id, so the entity is looked up in the default domain
                // context. FirstOrDefault yields null when no rate has that id.
                var taxRateEntity = MellatraDomainContext.Default.TaxRates.FirstOrDefault(t => t.Id == message.TaxRateId);
                if (taxRateEntity == null)
                {
                    // An id with no matching rate leaves the current selection unchanged.
                    return;
                }

                taxRate.SelectedItem = taxRateEntity;
                // Refresh redraws the row after the selection is set in code.
                taxRate.Refresh();
            });
            section3.Add(taxRate);
            // Only the labour line has a work type row. Its callback lets the user create a new
            // work type from the picker.
            section3.Add(invoiceLine.CreateWorkTypeView(Context, ViewModel.AddNewWorkType));
            tableView.Sections.Add(section3);
        }

        /// <summary>
        /// The subscription is removed after base cleanup, whatever the value of disposing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            TearDownListeners();
        }

        /// <summary>
        /// Keyed on this view, matching the Subscribe call in InitializeTableView.
        /// </summary>
        private void TearDownListeners()
        {
            _messagingService.Unsubscribe<TaxRateAddedMessage>(this);
        }
        #endregion
    }
}
