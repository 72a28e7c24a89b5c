/*
 * Edit screen for a product estimate line, split into three table sections. The first holds the
 * product and description, the second holds pricing details, and the third holds more options (tax
 * rate and line group). The toolbar centers its title and shows Cancel on the left, with Done and
 * Add Another on the right, each forwarding to the view model. Unit cost and gross profit are left
 * out in customer mode. Every field is bound under ViewModel.EstimateLine, and the product row
 * hands product selection to the view model.
 */
using System;
using JalneTia;

namespace JalneTia
{
	public class ProductEstimateLineDetailv2View : ToolBarTableView<ProductEstimateLineDetailViewModel>
	{
		public ProductEstimateLineDetailv2View(MainActivity mainActivity, ProductEstimateLineDetailViewModel viewModel) : base(mainActivity, viewModel)
		{
		}

		protected override void InitializeToolBar(ToolBar toolBar)
		{
			toolBar.Title = AppStrings.EstimateLine;

			toolBar.AllowTitleViewToFillRemainingSpace = true;
			// TitleView is dereferenced right after Title is set, so it must exist by this point.
			toolBar.TitleView.TextAlignment = Android.Views.TextAlignment.Center;

			var cancelButton = new ToolBarButton(Context, SystemButtonType.Cancel, () =>
			{
				ViewModel.Cancel();
			});
			toolBar.LeftView = cancelButton;

			var doneButton = new ToolBarButton(Context, SystemButtonType.Done, () =>
			{
				ViewModel.Done();
			});

			// The Add Another button calls ViewModel.AddAnother.
			var addAnotherButton = new ToolBarButton(Context, SystemButtonType.Success, AppStrings.AddAnotherCaption,() =>
			{
				ViewModel.AddAnother();
			});

			// Done is placed before Add Another in the RightViews array.
			toolBar.RightViews = new ToolBarButton[] { doneButton, addAnotherButton };
		}

		protected override void InitializeTableView(TableView tableView)
		{
			var descriptionSection = new TableViewSection(Context);
			tableView.Sections.Add(descriptionSection);

			var product = new ListLabelledTextView(Context, AppStrings.Product);
			product.Hint = AppStrings.Required;
			product.RightItemAccessoryType = ListItemAccessoryType.Arrow;
			product.ItemClick += (s, e) => { ViewModel.SelectProduct(); };
			// The display path is taken from ProductEntity.ProductCode.
			product.DisplayPath = nameof(ProductEntity.ProductCode);
			product.Bindings.Add(nameof(product.SelectedItem), ViewModel, nameof(ViewModel.EstimateLine) + "." + nameof(ViewModel.EstimateLine.Product));
			descriptionSection.Add(product);

			var description = new ListLabelledEditText(Context, AppStrings.Description);
			description.Hint = AppStrings.Required;
			description.Orientation = Android.Widget.Orientation.Vertical;
			description.IsMultiline = true;
			description.EntrySize = MultilineEntrySize.Large;
			description.Bindings.Add(nameof(description.Text), ViewModel, nameof(ViewModel.EstimateLine) + "." + nameof(ViewModel.EstimateLine.Description));
			descriptionSection.Add(description);

			// The pricing and more-options sections carry header titles, while the first section
			// has none.
			var priceSection = new TableViewSection(Context, AppStrings.PricingDetails);
			tableView.Sections.Add(priceSection);

			var quantity = new ListLabelledNumberEdit(Context, AppStrings.Quantity);
			quantity.DecimalFormat = DecimalFormat.Quantity;
			quantity.AllowNegatives = false;
			quantity.ClearWhenZero = false;
			quantity.Bindings.Add(nameof(quantity.Value), ViewModel, nameof(ViewModel.EstimateLine) + "." + nameof(ViewModel.EstimateLine.Quantity));
			priceSection.Add(quantity);

			// Customer mode is read once when the table is built; the unit cost and gross profit
			// rows are left out when it is on.
			if (!AppContext.Current.UserSettings.IsCustomerMode)
			{
				var unitCost = new ListLabelledNumberEdit(Context, AppStrings.UnitCost);
				unitCost.DecimalFormat = DecimalFormat.Price;
				unitCost.AllowNegatives = true;
				unitCost.ClearWhenZero = false;
				unitCost.Bindings.Add(nameof(unitCost.Value), ViewModel, nameof(ViewModel.EstimateLine) + "." + nameof(ViewModel.EstimateLine.UnitCost));
				priceSection.Add(unitCost);
			}

			var unitPrice = new ListLabelledNumberEdit(Context, AppStrings.UnitSellPrice);
			unitPrice.DecimalFormat = DecimalFormat.Price;
			unitPrice.AllowNegatives = true;
			unitPrice.ClearWhenZero = false;
			unitPrice.Bindings.Add(nameof(unitPrice.Value), ViewModel, nameof(ViewModel.EstimateLine) + "." + nameof(ViewModel.EstimateLine.UnitPrice));
			priceSection.Add(unitPrice);

			// Discount refuses negatives, and a zero stays visible in the field.
			var discountPercentage = new ListLabelledPercentageEdit(Context, AppStrings.DiscountPercentage);
			discountPercentage.AllowNegatives = false;
			discountPercentage.ClearWhenZero = false;
			discountPercentage.Bindings.Add(nameof(discountPercentage.Value), ViewModel, nameof(ViewModel.EstimateLine) + "." + nameof(ViewModel.EstimateLine.DiscountPercentage));
			priceSection.Add(discountPercentage);

			if (!AppContext.Current.UserSettings.IsCustomerMode)
			{
				var grossProfit = new ListLabelledTextView(Context, AppStrings.GrossProfit);
				grossProfit.IsEnabled = false;
				// Gross profit and amount are disabled display rows, formatted one way through the
				// currency converter.
				grossProfit.Bindings.Add(nameof(grossProfit.Text), ViewModel, nameof(ViewModel.EstimateLine) + "." + nameof(ViewModel.EstimateLine.GrossProfit), BindingMode.OneWay, new CurrencyToStringTypeConverter());
				priceSection.Add(grossProfit);
			}

			var amount = new ListLabelledTextView(Context);
			// The amount label comes from ViewModel.AmountLabelText.
			amount.Bindings.Add(nameof(amount.LabelText), ViewModel, nameof(ViewModel.AmountLabelText));
			amount.IsEnabled = false;
			amount.Bindings.Add(nameof(amount.Text), ViewModel, nameof(ViewModel.EstimateLine) + "." + nameof(ViewModel.EstimateLine.Amount), BindingMode.OneWay, new CurrencyToStringTypeConverter());
			priceSection.Add(amount);

			var moreOptionsSection = new TableViewSection(Context, AppStrings.MoreOptions);
			tableView.Sections.Add(moreOptionsSection);

			var taxRate = new ListPickList(Context, AppStrings.TaxRate);
			taxRate.ItemsSource = MellatraDomainContext.Default.ActiveTaxRates;
			taxRate.DisplayPath = nameof(TaxRateEntity.Description);
			taxRate.Bindings.Add(nameof(taxRate.SelectedItem), ViewModel, nameof(ViewModel.EstimateLine) + "." + nameof(ViewModel.EstimateLine.TaxRate));
			// The inverted converter enables the tax picker only when the estimate's HasNoTax is
			// false.
			taxRate.Bindings.Add(nameof(taxRate.IsEnabled), ViewModel, nameof(ViewModel.EstimateLine) + "." + nameof(ViewModel.EstimateLine.Estimate) + "." + nameof(ViewModel.EstimateLine.Estimate.HasNoTax), BindingMode.OneWay, new InvertedBooleanConverter());
			moreOptionsSection.Add(taxRate);

			var estimateLineGroup = new ListPickList(Context, AppStrings.EstimateLineGroup);
			estimateLineGroup.DisplayPath = nameof(EstimateLineGroupEntity.DisplayName);
			estimateLineGroup.ItemsSource = ViewModel.EstimateLine.Estimate.EstimateLineGroups;
			estimateLineGroup.Bindings.Add(nameof(estimateLineGroup.SelectedItem), ViewModel, nameof(ViewModel.EstimateLine) + "." + nameof(ViewModel.EstimateLine.EstimateLineGroup));
			// The line group picker is enabled only while the estimate reports CanUpdate, and its
			// groups are read once from that estimate.
			estimateLineGroup.Bindings.Add(nameof(estimateLineGroup.IsEnabled), ViewModel, nameof(ViewModel.EstimateLine) + "." + nameof(ViewModel.EstimateLine.Estimate) + "." + nameof(ViewModel.EstimateLine.Estimate.CanUpdate));
			estimateLineGroup.Hint = AppStrings.None;
			estimateLineGroup.IsAddButtonVisible = true;
			estimateLineGroup.AddButtonClick += (s, e) =>
			{
				// The picker is popped, with false passed, before the view model starts adding a
				// new group.
				estimateLineGroup.PopFromWorkspace(false);
				ViewModel.AddNewEstimateLineGroup();
			};
			moreOptionsSection.Add(estimateLineGroup);
		}

		public TableView tableView { get; set; }

		protected override void OnShow()
		{
			// Screen data is sent before the base show logic runs.
			ViewModel.SendScreenData();

			base.OnShow();
		}
	}
}
