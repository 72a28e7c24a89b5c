/*
 * Edit screen for an estimate line that has no product. It is a single table section whose fields
 * are all bound under ViewModel.EstimateLine: description, line group, quantity, unit cost, unit
 * price, discount, gross profit, amount and tax rate. The unit cost and gross profit rows are left
 * out in customer mode. The description field is kept because a highlight coach mark is anchored
 * to its label. That coach mark is set up again on show, on each table layout change, and whenever
 * the description binding updates. OnHide turns coach mark updates off and removes the marks.
 */
using System;
using JalneTia;

namespace JalneTia
{
	public class MiscEstimateLineDetailView
		: ToolBarTableView<MiscEstimateLineDetailViewModel>
	{
		/// <summary>
		/// Kept as a field so SetupDescriptionCoachMark can anchor to its LabelTextView after
		/// InitializeTableView returns.
		/// </summary>
		ListLabelledEditText _description;

		public MiscEstimateLineDetailView(MainActivity mainActivity, MiscEstimateLineDetailViewModel viewModel) : base(mainActivity, viewModel)
		{
		}

		protected override void InitializeToolBar(ToolBar toolBar)
		{
			toolBar.Title = AppStrings.EstimateLine;

			var cancelButton = new ToolBarButton(Context, SystemButtonType.Cancel, () =>
			{
				ViewModel.Cancel();
			});
			toolBar.LeftView = cancelButton;

			var doneButton = new ToolBarButton(Context, SystemButtonType.Done, () =>
			{
				ViewModel.Done();
			});
			toolBar.RightView = doneButton;
		}

		protected override void InitializeTableView(TableView tableView)
		{
			var section = new TableViewSection(Context);
			tableView.Sections.Add(section);

			_description = new ListLabelledEditText(Context, AppStrings.Description);
			_description.Hint = AppStrings.Required;
			_description.Orientation = Android.Widget.Orientation.Vertical;
			_description.IsMultiline = true;
			_description.EntrySize = MultilineEntrySize.Large;
			// The source is the EstimateLine object read at this point rather than a path from
			// ViewModel, and each update of the binding calls SetupCoachMarks.
			_description.Bindings.AddWithUpdateCallback(nameof(_description.Text), ViewModel.EstimateLine, nameof(ViewModel.EstimateLine.Description), SetupCoachMarks);
			section.Add(_description);

			var estimateLineGroup = new ListPickList(Context, AppStrings.EstimateLineGroup);
			estimateLineGroup.DisplayPath = nameof(GridualElfKey.EstimateLineGroupKey.DisplayName);
			// The group list is read once from the line's estimate when the table is built.
			estimateLineGroup.ItemsSource = ViewModel.EstimateLine.Estimate.EstimateLineGroups;
			estimateLineGroup.Bindings.Add(nameof(estimateLineGroup.SelectedItem), ViewModel, nameof(ViewModel.EstimateLine)+"."+nameof(ViewModel.EstimateLine.EstimateLineGroup));
			// The picker is enabled only while the line's estimate reports CanUpdate.
			estimateLineGroup.Bindings.Add(nameof(estimateLineGroup.IsEnabled), ViewModel, nameof(ViewModel.EstimateLine) + "." + nameof(ViewModel.EstimateLine.Estimate) + "." + nameof(ViewModel.EstimateLine.Estimate.CanUpdate));
			estimateLineGroup.Hint = AppStrings.None;
			estimateLineGroup.IsAddButtonVisible = true;
			estimateLineGroup.AddButtonClick += (s, e) =>
			{
				// The picker is popped from the workspace before the view model starts adding a
				// new group.
				estimateLineGroup.PopFromWorkspace();
				ViewModel.AddNewEstimateLineGroup();
			};
			section.Add(estimateLineGroup);

			var quantity = new ListLabelledNumberEdit(Context, AppStrings.Quantity);
			quantity.DecimalFormat = DecimalFormat.Quantity;
			// Quantity and discount refuse negatives while cost and prices accept them;
			// ClearWhenZero false keeps a zero visible in the field.
			quantity.AllowNegatives = false;
			quantity.ClearWhenZero = false;
			quantity.Bindings.Add(nameof(quantity.Value), ViewModel, nameof(ViewModel.EstimateLine) + "." + nameof(ViewModel.EstimateLine.Quantity));
			section.Add(quantity);

			// Customer mode is read once when the table is built, so switching modes does not add
			// or remove these rows on a screen already built.
			if (!AppContext.Current.UserSettings.IsCustomerMode)
			{
				var unitCost = new ListLabelledNumberEdit(Context, AppStrings.UnitCost);
				unitCost.DecimalFormat = DecimalFormat.Price;
				unitCost.AllowNegatives = true;
				unitCost.ClearWhenZero = false;
				unitCost.Bindings.Add(nameof(unitCost.Value), ViewModel, nameof(ViewModel.EstimateLine) + "." + nameof(ViewModel.EstimateLine.UnitCost));
				section.Add(unitCost);
			}

			var unitPrice = new ListLabelledNumberEdit(Context, AppStrings.UnitSellPrice);
			unitPrice.DecimalFormat = DecimalFormat.Price;
			unitPrice.AllowNegatives = true;
			unitPrice.ClearWhenZero = false;
			unitPrice.Bindings.Add(nameof(unitPrice.Value), ViewModel, nameof(ViewModel.EstimateLine) + "." + nameof(ViewModel.EstimateLine.UnitPrice));
			section.Add(unitPrice);

			var discountPercentage = new ListLabelledPercentageEdit(Context, AppStrings.DiscountPercentage);
			discountPercentage.AllowNegatives = false;
			discountPercentage.ClearWhenZero = false;
			discountPercentage.Bindings.Add(nameof(discountPercentage.Value), ViewModel, nameof(ViewModel.EstimateLine) + "." + nameof(ViewModel.EstimateLine.DiscountPercentage));
			section.Add(discountPercentage);

			if (!AppContext.Current.UserSettings.IsCustomerMode)
			{
				var grossProfit = new ListLabelledTextView(Context, AppStrings.GrossProfit);
				grossProfit.IsEnabled = false;
				grossProfit.Bindings.Add(nameof(grossProfit.Text), ViewModel, nameof(ViewModel.EstimateLine) + "." + nameof(ViewModel.EstimateLine.GrossProfit), BindingMode.OneWay, new CurrencyToStringTypeConverter());
				section.Add(grossProfit);
			}

			var amount = new ListLabelledTextView(Context);
			// The amount row has no fixed label; its label text comes from
			// ViewModel.AmountLabelText.
			amount.Bindings.Add(nameof(amount.LabelText), ViewModel, nameof(ViewModel.AmountLabelText));
			amount.IsEnabled = false;
			amount.Bindings.Add(nameof(amount.Text), ViewModel, nameof(ViewModel.EstimateLine) + "." + nameof(ViewModel.EstimateLine.Amount), BindingMode.OneWay, new CurrencyToStringTypeConverter());
			section.Add(amount);

			var taxRate = new ListPickList(Context, AppStrings.TaxRate);
			taxRate.ItemsSource = MellatraDomainContext.Default.ActiveTaxRates;
			taxRate.DisplayPath = nameof(GSTypes.LocalTaxTypeKey.Description);
			taxRate.Bindings.Add(nameof(taxRate.SelectedItem), ViewModel, nameof(ViewModel.EstimateLine) + "." + nameof(ViewModel.EstimateLine.TaxRate));
			// The inverted converter enables the tax picker only when the estimate's HasNoTax is
			// false.
			taxRate.Bindings.Add(nameof(taxRate.IsEnabled), ViewModel, nameof(ViewModel.EstimateLine) + "." + nameof(ViewModel.EstimateLine.Estimate) + "." + nameof(ViewModel.EstimateLine.Estimate.HasNoTax), BindingMode.OneWay, new InvertedBooleanConverter());
			section.Add(taxRate);
		}

		protected override void OnShow()
		{
			// Screen data is sent first, and updates are enabled before the first coach mark
			// setup; the layout handler is attached before base.OnShow, and OnHide detaches it.
			ViewModel.SendScreenData();

			CoachMarkViewManager.UpdatesEnabled = true;

			SetupCoachMarks();

			TableView.LayoutChange += OnTableViewLayoutSubviews;
			base.OnShow();
		}

		protected override void OnHide()
		{
			TableView.LayoutChange -= OnTableViewLayoutSubviews;

			// Mirrors OnShow: the handler is detached and updates are disabled before the marks
			// are removed.
			CoachMarkViewManager.UpdatesEnabled = false;

			CoachMarkViewManager.CleanCoachMarks();
			base.OnHide();
		}

		void OnTableViewLayoutSubviews(object sender, EventArgs e)
		{
			SetupCoachMarks();
		}

		void SetupCoachMarks()
		{
			SetupDescriptionCoachMark();
		}

		void SetupDescriptionCoachMark()
		{
			var coachMark = ViewModel.CreateHighLightCoachMark();
			// The highlight mark is tagged with the description field name and placed over the
			// label inside the table's frame layout.
			coachMark.FieldName = UserCoachMarkNames.EstimateLineDescription;
			CoachMarkViewManager.SetupCoachMarkForView(coachMark, TableView.FrameLayoutView, _description.LabelTextView);
		}
	}
}
