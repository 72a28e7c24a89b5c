/*
 * Builds the Android screen for one supplier invoice line as a single section. The editable rows
 * are bound to the view model's SupplierInvoiceLine and enabled through the parent invoice's
 * CanUpdate. Some parts are decided once, when the table is built, instead of being bound: whether
 * the tax rate is enabled, the costing status row, the account code picker and the delete button.
 * Those parts therefore reflect the line and invoice as they were at that moment. A Back button
 * pops the view from the workspace.
 */
using System;
using Android.Widget;

namespace JalneTia
{
	public class SupplierInvoiceLineDetailView : ToolBarTableView<SupplierInvoiceLineDetailViewModel>
	{
		public SupplierInvoiceLineDetailView(MainActivity mainActivity, SupplierInvoiceLineDetailViewModel viewModel) : base(mainActivity, viewModel)
		{
		}

		protected override void InitializeToolBar(ToolBar toolBar)
		{
			toolBar.Title = AppStrings.SupplierInvoiceLine;
			var leftView = new ToolBarButton(Context, SystemButtonType.Back, () =>
			{
				PopFromWorkspace(true);
			});
			toolBar.LeftView = leftView;
		}

		protected override void InitializeTableView(TableView tableView)
		{
			var details = new TableViewSection(Context);
			tableView.Sections.Add(details);
			var itemCode = new ListLabelledTextView(Context, AppStrings.ItemCode);
			itemCode.IsEnabled = false;
			itemCode.Bindings.Add("Text", ViewModel, "SupplierInvoiceLine.ItemCode");
			details.Add(itemCode);
			var description = new ListLabelledEditText(Context, AppStrings.Description);
			description.Orientation = Orientation.Vertical;
			description.IsMultiline = true;
			description.EntrySize = MultilineEntrySize.Small;
			description.Bindings.Add("Text", ViewModel, "SupplierInvoiceLine.Description");
			description.Bindings.Add("IsEnabled", ViewModel, "SupplierInvoiceLine.SupplierInvoice.CanUpdate");
			details.Add(description);
			var quantity = new ListLabelledNumberEdit(Context, AppStrings.Quantity);
			quantity.DecimalFormat = DecimalFormat.Quantity;
			// Quantity rejects negative entries, while the unit price below accepts them.
			quantity.AllowNegatives = false;
			quantity.ClearWhenZero = false;
			quantity.Bindings.Add("Value", ViewModel, "SupplierInvoiceLine.Quantity");
			quantity.Bindings.Add("IsEnabled", ViewModel, "SupplierInvoiceLine.SupplierInvoice.CanUpdate");
			details.Add(quantity);
			var unitPrice = new ListLabelledNumberEdit(Context, AppStrings.UnitPrice);
			unitPrice.DecimalFormat = DecimalFormat.Price;
			unitPrice.AllowNegatives = true;
			unitPrice.ClearWhenZero = false;
			unitPrice.Bindings.Add("Value", ViewModel, "SupplierInvoiceLine.UnitPrice");
			unitPrice.Bindings.Add("IsEnabled", ViewModel, "SupplierInvoiceLine.SupplierInvoice.CanUpdate");
			details.Add(unitPrice);
			var discountPercentage = new ListLabelledPercentageEdit(Context, AppStrings.DiscountPercentage);
			discountPercentage.AllowNegatives = false;
			discountPercentage.ClearWhenZero = false;
			discountPercentage.Bindings.Add("Value", ViewModel, "SupplierInvoiceLine.DiscountPercentage");
			discountPercentage.Bindings.Add("IsEnabled", ViewModel, "SupplierInvoiceLine.SupplierInvoice.CanUpdate");
			details.Add(discountPercentage);
			var amount = new ListLabelledTextView(Context, AppStrings.Amount);
			amount.IsEnabled = false;
			// Amount is display-only: the currency converter formats it and the OneWay binding
			// means nothing flows back to the line.
			amount.Bindings.Add("Text", ViewModel, "SupplierInvoiceLine.Amount", BindingMode.OneWay, new CurrencyToStringTypeConverter());
			details.Add(amount);
			var taxRate = new ListPickList(Context, AppStrings.TaxRate);
			taxRate.ItemsSource = MellatraDomainContext.Default.ActiveTaxRates;
			taxRate.DisplayPath = "Description";
			// This is evaluated once, not bound. Tax can be picked only when the invoice is
			// editable and HasNoTax is false, and a later change to either flag does not update
			// this row.
			taxRate.IsEnabled = ViewModel.SupplierInvoiceLine.SupplierInvoice.CanUpdate && !ViewModel.SupplierInvoiceLine.SupplierInvoice.HasNoTax;
			taxRate.Bindings.Add("SelectedItem", ViewModel, "SupplierInvoiceLine.TaxRate");
			// The displayed text comes from TaxRateDescription instead of the selected item's
			// DisplayPath.
			taxRate.IsTextBoundToSelectedItem = false;
			taxRate.Bindings.Add("Text", ViewModel, "SupplierInvoiceLine.TaxRateDescription");
			details.Add(taxRate);

			// The costing status row is added only when the line has an invoice linked to a job.
			// Even then, the invoice must either have been created after a fixed UTC cutoff,
			// converted to database time before comparing, or have a CopiedToCost state of Costed.
			if (ViewModel.SupplierInvoiceLine?.SupplierInvoice?.Job != null)
			{
				if (ViewModel.SupplierInvoiceLine.SupplierInvoice.CreatedOn > AppContext.Current.UTCDateTimeToDatabaseDateTime(new DateTime(2021, 03, 07, 18, 30, 00, DateTimeKind.Utc)) || ViewModel.SupplierInvoiceLine.SupplierInvoice.CopiedToCost == SupplierInvoiceCopiedToCostsState.Costed)
				{
					var invoiced = new ListLabelledStatusTextView(Context, AppStrings.Invoiced);
					invoiced.Bindings.Add("Text", ViewModel.SupplierInvoiceLine, "CostedText");
					invoiced.Bindings.Add("StatusImage", ViewModel.SupplierInvoiceLine, "CopiedToCost", BindingMode.OneWay, new SupplierInvoiceLineCopiedToJobStatusConverter(Context));
					details.Add(invoiced);
				}
			}

			// The account code picker is enabled through the same CanUpdate path as the other
			// editable rows and offers AccountCodesToSelect.
			if (ViewModel.IsAccountCodesVisible)
			{
				details.Add(CreateAccountCodePicker("SupplierInvoiceLine.AccountCode", "SupplierInvoiceLine.SupplierInvoice.CanUpdate", ViewModel.AccountCodesToSelect));
			}

			// Delete is offered only when the invoice was editable at the time the table was
			// built.
			if (ViewModel.SupplierInvoiceLine.SupplierInvoice.CanUpdate)
			{
				var delete = new ListButton(Context, SystemButtonType.Delete, () => ViewModel.Delete());
				details.Add(delete);
			}
		}

		protected override void OnShow()
		{
			ViewModel.SendScreenData();
			base.OnShow();
		}
	}
}
