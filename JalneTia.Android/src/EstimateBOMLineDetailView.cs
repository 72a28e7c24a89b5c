/*
 * Builds the detail screen for one component line of a BOM estimate line, with a toolbar that only
 * offers Back. Every row binds through ViewModel by a path under EstimateBOMLine, and each
 * editable row's IsEnabled follows EstimateBOMLine.Estimate.CanUpdate. InitializeTableView reads
 * the service fields, so InitializeServices must have filled them before it runs. With settings
 * access, the tax rate picker gets an add button, and a TaxRateAddedMessage subscription selects
 * the newly added rate. Dispose removes that subscription.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Mellatra.Core.Application.Messaging.Interfaces;
using Mellatra.Core.Application.Messaging.Models.Settings;
using JalneTia.Common.Services.Settings;

namespace JalneTia
{
	public class EstimateBOMLineDetailView : ToolBarTableView<EstimateBOMLineDetailViewModel>
	{
        /// <summary>
        /// These are resolved once in InitializeServices. The messaging service is also needed at
        /// disposal to undo the subscription made while the table is built.
        /// </summary>
        private IMessagingService _messagingService;
		private ITaxRateSettingsService _taxRateSettingsService;
		private IRolePermissionService _rolePermissionService;

		public EstimateBOMLineDetailView(MainActivity mainActivity, EstimateBOMLineDetailViewModel viewModel)
            : base(mainActivity, viewModel)
        {
        }

        #region Initialization
        protected override void InitializeServices()
        {
	        _messagingService = AppContext.GetService<IMessagingService>();
	        _taxRateSettingsService = AppContext.GetService<ITaxRateSettingsService>();
	        _rolePermissionService = AppContext.GetService<IRolePermissionService>();
        }
        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.EstimateBOMLine;

            toolBar.AllowTitleViewToFillRemainingSpace = true;
            toolBar.TitleView.TextAlignment = global::Android.Views.TextAlignment.Center;

            var leftButton = new ToolBarButton(Context, SystemButtonType.Back, () =>
            {
                PopFromWorkspace(true);
            }).SetAutomationIdForView("BackButton");
            toolBar.LeftView = leftButton;
        }

        protected override void InitializeTableView(TableView tableView)
		{
			var section1 = new TableViewSection(Context);
			tableView.Sections.Add(section1);

			var descriptionListEditText = new ListLabelledEditText(Context, AppStrings.Description).SetAutomationIdForView("Description");
			descriptionListEditText.Orientation = Orientation.Vertical;
			descriptionListEditText.IsMultiline = true;
			descriptionListEditText.EntrySize = MultilineEntrySize.Medium;
			// Unlike the estimate line screen, these bindings target ViewModel with a dotted path,
			// so they resolve through the view model's EstimateBOMLine property.
			descriptionListEditText.LegacyBindings.Add("Text", ViewModel, "EstimateBOMLine.Description", bindingMode: LegacyBindingMode.TwoWay);
			descriptionListEditText.LegacyBindings.Add("IsEnabled", ViewModel, "EstimateBOMLine.Estimate.CanUpdate", bindingMode: LegacyBindingMode.TwoWay);
			section1.Add(descriptionListEditText);

			var pricingDetailsSection = new TableViewSection(Context, AppStrings.PricingDetails);
			tableView.Sections.Add(pricingDetailsSection);

			var quantityListEdit = new ListLabelledNumberEdit(Context, AppStrings.Quantity).SetAutomationIdForView("Quantity");
			quantityListEdit.DecimalFormat = DecimalFormat.Quantity;
			quantityListEdit.AllowNegatives = false;
			quantityListEdit.ClearWhenZero = false;
			quantityListEdit.LegacyBindings.Add("Value", ViewModel, "EstimateBOMLine.Quantity", bindingMode: LegacyBindingMode.TwoWay);
			quantityListEdit.LegacyBindings.Add("IsEnabled", ViewModel, "EstimateBOMLine.Estimate.CanUpdate", bindingMode: LegacyBindingMode.TwoWay);
			pricingDetailsSection.Add(quantityListEdit);

			ListLabelledNumberEdit unitCostListEdit, unitSellPriceListEdit;
			ListLabelledTextView grossProfitListTextView, amountListTextView;

			// In customer mode the unit cost row is not built at all.
			if (AppContext.Current.UserSettings.IsCustomerMode == false)
			{
				unitCostListEdit = new ListLabelledNumberEdit(Context, AppStrings.UnitCost).SetAutomationIdForView("UnitCost");
				unitCostListEdit.DecimalFormat = DecimalFormat.Price;
				unitCostListEdit.AllowNegatives = true;
				unitCostListEdit.ClearWhenZero = false;
				unitCostListEdit.LegacyBindings.Add("Value", ViewModel, "EstimateBOMLine.UnitCost", bindingMode: LegacyBindingMode.TwoWay);
				unitCostListEdit.LegacyBindings.Add("IsEnabled", ViewModel, "EstimateBOMLine.Estimate.CanUpdate", bindingMode: LegacyBindingMode.TwoWay);
				pricingDetailsSection.Add(unitCostListEdit);
			}

			unitSellPriceListEdit = new ListLabelledNumberEdit(Context, AppStrings.UnitSellPrice).SetAutomationIdForView("UnitSellPrice");
			unitSellPriceListEdit.DecimalFormat = DecimalFormat.Price;
			unitSellPriceListEdit.AllowNegatives = true;
			unitSellPriceListEdit.ClearWhenZero = false;
			unitSellPriceListEdit.LegacyBindings.Add("Value", ViewModel, "EstimateBOMLine.UnitPrice", bindingMode: LegacyBindingMode.TwoWay);
			unitSellPriceListEdit.LegacyBindings.Add("IsEnabled", ViewModel, "EstimateBOMLine.Estimate.CanUpdate", bindingMode: LegacyBindingMode.TwoWay);
			pricingDetailsSection.Add(unitSellPriceListEdit);

			// Here the gross profit view is only created when customer mode is off, not just added
			// conditionally.
			if (AppContext.Current.UserSettings.IsCustomerMode == false)
			{
				grossProfitListTextView = new ListLabelledTextView(Context, AppStrings.GrossProfit).SetAutomationIdForView("GrossProfit");
				grossProfitListTextView.IsEnabled = false;
				grossProfitListTextView.LegacyBindings.Add("Text", ViewModel, "EstimateBOMLine.GrossProfit",
					bindingMode: LegacyBindingMode.OneWay, converter: new CurrencyToStringTypeConverter());
				pricingDetailsSection.Add(grossProfitListTextView);
			}

			// The amount caption comes from the view model's AmountLabelText, so the constructor
			// gets no label.
			amountListTextView = new ListLabelledTextView(Context).SetAutomationIdForView("Amount");
			amountListTextView.LegacyBindings.Add("LabelText", ViewModel, "AmountLabelText", bindingMode: LegacyBindingMode.TwoWay);
			amountListTextView.IsEnabled = false;
			amountListTextView.LegacyBindings.Add("Text", ViewModel, "EstimateBOMLine.Amount", bindingMode: LegacyBindingMode.OneWay,
				converter: new CurrencyToStringTypeConverter());
			pricingDetailsSection.Add(amountListTextView);

			//More
			var optionsSection = new TableViewSection(Context, AppStrings.MoreOptions);
			tableView.Sections.Add(optionsSection);

			// The tax rates come through a function rather than a fixed list. IsEnabled is worked
			// out once here, not bound: with CanUpdate true but HasNoTax true, the picker starts
			// disabled, and later changes to either flag do not re-enable it.
			var taxRate = new ListPickList(Context, AppStrings.TaxRate)
			{
				ItemsSourceFunc = () => MellatraDomainContext.Default.ActiveTaxRates,
				DisplayPath = "Description",
				IsEnabled = ViewModel.EstimateBOMLine.Estimate.CanUpdate && !ViewModel.EstimateBOMLine.Estimate.HasNoTax
			}.SetAutomationIdForView("TaxRate");

			// The add button and the message subscription exist only for users allowed into
			// settings.
			if (_rolePermissionService.CanAccessSettings())
			{
				taxRate.IsAddButtonVisible = true;
				taxRate.AddButtonClick = (_, _) =>
				{
					_taxRateSettingsService.AddNewTaxRate();
				};

				// The subscription is keyed on this view, which lets TearDownListeners remove it
				// by the same key.
				_messagingService.Subscribe<TaxRateAddedMessage>(this, message =>
				{
					// The new id is looked up in all tax rates, not only the active ones. If no
					// rate has that id, the message is ignored and the selection stays as it was.
					var taxRateEntity = MellatraDomainContext.Default.TaxRates.FirstOrDefault(t => t.Id == message.TaxRateId);
					if (taxRateEntity is null)
						return;

					// Through the two-way SelectedItem binding added below, picking the new rate
					// here also writes it to EstimateBOMLine.TaxRate.
					taxRate.SelectedItem = taxRateEntity;
					taxRate.Refresh();
				});
			}

			taxRate.LegacyBindings.Add("SelectedItem", ViewModel, "EstimateBOMLine.TaxRate", bindingMode: LegacyBindingMode.TwoWay);
			// The shown text is not taken from the selected item; it is bound on its own to
			// TaxRateDescription.
			taxRate.IsTextBoundToSelectedItem = false;
			taxRate.LegacyBindings.Add("Text", ViewModel, "EstimateBOMLine.TaxRateDescription", bindingMode: LegacyBindingMode.TwoWay);
			optionsSection.Add(taxRate);
		}

        protected override void Dispose(bool disposing)
        {
            // The base disposal runs first and the listener is removed after it. The removal runs
            // whether or not a subscription was made.
            base.Dispose(disposing);

            TearDownListeners();
        }

        private void TearDownListeners()
        {
	        // This drops the TaxRateAddedMessage handler registered with this view as the key.
	        _messagingService.Unsubscribe<TaxRateAddedMessage>(this);
        }
        #endregion
    }
}
