/*
 * Builds a single-section editor for one supplier invoice line and binds each row to a
 * SupplierInvoiceLine path on the view model. Most editable fields follow the parent invoice's
 * CanUpdate through bindings. The tax rate picker's enabled state and the presence of the costed,
 * account-code and delete rows are decided once, when the table is built. The back button pops the
 * view from the workspace.
 */
using System;
using Android.Runtime;
using JalneTia.Common;
using Mellatra.Core;

namespace JalneTia
{
    public class SupplierInvoiceLineDetailView : ToolBarTableView<SupplierInvoiceLineDetailViewModel>
    {
        public SupplierInvoiceLineDetailView(MainActivity mainActivity, SupplierInvoiceLineDetailViewModel viewModel)
            : base(mainActivity, viewModel)
        {
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.SupplierInvoiceLine;

            // Back pops this view from the workspace directly rather than going through a
            // view-model close call.
            var backButton = new ToolBarButton(Context, SystemButtonType.Back, () => PopFromWorkspace(true))
                .SetAutomationIdForView("Back");

            toolBar.LeftView = backButton;
        }

        protected override void InitializeTableView(TableView tableView)
        {
            var detailsSection = new TableViewSection(Context);
            tableView.Sections.Add(detailsSection);

            var itemCode = new ListLabelledTextView(Context, AppStrings.ItemCode)
                .SetAutomationIdForView("ItemCode");

            itemCode.IsEnabled = false;
            itemCode.LegacyBindings.Add("Text", ViewModel, "SupplierInvoiceLine.ItemCode");
            detailsSection.Add(itemCode);

            var description = new ListLabelledEditText(Context, AppStrings.Description).SetAutomationIdForView("Description");
            description.Orientation = Android.Widget.Orientation.Vertical;
            description.IsMultiline = true;
            description.EntrySize = MultilineEntrySize.Large;
            description.LegacyBindings.Add("Text", ViewModel, "SupplierInvoiceLine.Description");
            description.LegacyBindings.Add("IsEnabled", ViewModel, "SupplierInvoiceLine.SupplierInvoice.CanUpdate");
            detailsSection.Add(description);

            var quantity = new ListLabelledNumberEdit(Context, AppStrings.Quantity).SetAutomationIdForView("Quantity");
            quantity.DecimalFormat = DecimalFormat.Quantity;
            // Quantity disallows negatives, while the unit price below allows them.
            quantity.AllowNegatives = false;
            quantity.ClearWhenZero = false;
            quantity.LegacyBindings.Add("Value", ViewModel, "SupplierInvoiceLine.Quantity");
            quantity.LegacyBindings.Add("IsEnabled", ViewModel, "SupplierInvoiceLine.SupplierInvoice.CanUpdate");
            detailsSection.Add(quantity);

            var price = new ListLabelledNumberEdit(Context, AppStrings.UnitPrice).SetAutomationIdForView("UnitPrice");
            price.DecimalFormat = DecimalFormat.Price;
            price.AllowNegatives = true;
            price.ClearWhenZero = false;
            price.LegacyBindings.Add("Value", ViewModel, "SupplierInvoiceLine.UnitPrice");
            price.LegacyBindings.Add("IsEnabled", ViewModel, "SupplierInvoiceLine.SupplierInvoice.CanUpdate");
            detailsSection.Add(price);

            var discountPercentage = new ListLabelledPercentageEdit(Context, AppStrings.DiscountPercentage).SetAutomationIdForView("DiscountPercentage");
            discountPercentage.AllowNegatives = false;
            discountPercentage.ClearWhenZero = false;
            discountPercentage.LegacyBindings.Add("Value", ViewModel, "SupplierInvoiceLine.DiscountPercentage");
            discountPercentage.LegacyBindings.Add("IsEnabled", ViewModel, "SupplierInvoiceLine.SupplierInvoice.CanUpdate");
            detailsSection.Add(discountPercentage);

            var amount = new ListLabelledTextView(Context, AppStrings.Amount).SetAutomationIdForView("Amount");
            amount.IsEnabled = false;
            // Amount is read-only and one-way: the value comes from the line and is formatted as
            // currency.
            amount.LegacyBindings.Add("Text", ViewModel, "SupplierInvoiceLine.Amount", LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());
            detailsSection.Add(amount);

            var taxRate = new ListPickList(Context, AppStrings.TaxRate).SetAutomationIdForView("TaxRate");
            taxRate.ItemsSource = MellatraDomainContext.Default.ActiveTaxRates;
            taxRate.DisplayPath = "Description";
            // The enabled state is computed once here, not bound. The picker is usable only on an
            // editable invoice without HasNoTax set, and later changes to either flag do not
            // update it.
            taxRate.IsEnabled = ViewModel.SupplierInvoiceLine.SupplierInvoice.CanUpdate
                && !ViewModel.SupplierInvoiceLine.SupplierInvoice.HasNoTax;

            taxRate.LegacyBindings.Add("SelectedItem", ViewModel, "SupplierInvoiceLine.TaxRate");
            // The displayed text comes from TaxRateDescription rather than from the selected
            // item's Description.
            taxRate.IsTextBoundToSelectedItem = false;
            taxRate.LegacyBindings.Add("Text", ViewModel, "SupplierInvoiceLine.TaxRateDescription");
            detailsSection.Add(taxRate);

            // The costed row is only considered for lines whose invoice has a Job.
            if (ViewModel.SupplierInvoiceLine?.SupplierInvoice?.Job != null)
            {
                // A job invoice shows the costed row when it was created after a fixed moment,
                // converted from UTC into database time before the comparison, or when it is
                // already FullyCopied to costs. Otherwise the row is absent.
                if (ViewModel.SupplierInvoiceLine.SupplierInvoice.CreatedOn > AppContext.Current.UTCDateTimeToDatabaseDateTime(new DateTime(2021, 3, 7, 18, 30, 00, DateTimeKind.Utc)) ||
                    ViewModel.SupplierInvoiceLine.SupplierInvoice.CopiedToCost == SupplierInvoiceCopiedToCostsState.FullyCopied)
                {
                    var costed = new ListLabelledStatusTextView(Context, AppStrings.Invoiced).SetAutomationIdForView("Costed");
                    costed.LegacyBindings.Add("Text", ViewModel.SupplierInvoiceLine, "CostedText");
                    // The status image is derived from the line's CopiedToCost through a converter
                    // that receives the Context.
                    costed.LegacyBindings.Add("StatusImage", ViewModel.SupplierInvoiceLine, "CopiedToCost", LegacyBindingMode.OneWay, new SupplierInvoiceLineCopiedToJobStatusConverter(Context));
                    detailsSection.Add(costed);
                }
            }

            if (ViewModel.IsAccountCodesVisible)
            {
                // The account picker binds its value to AccountCode and its enabled state to the
                // invoice's CanUpdate, and offers AccountCodesToSelect as choices.
                detailsSection.Add(
                    CreateAccountCodePicker(
                        "SupplierInvoiceLine.AccountCode",
                        "SupplierInvoiceLine.SupplierInvoice.CanUpdate",
                        ViewModel.AccountCodesToSelect));
            }

            // Delete is offered only when the invoice is editable at build time; unlike the field
            // bindings, this does not update if CanUpdate changes.
            if (ViewModel.SupplierInvoiceLine.SupplierInvoice.CanUpdate)
            {
                var deleteButton = new ListButton(Context, SystemButtonType.Delete, () => ViewModel.Delete())
                    .SetAutomationIdForView("Delete");

                detailsSection.Add(deleteButton);
            }
        }
    }
}
