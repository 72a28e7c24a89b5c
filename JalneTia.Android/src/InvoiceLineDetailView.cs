/*
 * Builds the Android detail screen for one invoice line. It has a toolbar with a back button and a
 * table of three sections: item details, pricing and more options. The rows are bound to the view
 * model's InvoiceLine through dotted property paths. Services are resolved in InitializeServices
 * and then used while the table is built. Users with settings access get an add button on the tax
 * rate picker and a TaxRateAddedMessage subscription that selects the new rate, and Dispose
 * removes that subscription. Most editable rows are enabled through a binding to the parent
 * invoice's CanUpdate.
 */
using Android.Content;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;
using Mellatra.Core.Application.Messaging.Interfaces;
using Mellatra.Core.Application.Messaging.Models.Settings;
using JalneTia.Common.Services.Settings;

namespace JalneTia
{
    public class InvoiceLineDetailView : ToolBarTableView<InvoiceLineDetailViewModel>
    {
        /// <summary>
        /// These are resolved in InitializeServices and are null until then. InitializeTableView
        /// and TearDownListeners both read them.
        /// </summary>
        private IMessagingService _messagingService;
        private ITaxRateSettingsService _taxRateSettingsService;
        private IRolePermissionService _rolePermissionService;

        public InvoiceLineDetailView(MainActivity mainActivity, InvoiceLineDetailViewModel viewModel)
            : base(mainActivity, viewModel)
        {
        }

        protected override void InitializeServices()
        {
            _messagingService = AppContext.GetService<IMessagingService>();
            _taxRateSettingsService = AppContext.GetService<ITaxRateSettingsService>();
            _rolePermissionService = AppContext.GetService<IRolePermissionService>();
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.InvoiceLine;
            // Back only pops this view from the workspace; the toolbar offers no save or cancel
            // button.
            var backButton = new ToolBarButton(Context, SystemButtonType.Back, () => PopFromWorkspace());
            toolBar.LeftView = backButton;
        }

        protected override void InitializeTableView(TableView tableView)
        {
            var detailSection = new TableViewSection(Context);
            tableView.Sections.Add(detailSection);

            var itemCodeView = new ListLabelledTextView(Context, AppStrings.ItemCode);
            // Item code is display-only. Each interpolated path is built from nameof parts, for
            // example "InvoiceLine.ItemCode", so the path follows any rename of those properties.
            itemCodeView.IsEnabled = false;
            itemCodeView.LegacyBindings.Add(nameof(itemCodeView.Text), ViewModel, $"{nameof(ViewModel.InvoiceLine)}.{nameof(InvoiceLineEntity.ItemCode)}");
            detailSection.Add(itemCodeView);
            itemCodeView.SetAutomationReference("ItemCode");

            var descriptionView = new ListLabelledEditText(Context, AppStrings.Description);
            descriptionView.Orientation = global::Android.Widget.Orientation.Vertical;
            descriptionView.IsMultiline = true;
            descriptionView.EntrySize = MultilineEntrySize.Large;
            descriptionView.LegacyBindings.Add(nameof(descriptionView.Text), ViewModel, $"{nameof(ViewModel.InvoiceLine)}.{nameof(InvoiceLineEntity.Description)}");
            // Editing is allowed only while the path "InvoiceLine.Invoice.CanUpdate" is true.
            // Quantity, unit price and discount repeat the same enabled binding.
            descriptionView.LegacyBindings.Add(nameof(descriptionView.IsEnabled), ViewModel, $"{nameof(ViewModel.InvoiceLine)}.{nameof(InvoiceLineEntity.Invoice)}.{nameof(InvoiceEntity.CanUpdate)}");
            detailSection.Add(descriptionView);
            descriptionView.SetAutomationReference("Description");

            var pricingDetailSection = new TableViewSection(Context, AppStrings.PricingDetails);
            tableView.Sections.Add(pricingDetailSection);

            var quantityView = new ListLabelledNumberEdit(Context, AppStrings.Quantity);
            // Quantity rejects negatives and keeps a zero visible instead of clearing the field.
            // The unit price row below differs only in allowing negatives and using the price
            // format.
            quantityView.DecimalFormat = DecimalFormat.Quantity;
            quantityView.AllowNegatives = false;
            quantityView.ClearWhenZero = false;
            quantityView.LegacyBindings.Add(nameof(quantityView.Value), ViewModel, $"{nameof(ViewModel.InvoiceLine)}.{nameof(InvoiceLineEntity.Quantity)}");
            quantityView.LegacyBindings.Add(nameof(quantityView.IsEnabled), ViewModel, $"{nameof(ViewModel.InvoiceLine)}.{nameof(InvoiceLineEntity.Invoice)}.{nameof(InvoiceEntity.CanUpdate)}");
            pricingDetailSection.Add(quantityView);
            quantityView.SetAutomationReference("Quantity");

            var unitPriceView = new ListLabelledNumberEdit(Context, AppStrings.UnitPrice);
            unitPriceView.DecimalFormat = DecimalFormat.Price;
            unitPriceView.AllowNegatives = true;
            unitPriceView.ClearWhenZero = false;
            unitPriceView.LegacyBindings.Add(nameof(unitPriceView.Value), ViewModel, $"{nameof(ViewModel.InvoiceLine)}.{nameof(InvoiceLineEntity.UnitPrice)}");
            unitPriceView.LegacyBindings.Add(nameof(unitPriceView.IsEnabled), ViewModel, $"{nameof(ViewModel.InvoiceLine)}.{nameof(InvoiceLineEntity.Invoice)}.{nameof(InvoiceEntity.CanUpdate)}");
            pricingDetailSection.Add(unitPriceView);
            unitPriceView.SetAutomationReference("UnitPrice");

            var discountView = new ListLabelledPercentageEdit(Context, AppStrings.DiscountPercentage);
            discountView.AllowNegatives = false;
            discountView.ClearWhenZero = false;
            discountView.LegacyBindings.Add(nameof(discountView.Value), ViewModel, $"{nameof(ViewModel.InvoiceLine)}.{nameof(InvoiceLineEntity.DiscountPercentage)}");
            discountView.LegacyBindings.Add(nameof(discountView.IsEnabled), ViewModel, $"{nameof(ViewModel.InvoiceLine)}.{nameof(InvoiceLineEntity.Invoice)}.{nameof(InvoiceEntity.CanUpdate)}");
            pricingDetailSection.Add(discountView);
            discountView.SetAutomationReference("DiscountPercentage");

            var amountView = new ListLabelledTextView(Context);
            // The label and the value are both bound. The label comes from the view model's
            // AmountLabelText. The amount flows one way through the currency converter, so this
            // disabled row never writes back.
            amountView.LegacyBindings.Add(nameof(amountView.LabelText), ViewModel, nameof(ViewModel.AmountLabelText));
            amountView.IsEnabled = false;
            amountView.LegacyBindings.Add(nameof(amountView.Text), ViewModel, $"{nameof(ViewModel.InvoiceLine)}.{nameof(InvoiceLineEntity.Amount)}", LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());
            pricingDetailSection.Add(amountView);
            amountView.SetAutomationReference("Amount");

            var moreOptionsSection = new TableViewSection(Context, AppStrings.MoreOptions);
            tableView.Sections.Add(moreOptionsSection);

            // The account code picker is added only when the view model reports account codes as
            // visible, and this is decided once, when the table is built.
            if (ViewModel.IsAccountCodesVisible)
            {
                moreOptionsSection.Add(CreateAccountCodePicker($"{nameof(ViewModel.InvoiceLine)}.{nameof(InvoiceLineEntity.AccountCode)}", $"{nameof(ViewModel.InvoiceLine)}.{nameof(InvoiceLineEntity.Invoice)}.{nameof(InvoiceEntity.CanUpdate)}", ViewModel.AccountCodesToSelect));
            }

            // Choices are re-read from the active tax rates through ItemsSourceFunc. The enabled
            // state is computed once here from CanUpdate and HasNoTax rather than bound, so an
            // invoice with no tax gets a read-only picker.
            var taxRate = new ListPickList(Context, AppStrings.TaxRate)
            {
                ItemsSourceFunc = () => MellatraDomainContext.Default.ActiveTaxRates,
                DisplayPath = nameof(TaxRateEntity.Description),
                IsEnabled = ViewModel.InvoiceLine.Invoice.CanUpdate && !ViewModel.InvoiceLine.Invoice.HasNoTax
            };
            taxRate.SetAutomationReference("TaxRate");
            // Only users with settings access see the add button, which opens the tax rate
            // settings flow. The message subscription then picks up the rate created there.
            if (_rolePermissionService.CanAccessSettings())
            {
                taxRate.IsAddButtonVisible = true;
                taxRate.AddButtonClick = (_, _) => _taxRateSettingsService.AddNewTaxRate();
                _messagingService.Subscribe<TaxRateAddedMessage>(this, (message) =>
                {
                    // The new rate is looked up by Id among all tax rates, and if none matches the
                    // message is ignored and the current selection stays. Otherwise SelectedItem,
                    // which is bound below to the line's TaxRate, is set, and Refresh redraws the
                    // picker.
                    var taxRateEntity = MellatraDomainContext.Default.TaxRates.FirstOrDefault(t => t.Id == message.TaxRateId);
                    if (taxRateEntity == null)
                    {
                        return;
                    }
                    taxRate.SelectedItem = taxRateEntity;
                    taxRate.Refresh();
                });
            }
            taxRate.LegacyBindings.Add(nameof(taxRate.SelectedItem), ViewModel, $"{nameof(ViewModel.InvoiceLine)}.{nameof(InvoiceLineEntity.TaxRate)}");
            // The picker text is not taken from the selected rate's Description. It is bound
            // separately to the line's TaxRateDescription.
            taxRate.IsTextBoundToSelectedItem = false;
            taxRate.LegacyBindings.Add(nameof(taxRate.Text), ViewModel, $"{nameof(ViewModel.InvoiceLine)}.{nameof(InvoiceLineEntity.TaxRateDescription)}");
            moreOptionsSection.Add(taxRate);

            // The delete row appears only if the invoice can be updated at build time. It calls
            // ViewModel.Delete.
            if (ViewModel.InvoiceLine.Invoice.CanUpdate)
            {
                var deleteButton = new ListButton(Context, SystemButtonType.Delete, () => ViewModel.Delete());
                moreOptionsSection.Add(deleteButton);
            }
        }

        /// <summary>
        /// Disposal also unsubscribes this view from TaxRateAddedMessage, so the messaging service
        /// no longer holds the handler that captures the tax rate picker.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            TearDownListeners();
        }

        private void TearDownListeners()
        {
            _messagingService.Unsubscribe<TaxRateAddedMessage>(this);
        }
    }
}
