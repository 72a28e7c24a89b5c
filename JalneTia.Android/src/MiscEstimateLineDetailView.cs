/*
 * Builds the edit screen for one miscellaneous line of an estimate. It has a toolbar whose Cancel,
 * Done and Add Another buttons call the view model, and a table of description, pricing, tax rate
 * and group rows bound to the line. InitializeServices fills the service fields that
 * InitializeTableView reads, so it must run first. When the user may reach settings, a
 * TaxRateAddedMessage subscription selects a tax rate as soon as it is created from the picker,
 * and Dispose removes that subscription. Unit cost and gross profit rows are omitted in customer
 * mode.
 */
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Markup;
using Microsoft.Maui.Converters;
using System;
using System.ComponentModel;
using System.Linq;
using Mellatra.Core;
using Mellatra.Core.Application.Messaging;
using Mellatra.Core.Application.Messaging.Interfaces;
using Mellatra.Core.Application.Messaging.Models.Settings;
using JalneTia.Common.Services.Settings;
using JalneTia.Extensions;
using Color = Android.Graphics.Color;

namespace JalneTia;

/// <summary>
/// Most bindings below use string paths into MiscEstimateLineDetailViewModel, so a renamed property
/// there breaks them without a compile error.
/// </summary>
public class MiscEstimateLineDetailView : ToolBarTableView<MiscEstimateLineDetailViewModel>
{

    #region Members

    /// <summary>
    /// Held until Dispose, which unsubscribes this view from TaxRateAddedMessage.
    /// </summary>
    IMessagingService _messagingService;
    ITaxRateSettingsService _taxRateSettingsService;
    /// <summary>
    /// Consulted once during table setup to gate the tax rate add button and the subscription.
    /// </summary>
    private IRolePermissionService _rolePermissionService;
    /// <summary>
    /// The only row kept as a field; every other row is a local of InitializeTableView, where this
    /// is assigned.
    /// </summary>
    ListLabelledEditText _description;

    #endregion

    #region Constructors

    public MiscEstimateLineDetailView(MainActivity mainActivity, MiscEstimateLineDetailViewModel viewModel) : base(mainActivity, viewModel)
    {
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Initialize any services for use in the page or view model
    /// </summary>
    protected override void InitializeServices()
    {
        _messagingService = AppContext.GetService<IMessagingService>();
        _taxRateSettingsService = AppContext.GetService<ITaxRateSettingsService>();
        _rolePermissionService = AppContext.GetService<IRolePermissionService>();
    }

    protected override void InitializeToolBar(ToolBar toolBar)
    {
        // Setup Toolbar
        toolBar.Title = AppStrings.EstimateLine;
        // The title fills the space left by the side buttons, with its text centred.
        toolBar.AllowTitleViewToFillRemainingSpace = true;
        toolBar.TitleView.TextAlignment = global::Android.Views.TextAlignment.Center;

        // Add cancel & done buttons
        ToolBarButton cancelButton = new ToolBarButton(Context, SystemButtonType.Cancel, () => ViewModel.Cancel()).SetAutomationIdForView("Cancel");
        toolBar.LeftView = cancelButton;

        ToolBarButton doneButton = new ToolBarButton(Context, SystemButtonType.Done, () => ViewModel.Done()).SetAutomationIdForView("Done");
        ToolBarButton addAnotherButton = new ToolBarButton(Context, SystemButtonType.Success, AppStrings.AddAnotherCaption, () => ViewModel.AddAnother()).SetAutomationIdForView("AddAnother");

        // Done comes before Add Another on the right side.
        toolBar.RightViews = new ToolBarButton[] { doneButton, addAnotherButton };
    }

    protected override void InitializeTableView(TableView tableView)
    {
        // Create information section
        TableViewSection infoSection = new TableViewSection(Context);
        tableView.Sections.Add(infoSection);

        // Create description input
        _description = new ListLabelledEditText(Context, AppStrings.Description).SetAutomationIdForView("Description");
        _description.Hint = AppStrings.Required;
        _description.Orientation = Orientation.Vertical;
        _description.IsMultiline = true;
        _description.EntrySize = MultilineEntrySize.Small;
        // Binds to the EstimateLine object present at build time, not to a path through the view
        // model as the other rows do. The nameof expressions let the compiler catch renames.
        _description.LegacyBindings.Add(nameof(_description.Text), ViewModel.EstimateLine, nameof(EstimateLineEntity.Description));
        infoSection.Add(_description);

        // Create pricing section
        TableViewSection pricingSection = new TableViewSection(Context, AppStrings.PricingDetails);
        tableView.Sections.Add(pricingSection);

        ListLabelledNumberEdit quantity = new ListLabelledNumberEdit(Context, AppStrings.Quantity).SetAutomationIdForView("Quantity");
        quantity.DecimalFormat = DecimalFormat.Quantity;
        // Quantity rejects negatives, while unit cost and unit price accept them.
        quantity.AllowNegatives = false;
        quantity.ClearWhenZero = false;
        quantity.LegacyBindings.Add("Value", ViewModel, "EstimateLine.Quantity");
        pricingSection.Add(quantity);

        // Customer mode also hides gross profit further down, so no cost-derived figure is shown
        // in that mode.
        if (!AppContext.Current.UserSettings.IsCustomerMode)
        {
            ListLabelledNumberEdit unitCost = new ListLabelledNumberEdit(Context, AppStrings.UnitCost).SetAutomationIdForView("UnitCost");
            unitCost.DecimalFormat = DecimalFormat.Price;
            unitCost.AllowNegatives = true;
            unitCost.ClearWhenZero = false;
            unitCost.LegacyBindings.Add("Value", ViewModel, "EstimateLine.UnitCost");
            pricingSection.Add(unitCost);
        }

        ListLabelledNumberEdit unitPrice = new ListLabelledNumberEdit(Context, AppStrings.UnitSellPrice).SetAutomationIdForView("UnitSellPrice");
        unitPrice.DecimalFormat = DecimalFormat.Price;
        unitPrice.AllowNegatives = true;
        unitPrice.ClearWhenZero = false;
        unitPrice.LegacyBindings.Add("Value", ViewModel, "EstimateLine.UnitPrice");
        pricingSection.Add(unitPrice);

        ListLabelledPercentageEdit discountPercentage = new ListLabelledPercentageEdit(Context, AppStrings.DiscountPercentage).SetAutomationIdForView("DiscountPercentage");
        discountPercentage.AllowNegatives = false;
        discountPercentage.ClearWhenZero = false;
        discountPercentage.LegacyBindings.Add("Value", ViewModel, "EstimateLine.DiscountPercentage");
        pricingSection.Add(discountPercentage);

        if (!AppContext.Current.UserSettings.IsCustomerMode)
        {
            ListLabelledTextView grossProfit = new ListLabelledTextView(Context, AppStrings.GrossProfit).SetAutomationIdForView("GrossProfit");
            grossProfit.IsEnabled = false;
            // Disabled and one-way: the value is displayed through the currency converter and
            // never edited.
            grossProfit.LegacyBindings.Add("Text", ViewModel, "EstimateLine.GrossProfit", LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());
            pricingSection.Add(grossProfit);
        }

        ListLabelledTextView amount = new ListLabelledTextView(Context).SetAutomationIdForView("Amount");
        // The caption comes from the view model's AmountLabelText, not from a fixed string.
        amount.LegacyBindings.Add("LabelText", ViewModel, "AmountLabelText");
        amount.IsEnabled = false;
        amount.LegacyBindings.Add("Text", ViewModel, "EstimateLine.Amount", LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());
        pricingSection.Add(amount);

        // Create more options section
        TableViewSection moreOptionsSection = new TableViewSection(Context, AppStrings.MoreOptions);
        tableView.Sections.Add(moreOptionsSection);

        ListPickList taxRate = new ListPickList(Context, AppStrings.TaxRate)
        {
            ItemsSourceFunc = () => MellatraDomainContext.Default.ActiveTaxRates,
            DisplayPath = nameof(TaxRateEntity.Description),
        }.SetAutomationIdForView("TaxRate");

        // Without settings access there is no add button and no subscription, and the picker only
        // offers existing active rates.
        if (_rolePermissionService.CanAccessSettings())
        {
            taxRate.IsAddButtonVisible = true;
            taxRate.AddButtonClick = (_, _) => _taxRateSettingsService.AddNewTaxRate();
            _messagingService.Subscribe<TaxRateAddedMessage>(this, message =>
            {
                // The search runs over all tax rates, not just the active ones, and an unknown id
                // is ignored.
                var newTaxRate = MellatraDomainContext.Default.TaxRates.FirstOrDefault(t => t.Id == message.TaxRateId);
                if (newTaxRate is null)
                    return;
                taxRate.SelectedItem = newTaxRate;
                taxRate.Refresh();
            });
        }

        taxRate.LegacyBindings.Add("SelectedItem", ViewModel, "EstimateLine.TaxRate");
        // The picker is disabled while the estimate's HasNoTax is true.
        taxRate.LegacyBindings.Add("IsEnabled", ViewModel, "EstimateLine.Estimate.HasNoTax", LegacyBindingMode.OneWay, new InvertedBooleanConverter());
        moreOptionsSection.Add(taxRate);

        ListPickList estimateLineGroup = new ListPickList(Context, AppStrings.EstimateLineGroup).SetAutomationIdForView("QuoteSection");
        estimateLineGroup.DisplayPath = nameof(EstimateLineGroupEntity.DisplayName);
        // Assigned once from the estimate's own group collection.
        estimateLineGroup.ItemsSource = ViewModel.EstimateLine.Estimate.EstimateLineGroups;
        estimateLineGroup.LegacyBindings.Add("SelectedItem", ViewModel, "EstimateLine.EstimateLineGroup");
        estimateLineGroup.LegacyBindings.Add("IsEnabled", ViewModel, "EstimateLine.Estimate.CanUpdate");
        estimateLineGroup.Hint = AppStrings.None;
        estimateLineGroup.IsAddButtonVisible = true;
        estimateLineGroup.AddButtonClick += (s, e) =>
        {
            // The picker is removed from the workspace before the view model begins adding a
            // group.
            estimateLineGroup.PopFromWorkspace(false);
            ViewModel.AddNewEstimateLineGroup();
        };
        moreOptionsSection.Add(estimateLineGroup);
    }

    protected override void Dispose(bool disposing)
    {
        // Unsubscribing follows base disposal and happens whether or not the subscription was ever
        // made.
        base.Dispose(disposing);
        TearDownListeners();
    }

    private void TearDownListeners()
    {
        _messagingService.Unsubscribe<TaxRateAddedMessage>(this);
    }

    #endregion

}
