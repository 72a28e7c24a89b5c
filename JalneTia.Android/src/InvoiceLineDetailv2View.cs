/*
 * Shows one invoice line with a read-only item code, an editable description, pricing fields, a
 * computed amount, and further options for account code, tax rate and deletion. Most inputs bind
 * IsEnabled to InvoiceLine.Invoice.CanUpdate, so they lock and unlock with the invoice while
 * shown; the tax rate picker and delete button instead check it once when the table is built. The
 * only toolbar action is back, which pops the view, so edits reach the line through bindings
 * alone.
 */
using LabelledCells;
using JalneTia.Common;
using Xamarin.Forms;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
    public class InvoiceLineDetailv2View : ToolBarTableView<InvoiceLineDetailv2ViewModel>
    {
        public InvoiceLineDetailv2View(MainActivity mainActivity, InvoiceLineDetailv2ViewModel viewModel) : base(mainActivity, viewModel)
        {

        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.InvoiceLine;

            var backButton = new ToolBarButton(Context, SystemButtonType.Back, () =>
            {
                PopFromWorkspace(true);
            });

            toolBar.LeftView = backButton;
        }

        protected override void InitializeTableView(TableView tableView)
        {
            var firstSection = new TableViewSection(Context);
            tableView.Sections.Add(firstSection);

            var itemCode = new ListLabelledTextView(Context, AppStrings.ItemCode);
            // Item code is always disabled; it only displays the bound value.
            itemCode.IsEnabled = false;
            itemCode.Bindings.Add("Text", ViewModel, "InvoiceLine.ItemCode");
            firstSection.Add(itemCode);

            var description = new ListLabelledEditText(Context, AppStrings.Description);
            description.Orientation = Android.Widget.Orientation.Vertical;
            description.IsMultiline = true;
            description.EntrySize = MultilineEntrySize.Small;
            description.Bindings.Add("Text", ViewModel, "InvoiceLine.Description");
            // Bound rather than set, so the field follows CanUpdate while the screen is open.
            description.Bindings.Add("IsEnabled", ViewModel, "InvoiceLine.Invoice.CanUpdate");
            firstSection.Add(description);

            var secondSection = new TableViewSection(Context, AppStrings.PricingDetails);
            tableView.Sections.Add(secondSection);

            // Quantity refuses negatives and keeps zero visible; unit price below allows
            // negatives; discount refuses them.
            var quantity = new ListLabelledNumberEdit(Context, AppStrings.Quantity);
            quantity.DecimalFormat = DecimalFormat.Quantity;
            quantity.AllowNegatives = false;
            quantity.ClearWhenZero = false;
            quantity.Bindings.Add("Value", ViewModel, "InvoiceLine.Quantity");
            quantity.Bindings.Add("IsEnabled", ViewModel, "InvoiceLine.Invoice.CanUpdate");
            secondSection.Add(quantity);

            var unitPrice = new ListLabelledNumberEdit(Context, AppStrings.UnitPrice);
            unitPrice.DecimalFormat = DecimalFormat.Price;
            unitPrice.AllowNegatives = true;
            unitPrice.ClearWhenZero = false;
            unitPrice.Bindings.Add("Value", ViewModel, "InvoiceLine.UnitPrice");
            unitPrice.Bindings.Add("IsEnabled", ViewModel, "InvoiceLine.Invoice.CanUpdate");
            secondSection.Add(unitPrice);

            var discount = new ListLabelledPercentageEdit(Context, AppStrings.DiscountPercentage);
            discount.AllowNegatives = false;
            discount.ClearWhenZero = false;
            discount.Bindings.Add("Value", ViewModel, "InvoiceLine.DiscountPercentage");
            discount.Bindings.Add("IsEnabled", ViewModel, "InvoiceLine.Invoice.CanUpdate");
            secondSection.Add(discount);

            // The label has no fixed caption; it comes from the view model's AmountLabelText.
            var amount = new ListLabelledTextView(Context);
            amount.Bindings.Add("LabelText", ViewModel, "AmountLabelText");
            amount.IsEnabled = false;
            // OneWay with a currency converter, so the amount is displayed as formatted currency
            // and never edited here.
            amount.Bindings.Add("Text", ViewModel, "InvoiceLine.Amount", BindingMode.OneWay, new CurrencyToStringTypeConverter());
            secondSection.Add(amount);

            var moreSection = new TableViewSection(Context, AppStrings.MoreOptions);
            tableView.Sections.Add(moreSection);

            if (ViewModel.IsAccountCodesVisible)
            {
                // Shown only when the view model enables account codes; the picker's enabled state
                // follows the invoice's CanUpdate path.
                moreSection.Add(CreateAccountCodePicker("InvoiceLine.AccountCode", "InvoiceLine.Invoice.CanUpdate", ViewModel.AccountCodesToSelect));
            }

            var taxRatePick = new ListPickList(Context, AppStrings.TaxRate);
            taxRatePick.ItemsSource = MellatraDomainContext.Default.ActiveTaxRates;
            taxRatePick.DisplayPath = "Description";
            // Computed once: enabled only when the invoice can be updated and is not tax-free; for
            // example CanUpdate true with HasNoTax true gives a disabled picker.
            taxRatePick.IsEnabled = ViewModel.InvoiceLine.Invoice.CanUpdate && (!ViewModel.InvoiceLine.Invoice.HasNoTax);
            taxRatePick.Bindings.Add("SelectedItem", ViewModel, "InvoiceLine.TaxRate");
            // With text no longer taken from the selected item, the shown text comes from the
            // separate binding to InvoiceLine.TaxRateDescription.
            taxRatePick.IsTextBoundToSelectedItem = false;
            taxRatePick.Bindings.Add("Text", ViewModel, "InvoiceLine.TaxRateDescription");
            moreSection.Add(taxRatePick);

            // The delete button is added only if the invoice was updatable when the table was
            // built; it is not removed if that changes later.
            if (ViewModel.InvoiceLine.Invoice.CanUpdate)
            {
                var deleteButton = new ListButton(Context, SystemButtonType.Delete, () =>
                {
                    ViewModel.Delete();
                });

                moreSection.Add(deleteButton);
            }
        }

        protected override void OnShow()
        {
            ViewModel.SendScreenData();
            base.OnShow();
        }
    }
}
