/*
 * Builds the detail screen for a single estimate line: a back-only toolbar plus sections for
 * details, pricing, BOM components, more options and delete. Most editors bind through the view
 * model's EstimateLine path, and their enabled state follows Estimate.CanUpdate. When the line's
 * cost type is BOM, the unit cost and sell price stay read-only, a BOM component list is added,
 * and the tax rate picker is left out. InitializeServices fills the service fields that the tax
 * rate picker and Dispose rely on. Dispose removes the tax-rate-added subscription that
 * InitializeTableView may have registered against this view.
 */
using System;
using System.Linq;
using Android.Content;
using Mellatra.Core.Application.Messaging.Interfaces;
using Mellatra.Core.Application.Messaging.Models.Settings;
using JalneTia.Common.Services.Settings;

namespace JalneTia
{
    public class EstimateLineDetailView :
        ToolBarTableView<EstimateLineDetailViewModel>
    {
        #region Private Fields

        /// <summary>
        /// Resolved in InitializeServices; Dispose calls Unsubscribe on it, so it must be set
        /// before the view is disposed.
        /// </summary>
        private IMessagingService _messagingService;
        private ITaxRateSettingsService _taxRateSettingsService;
        private IRolePermissionService _rolePermissionService;
        #endregion
    
        #region Constructors

        public EstimateLineDetailView(MainActivity mainActivity, EstimateLineDetailViewModel viewModel) : base(mainActivity, viewModel)
        {
        }

        #endregion
        /// <summary>
        /// Each service comes from AppContext.GetService. The role permission service is read while
        /// the tax rate picker is built, and the other two are used inside its handlers.
        /// </summary>
        protected override void InitializeServices()
        {
            _messagingService =
                AppContext.GetService<IMessagingService>();
            _taxRateSettingsService = AppContext.GetService<ITaxRateSettingsService>();
            _rolePermissionService = AppContext.GetService<IRolePermissionService>();
        }
        #region Protected Methods

        /// <summary>
        /// Only a back button is offered; it pops this view with animation, and edits stay applied
        /// through the two-way bindings.
        /// </summary>
        protected override void InitializeToolBar(ToolBar toolBar)
        {

            toolBar.Title = AppStrings.EstimateLine;

            var backButton = new ToolBarButton(Context, SystemButtonType.Back, () =>
            {
                PopFromWorkspace(true);
            });
            backButton.SetAutomationIdForView("BackButton");
            toolBar.LeftView = backButton;

        }

        protected override void InitializeTableView(TableView tableView)
        {
			// Computed once when the table is built. If the line's cost type changes later, the
			// choice between locked and CanUpdate-driven pricing fields, the BOM section and the
			// tax picker is not rebuilt.
			var isCostTypeComponent = ViewModel.EstimateLine.CostType == EstimateLineCostType.BOM;

			// Details

			var detailsSection = new TableViewSection(Context);

            tableView.Sections.Add(detailsSection);

			var itemCodeListLabelledTextView = new ListLabelledTextView(Context, AppStrings.ItemCode);
			itemCodeListLabelledTextView.SetAutomationIdForView("ItemCode");
			// Item code is display-only here, so the control is disabled outright rather than
			// bound to CanUpdate.
			itemCodeListLabelledTextView.IsEnabled = false;
			itemCodeListLabelledTextView.LegacyBindings.Add("Text", ViewModel,"EstimateLine.ItemCode");
			detailsSection.Add(itemCodeListLabelledTextView);

			var descriptionListLabelledEditText = new ListLabelledEditText(Context, AppStrings.Description);
			descriptionListLabelledEditText.SetAutomationIdForView("Description");
			descriptionListLabelledEditText.Orientation = Android.Widget.Orientation.Vertical;
			descriptionListLabelledEditText.IsMultiline = true;
            descriptionListLabelledEditText.EntrySize = MultilineEntrySize.ExtraLarge;

			descriptionListLabelledEditText.LegacyBindings.Add
					("Text", ViewModel, "EstimateLine.Description");
			descriptionListLabelledEditText.LegacyBindings.Add
					("IsEnabled", ViewModel, "EstimateLine.Estimate.CanUpdate");

			detailsSection.Add(descriptionListLabelledEditText);

            // Pricing Details

			var pricingDetailsSection = new TableViewSection(Context, AppStrings.PricingDetails);

			tableView.Sections.Add(pricingDetailsSection);

			var quantityListLabelledNumberEdit = new ListLabelledNumberEdit(Context, AppStrings.Quantity);
			quantityListLabelledNumberEdit.SetAutomationIdForView("Quantity");
			quantityListLabelledNumberEdit.DecimalFormat = DecimalFormat.Quantity;
			// Negative quantities are rejected, and ClearWhenZero = false keeps a zero value
			// visible instead of blanking the field.
			quantityListLabelledNumberEdit.AllowNegatives = false;
			quantityListLabelledNumberEdit.ClearWhenZero = false;

			quantityListLabelledNumberEdit.LegacyBindings.Add
					("Value", ViewModel, "EstimateLine.Quantity");
			quantityListLabelledNumberEdit.LegacyBindings.Add
					("IsEnabled", ViewModel, "EstimateLine.Estimate.CanUpdate");

			pricingDetailsSection.Add(quantityListLabelledNumberEdit);

			// Customer mode hides internal cost data, so both unit cost and gross profit are built
			// only outside it.
			if (!AppContext.Current.UserSettings.IsCustomerMode)
			{
				var costListLabelledNumberEdit = new ListLabelledNumberEdit(Context, AppStrings.UnitCost);
				costListLabelledNumberEdit.SetAutomationIdForView("UnitCost");
				costListLabelledNumberEdit.DecimalFormat = DecimalFormat.Price;
				costListLabelledNumberEdit.AllowNegatives = true;
				costListLabelledNumberEdit.ClearWhenZero = false;

				// The source here is the EstimateLine object as it is at build time, with the path
				// "UnitCost", rather than the "EstimateLine.…" path through the view model used by
				// the other fields.
				costListLabelledNumberEdit.LegacyBindings.Add
								("Value", ViewModel.EstimateLine, "UnitCost");

                // A BOM line's cost is taken from its components, so the field is permanently
                // disabled; other lines follow Estimate.CanUpdate.
                if (isCostTypeComponent)
                {
                    costListLabelledNumberEdit.IsEnabled = false;
                }
                else
                {
                    costListLabelledNumberEdit.LegacyBindings.Add
                                    ("IsEnabled", ViewModel, "EstimateLine.Estimate.CanUpdate");
                }

                pricingDetailsSection.Add(costListLabelledNumberEdit);
			}

			var unitSellPriceListLabelledNumberEdit = new ListLabelledNumberEdit(Context, AppStrings.UnitSellPrice);
			unitSellPriceListLabelledNumberEdit.SetAutomationIdForView("UnitSellPrice");
			unitSellPriceListLabelledNumberEdit.DecimalFormat = DecimalFormat.Price;
			unitSellPriceListLabelledNumberEdit.AllowNegatives = true;
			unitSellPriceListLabelledNumberEdit.ClearWhenZero = false;

			unitSellPriceListLabelledNumberEdit.LegacyBindings.Add
					("Value", ViewModel, "EstimateLine.UnitPrice");

            // Same rule as unit cost: locked for BOM lines, otherwise editable only while the
            // estimate can be updated.
            if (isCostTypeComponent)
            {
                unitSellPriceListLabelledNumberEdit.IsEnabled = false;
            }
            else
            {
                unitSellPriceListLabelledNumberEdit.LegacyBindings.Add
                                ("IsEnabled", ViewModel, "EstimateLine.Estimate.CanUpdate");
            }

            pricingDetailsSection.Add(unitSellPriceListLabelledNumberEdit);

			var discountPercentageListLabelledPercentageEdit = new ListLabelledPercentageEdit(Context, AppStrings.DiscountPercentage);
            discountPercentageListLabelledPercentageEdit.SetAutomationIdForView("DiscountPercentage");
            // Discounts cannot be negative; zero stays displayed because ClearWhenZero is false.
            discountPercentageListLabelledPercentageEdit.AllowNegatives = false;
            discountPercentageListLabelledPercentageEdit.ClearWhenZero = false;

			discountPercentageListLabelledPercentageEdit.LegacyBindings.Add
					("Value", ViewModel, "EstimateLine.DiscountPercentage");
			discountPercentageListLabelledPercentageEdit.LegacyBindings.Add
					("IsEnabled", ViewModel, "EstimateLine.Estimate.CanUpdate");

			pricingDetailsSection.Add(discountPercentageListLabelledPercentageEdit);

			if(!AppContext.Current.UserSettings.IsCustomerMode)
			{
				var grossProfitListLabelledTextView = new ListLabelledTextView(Context, AppStrings.GrossProfit);
				grossProfitListLabelledTextView.IsEnabled = false;

				// One-way because gross profit is derived; the converter formats it as currency.
				grossProfitListLabelledTextView.LegacyBindings.Add("Text", ViewModel,
						"EstimateLine.GrossProfit", LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());

				pricingDetailsSection.Add(grossProfitListLabelledTextView);
			}

			var amountListLabelledTextView = new ListLabelledTextView(Context);
			amountListLabelledTextView.SetAutomationIdForView("Amount");
			// The label text itself is bound, so the view model decides what the amount row is
			// called.
			amountListLabelledTextView.LegacyBindings.Add("LabelText", ViewModel, "AmountLabelText");
			amountListLabelledTextView.IsEnabled = false;

			amountListLabelledTextView.LegacyBindings.Add("Text", ViewModel,
					$"EstimateLine.Amount", LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());

			pricingDetailsSection.Add(amountListLabelledTextView);

			// BOM Lines

			if (isCostTypeComponent)
			{
				var estimateBOMLinesSection = new TableViewListSection
							(Context, AppStrings.BOMComponents, true);

				// Every row in this list uses the same item view type.
				estimateBOMLinesSection.GetItemViewType += (s, e) =>
				{
					e.ViewType = typeof(EstimateBOMLineListItemView);
				};

				// The clicked item is cast to EstimateBOMLineEntity, so the bound ItemsSource must
				// contain only those.
				estimateBOMLinesSection.ItemClick += (s, e) =>
				{
					var estimateBOMLine = (EstimateBOMLineEntity)e.Item;

					ViewModel.EditEstimateBOMLine(estimateBOMLine);
				};

				estimateBOMLinesSection.LegacyBindings.Add("ItemsSource", ViewModel,
						$"EstimateLine.EstimateBOMLines", LegacyBindingMode.OneWay);

				tableView.Sections.Add(estimateBOMLinesSection);
			}
		
            // More

			var moreSection = new TableViewSection(Context, AppStrings.MoreOptions);

			tableView.Sections.Add(moreSection);

			// BOM lines get no tax rate picker at all.
			if (!isCostTypeComponent)
			{
				var taxRateListPickList = new ListPickList(Context, AppStrings.TaxRate);
				taxRateListPickList.SetAutomationIdForView("TaxRate");
				// A function rather than a list, so the active tax rates are read each time the
				// picker asks for them.
				taxRateListPickList.ItemsSourceFunc = () => MellatraDomainContext.Default.ActiveTaxRates;
				taxRateListPickList.DisplayPath = "Description";
                // Assigned once, not bound: later changes to CanUpdate or HasNoTax do not
                // re-enable or disable the picker.
                taxRateListPickList.IsEnabled = ViewModel.EstimateLine.Estimate.CanUpdate && !ViewModel.EstimateLine.Estimate.HasNoTax;
                // Adding a tax rate from here is offered only to roles that may access settings.
                if (_rolePermissionService.CanAccessSettings())
                {
                    taxRateListPickList.IsAddButtonVisible = true;
                    taxRateListPickList.AddButtonClick = (_, _) =>
                    {
                        _taxRateSettingsService.AddNewTaxRate();
                    };

                    // Keyed on this view and removed in TearDownListeners. The new rate is looked
                    // up by id in the full TaxRates set; if no match is found, nothing changes.
                    // Otherwise it becomes the selection and the picker is refreshed.
                    _messagingService.Subscribe<TaxRateAddedMessage>(this, message =>
                    {
                        var taxRate = MellatraDomainContext.Default.TaxRates.FirstOrDefault(t => t.Id == message.TaxRateId);
                        if (taxRate == null)
                            return;

                        taxRateListPickList.SelectedItem = taxRate;
                        taxRateListPickList.Refresh();
                    });
                }
                taxRateListPickList.LegacyBindings.Add
						("SelectedItem", ViewModel, "EstimateLine.TaxRate");
				// The displayed text comes from TaxRateDescription instead of the selected item's
				// Description.
				taxRateListPickList.IsTextBoundToSelectedItem = false;
				taxRateListPickList.LegacyBindings.Add
						("Text", ViewModel, "EstimateLine.TaxRateDescription");


				moreSection.Add(taxRateListPickList);
			}

			var estimateLinegroupListPickList = new ListPickList(Context, AppStrings.EstimateLineGroup);
			estimateLinegroupListPickList.DisplayPath = "DisplayName";
			// Assigned once from the estimate's group collection rather than bound.
			estimateLinegroupListPickList.ItemsSource = ViewModel.EstimateLine.Estimate.EstimateLineGroups;
			estimateLinegroupListPickList.LegacyBindings.Add
					("SelectedItem", ViewModel, "EstimateLine.EstimateLineGroup");
			estimateLinegroupListPickList.LegacyBindings.Add
					("IsEnabled", ViewModel, "EstimateLine.Estimate.CanUpdate");
			estimateLinegroupListPickList.Hint = AppStrings.None;
			// Together with the None hint, this lets the user clear the group and leave the line
			// ungrouped.
			estimateLinegroupListPickList.AllowUnselect = true;
			estimateLinegroupListPickList.IsAddButtonVisible = true;
			// The picker is closed without animation first, so the view model can open the
			// new-group screen in its place.
			estimateLinegroupListPickList.AddButtonClick += (s, e) =>
			{
				estimateLinegroupListPickList.PopFromWorkspace(isAnimated: false);
				ViewModel.AddNewEstimateLineGroup();
			};

			moreSection.Add(estimateLinegroupListPickList);

            // Delete

			if (ViewModel.EstimateLine.Estimate.CanUpdate)
			{
				var deleteSection = new TableViewSection(Context);

				tableView.Sections.Add(deleteSection);

				var deleteListButton = new ListButton(Context, SystemButtonType.Delete, () =>
				{
					ViewModel.Delete();
				});

				deleteSection.Add(deleteListButton);
			}
		}

        /// <summary>
        /// The base class is disposed first, then the message subscription is dropped.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            TearDownListeners();
        }

        /// <summary>
        /// Removes only this view's TaxRateAddedMessage subscription; it is called even when no
        /// subscription was made.
        /// </summary>
        private void TearDownListeners()
        {
            _messagingService.Unsubscribe<TaxRateAddedMessage>(this);
        }

		#endregion
	}
}
