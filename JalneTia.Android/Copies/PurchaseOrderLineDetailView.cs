/*
 * Builds the edit screen for a single purchase order line. All controls are created and bound
 * locally inside InitializeTableView, with no fields and no OnBind. Editable values bind to
 * PurchaseOrderLine properties and are enabled through the parent order's CanUpdate. The tax
 * picker's enabled state and the presence of the delete button are decided once, when the table is
 * built.
 */
using Android.Widget;
using JalneTia.Entities;
using JalneTia.Framework.Controls;

namespace JalneTia
{
    public class PurchaseOrderLineDetailView : ToolBarTableView<PurchaseOrderLineDetailViewModel>
    {
        public PurchaseOrderLineDetailView(MainActivity mainActivity, PurchaseOrderLineDetailViewModel viewModel)
            : base(mainActivity, viewModel)
        {
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.PurchaseOrderLine;
            // The back button pops this view from the workspace.
            var backButton = new ToolBarButton(Context, SystemButtonType.Back, () => PopFromWorkspace(true));
            toolBar.LeftView = backButton;
        }

        protected override void InitializeTableView(TableView tableView)
        {
            var section = new TableViewSection(Context);
            tableView.Sections.Add(section);

            // Item code is shown read-only and cannot be changed here.
            var itemCode = new ListLabelledTextView(Context, AppStrings.ItemCode)
            {
                IsEnabled = false
            };
            itemCode.Bindings.Add("Text", ViewModel, "PurchaseOrderLine.ItemCode");
            section.Add(itemCode);

            var description = new ListLabelledEditText(Context, AppStrings.Description)
            {
                Orientation = Orientation.Vertical,
                IsMultiline = true,
                EntrySize = MultilineEntrySize.Long
            };
            description.Bindings.Add("Text", ViewModel, "PurchaseOrderLine.Description");
            description.Bindings.Add("IsEnabled", ViewModel, "PurchaseOrderLine.PurchaseOrder.CanUpdate");
            section.Add(description);

            // Quantity rejects negatives and keeps a zero visible instead of clearing it.
            var quantityNumberEdit = new ListLabelledNumberEdit(Context, AppStrings.Quantity)
            {
                DecimalFormat = DecimalFormat.Quantity,
                AllowNegatives = false,
                ClearWhenZero = false
            };
            quantityNumberEdit.Bindings.Add("Value", ViewModel, "PurchaseOrderLine.Quantity");
            quantityNumberEdit.Bindings.Add("IsEnabled", ViewModel, "PurchaseOrderLine.PurchaseOrder.CanUpdate");
            section.Add(quantityNumberEdit);

            // Unlike quantity and discount, unit price accepts negative values.
            var unitPriceNumberEdit = new ListLabelledNumberEdit(Context, AppStrings.UnitPrice)
            {
                DecimalFormat = DecimalFormat.Price,
                AllowNegatives = true,
                ClearWhenZero = false
            };
            unitPriceNumberEdit.Bindings.Add("Value", ViewModel, "PurchaseOrderLine.UnitPrice");
            unitPriceNumberEdit.Bindings.Add("IsEnabled", ViewModel, "PurchaseOrderLine.PurchaseOrder.CanUpdate");
            section.Add(unitPriceNumberEdit);

            var discountPercentageNumberEdit = new ListLabelledPercentageEdit(Context, AppStrings.DiscountPercentage)
            {
                AllowNegatives = false,
                ClearWhenZero = false
            };
            discountPercentageNumberEdit.Bindings.Add("Value", ViewModel, "PurchaseOrderLine.DiscountPercentage");
            discountPercentageNumberEdit.Bindings.Add("IsEnabled", ViewModel, "PurchaseOrderLine.PurchaseOrder.CanUpdate");
            section.Add(discountPercentageNumberEdit);

            // Amount is read-only text, formatted from the line's Amount by the currency
            // converter.
            var amount = new ListLabelledTextView(Context, AppStrings.Amount)
            {
                IsEnabled = false
            };
            amount.Bindings.Add("Text", ViewModel, "PurchaseOrderLine.Amount", BindingMode.TwoWay, new CurrencyToStringTypeConverter());
            section.Add(amount);

            // IsEnabled is computed once, not bound, so it does not follow later changes. For
            // example, CanUpdate true and HasNoTax true leave the picker disabled.
            var taxRateListItem = new ListPickList(Context, AppStrings.TaxRate)
            {
                ItemsSource = MellatraDomainContext.Default.ActiveTaxRates,
                DisplayPath = "Description",
                IsEnabled = ViewModel.PurchaseOrderLine.PurchaseOrder.CanUpdate && !ViewModel.PurchaseOrderLine.PurchaseOrder.HasNoTax
            };
            taxRateListItem.Bindings.Add("SelectedItem", ViewModel, "PurchaseOrderLine.TaxRate");
            // With text no longer taken from the selected item, the displayed text comes from the
            // TaxRateDescription binding instead.
            taxRateListItem.IsTextBoundToSelectedItem = false;
            taxRateListItem.Bindings.Add("Text", ViewModel, "PurchaseOrderLine.TaxRateDescription");
            section.Add(taxRateListItem);

            // The account code picker is added only when the view model allows it; it binds the
            // code and the parent's CanUpdate and lists AccountCodesToSelect.
            if (ViewModel.IsAccountCodesVisible)
            {
                section.Add(CreateAccountCodePicker(
                    "PurchaseOrderLine.AccountCode",
                    "PurchaseOrderLine.PurchaseOrder.CanUpdate",
                    ViewModel.AccountCodesToSelect));
            }

            // Delete is offered only if the order can be updated at build time; there is no
            // binding to hide it later.
            if (ViewModel.PurchaseOrderLine.PurchaseOrder.CanUpdate)
            {
                var deleteButton = new ListButton(Context, SystemButtonType.Delete, () => ViewModel.Delete());
                section.Add(deleteButton);
            }
        }

        /// <summary>
        /// Screen data is sent before the base show runs.
        /// </summary>
        protected override void OnShow()
        {
            ViewModel.SendScreenData();

            base.OnShow();
        }
    }
}
