/*
 * Builds a one-section form for a single invoice line, with a back button that pops the view from
 * the workspace. Each field binds to a property path under the view model's InvoiceLine. The
 * editable fields also bind IsEnabled to the invoice's CanUpdate, so a locked invoice shows them
 * read-only, while item code and amount are always disabled. Screen data is sent to the view model
 * each time the view is shown.
 */
using Android.Content;
using Android.Widget;

namespace JalneTia
{
	public class InvoiceLineDetailView : ToolBarTableView<InvoiceLineDetailViewModel>
	{
		public InvoiceLineDetailView(MainActivity mainActivity, InvoiceLineDetailViewModel viewModel)
			: base(mainActivity, viewModel)
		{
		}

		protected override void InitializeToolBar(ToolBar toolBar)
		{
			toolBar.Title = AppStrings.InvoiceLine;

			var backButton = new ToolBarButton(Context, SystemButtonType.Back, () => PopFromWorkspace(true));
			toolBar.LeftView = backButton;
		}

		protected override void InitializeTableView(TableView tableView)
		{
			var section = new TableViewSection(Context);
			tableView.Sections.Add(section);

			var itemCodeTextView = new ListLabelledTextView(Context, AppStrings.ItemCode)
			{
				IsEnabled = false
			};
			itemCodeTextView.Bindings.Add(nameof(itemCodeTextView.Text), ViewModel, "InvoiceLine.ItemCode");
			section.Add(itemCodeTextView);

			var descriptionEdit = new ListLabelledEditText(Context, AppStrings.Description)
			{
				Orientation = Orientation.Vertical,
				IsMultiline = true,
				EntrySize = MultilineEntrySize.Large
			};
			descriptionEdit.Bindings.Add(nameof(descriptionEdit.Text), ViewModel, "InvoiceLine.Description");
			descriptionEdit.Bindings.Add(nameof(descriptionEdit.IsEnabled), ViewModel, "InvoiceLine.Invoice.CanUpdate");
			section.Add(descriptionEdit);

			// Quantity rejects negatives while unit price below accepts them, and neither field
			// blanks out a zero value.
			var quantityEdit = new ListLabelledNumberEdit(Context, AppStrings.Quantity)
			{
				DecimalFormat = DecimalFormat.Quantity,
				AllowNegatives = false,
				ClearWhenZero = false
			};
			quantityEdit.Bindings.Add(nameof(quantityEdit.Value), ViewModel, "InvoiceLine.Quantity");
			quantityEdit.Bindings.Add(nameof(quantityEdit.IsEnabled), ViewModel, "InvoiceLine.Invoice.CanUpdate");
			section.Add(quantityEdit);

			var unitPriceEdit = new ListLabelledNumberEdit(Context, AppStrings.UnitPrice)
			{
				DecimalFormat = DecimalFormat.Price,
				AllowNegatives = true,
				ClearWhenZero = false
			};
			unitPriceEdit.Bindings.Add(nameof(unitPriceEdit.Value), ViewModel, "InvoiceLine.UnitPrice");
			unitPriceEdit.Bindings.Add(nameof(unitPriceEdit.IsEnabled), ViewModel, "InvoiceLine.Invoice.CanUpdate");
			section.Add(unitPriceEdit);

			var discountPercentageEdit = new ListLabelledPercentageEdit(Context, AppStrings.DiscountPercentage)
			{
				AllowNegatives = false,
				ClearWhenZero = false
			};
			discountPercentageEdit.Bindings.Add(nameof(discountPercentageEdit.Value), ViewModel, "InvoiceLine.DiscountPercentage");
			discountPercentageEdit.Bindings.Add(nameof(discountPercentageEdit.IsEnabled), ViewModel, "InvoiceLine.Invoice.CanUpdate");
			section.Add(discountPercentageEdit);
			
			// The label text is bound to the view model instead of a fixed string, and the amount
			// text passes through a currency converter.
			var amountLabel = new ListLabelledTextView(Context);
			amountLabel.Bindings.Add(nameof(amountLabel.LabelText), ViewModel, nameof(ViewModel.AmountLabelText));
			amountLabel.IsEnabled = false;
			amountLabel.Bindings.Add(nameof(amountLabel.Text), ViewModel, "InvoiceLine.Amount", BindingMode.TwoWay, new CurrencyToStringTypeConverter());
			section.Add(amountLabel);

			var taxRates = MellatraDomainContext.Default.ActiveTaxRates;
			// Only active tax rates are offered, each shown by its Description. Unlike the other
			// fields, IsEnabled is computed once here from CanUpdate and HasNoTax rather than
			// bound, so later changes to those values do not re-enable or disable the picker.
			var taxRateSelect = new ListPickList(Context, AppStrings.TaxRate)
			{
				ItemsSource = taxRates,
				DisplayPath = nameof(TaxRate.Description),
				IsEnabled = ViewModel.InvoiceLine.Invoice.CanUpdate && !ViewModel.InvoiceLine.Invoice.HasNoTax
			};
			taxRateSelect.Bindings.Add(nameof(taxRateSelect.SelectedItem), ViewModel, "InvoiceLine.TaxRate");
			// With the text no longer taken from the selected item, the shown text comes from the
			// separate TaxRateDescription binding that follows.
			taxRateSelect.IsTextBoundToSelectedItem = false;
			taxRateSelect.Bindings.Add(nameof(taxRateSelect.Text), ViewModel, "InvoiceLine.TaxRateDescription");
			section.Add(taxRateSelect);

			// The account code picker is added only when the view model says codes are visible; it
			// binds its value to AccountCode and its enabled state to the same CanUpdate path.
			if (ViewModel.IsAccountCodesVisible)
				section.Add(CreateAccountCodePicker("InvoiceLine.AccountCode",
				                                    "InvoiceLine.Invoice.CanUpdate",
				                                    ViewModel.AccountCodesToSelect));

			// The delete button is added only if the invoice can be updated when the form is
			// built; this check is not re-run later.
			if (ViewModel.InvoiceLine.Invoice.CanUpdate)
			{
				var deleteButton = new ListButton(Context, SystemButtonType.Delete, () => ViewModel.Delete());
				section.Add(deleteButton);
			}
		}

		protected override void OnShow()
		{
			// Screen data is sent before the base show logic runs.
			ViewModel.SendScreenData();
			base.OnShow();
		}
	}
}
