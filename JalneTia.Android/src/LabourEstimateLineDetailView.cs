/*
 * Builds the edit screen for one labour line of an estimate. It has a toolbar whose Cancel, Done
 * and Add Another buttons call the view model, and a table of description, pricing and option rows
 * bound by path strings to ViewModel.EstimateLine. InitializeServices fills the service fields
 * that InitializeTableView later reads, so it must run first. When the user may reach settings,
 * the view subscribes to TaxRateAddedMessage so that a tax rate created from the picker's add
 * button is selected at once, and Dispose removes that subscription. Unit cost and gross profit
 * rows are left out in customer mode.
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
using Mellatra.Core.Models;
using JalneTia.Common.Services.Settings;
using JalneTia.Extensions;
using Color = Android.Graphics.Color;

namespace JalneTia;

/// <summary>
/// The generic argument makes ViewModel a LabourEstimateLineDetailViewModel. Most bindings below
/// name its properties as strings such as "EstimateLine.Quantity", so renaming one of those
/// properties breaks the binding without a compile error.
/// </summary>
public class LabourEstimateLineDetailView : ToolBarTableView<LabourEstimateLineDetailViewModel>
{

    #region Members

    /// <summary>
    /// Kept for the life of the view because Dispose needs it to unsubscribe this view from
    /// TaxRateAddedMessage.
    /// </summary>
    IMessagingService _messagingService;
    /// <summary>
    /// Used only by the tax rate picker's add button.
    /// </summary>
    ITaxRateSettingsService _taxRateSettingsService;
    /// <summary>
    /// Read once while the table is built, to decide whether the tax rate picker gets an add button
    /// and a subscription.
    /// </summary>
    private IRolePermissionService _rolePermissionService;

    #endregion

    #region Constructors

    public LabourEstimateLineDetailView(MainActivity mainActivity, LabourEstimateLineDetailViewModel viewModel) : base(mainActivity, viewModel)
    {
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Initialize any services for use in the page or view model
    /// </summary>
    protected override void InitializeServices()
    {
        // The services are set only here, and InitializeTableView uses _rolePermissionService,
        // _messagingService and _taxRateSettingsService, so a null here would surface there.
        _messagingService = AppContext.GetService<IMessagingService>();
        _taxRateSettingsService = AppContext.GetService<ITaxRateSettingsService>();
        _rolePermissionService = AppContext.GetService<IRolePermissionService>();
    }

    protected override void InitializeToolBar(ToolBar toolBar)
    {
        // Setup Toolbar
        toolBar.Title = AppStrings.EstimateLine;
        // The title stretches over whatever space the side buttons leave, and its text is centred
        // in that space.
        toolBar.AllowTitleViewToFillRemainingSpace = true;
        toolBar.TitleView.TextAlignment = global::Android.Views.TextAlignment.Center;

        // Add cancel & done buttons
        ToolBarButton cancelButton = new ToolBarButton(Context, SystemButtonType.Cancel, () => ViewModel.Cancel()).SetAutomationIdForView("Cancel");
        toolBar.LeftView = cancelButton;

        ToolBarButton doneButton = new ToolBarButton(Context, SystemButtonType.Done, () => ViewModel.Done()).SetAutomationIdForView("Done");
        ToolBarButton addAnotherButton = new ToolBarButton(Context, SystemButtonType.Success, AppStrings.AddAnotherCaption, () => ViewModel.AddAnother()).SetAutomationIdForView("AddAnother");

        // Done and Add Another share the right side, in this order.
        toolBar.RightViews = new ToolBarButton[] { doneButton, addAnotherButton };
    }

    protected override void InitializeTableView(TableView tableView)
    {
        // Create information section
        TableViewSection infoSection = new TableViewSection(Context);
        tableView.Sections.Add(infoSection);

        // Create description input
        ListLabelledEditText description = new ListLabelledEditText(Context, AppStrings.Description).SetAutomationIdForView("Description");
        description.Hint = AppStrings.Required;
        description.Orientation = Orientation.Vertical;
        description.IsMultiline = true;
        description.EntrySize = MultilineEntrySize.Small;
        // Two-way path binding to the line's description. The Required hint is only placeholder
        // text, and no check is made here.
        description.LegacyBindings.Add("Text", ViewModel, "EstimateLine.Description");
        infoSection.Add(description);

        // Create pricing section
        TableViewSection pricingSection = new TableViewSection(Context, AppStrings.PricingDetails);
        tableView.Sections.Add(pricingSection);

        ListLabelledNumberEdit quantity = new ListLabelledNumberEdit(Context, AppStrings.Quantity).SetAutomationIdForView("Quantity");
        quantity.DecimalFormat = DecimalFormat.Quantity;
        // Quantity cannot go below zero, while the unit cost and unit price rows below accept
        // negatives.
        quantity.AllowNegatives = false;
        quantity.ClearWhenZero = false;
        quantity.LegacyBindings.Add("Value", ViewModel, "EstimateLine.Quantity");
        pricingSection.Add(quantity);

        // The same customer-mode test appears again before gross profit, so neither cost row nor
        // profit row is built in that mode.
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
            // Read-only: the row is disabled and bound one-way, and the value is formatted through
            // the currency converter.
            grossProfit.LegacyBindings.Add("Text", ViewModel, "EstimateLine.GrossProfit", LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());
            pricingSection.Add(grossProfit);
        }

        ListLabelledTextView amount = new ListLabelledTextView(Context).SetAutomationIdForView("Amount");
        // This row has no fixed caption. Its label text is bound to the view model's
        // AmountLabelText.
        amount.LegacyBindings.Add("LabelText", ViewModel, "AmountLabelText");
        amount.IsEnabled = false;
        amount.LegacyBindings.Add("Text", ViewModel, "EstimateLine.Amount", LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());
        pricingSection.Add(amount);

        // Create more options section
        TableViewSection moreOptionsSection = new TableViewSection(Context, AppStrings.MoreOptions);
        tableView.Sections.Add(moreOptionsSection);

        // Items come from a function over the active tax rates rather than a fixed list.
        ListPickList taxRate = new ListPickList(Context, AppStrings.TaxRate)
        {
            ItemsSourceFunc = () => MellatraDomainContext.Default.ActiveTaxRates,
            DisplayPath = nameof(TaxRateEntity.Description),
        }.SetAutomationIdForView("TaxRate");

        // Only users with settings access get the add button and the message subscription. Other
        // users can still choose an existing rate.
        if (_rolePermissionService.CanAccessSettings())
        {
            taxRate.IsAddButtonVisible = true;
            taxRate.AddButtonClick = (_, _) => _taxRateSettingsService.AddNewTaxRate();
            _messagingService.Subscribe<TaxRateAddedMessage>(this, message =>
            {
                // The new id is looked up in all tax rates, not only the active ones. If nothing
                // matches, the message is ignored.
                var newTaxRate = MellatraDomainContext.Default.TaxRates.FirstOrDefault(t => t.Id == message.TaxRateId);
                if (newTaxRate is null)
                    return;
                taxRate.SelectedItem = newTaxRate;
                taxRate.Refresh();
            });
        }

        taxRate.LegacyBindings.Add("SelectedItem", ViewModel, "EstimateLine.TaxRate");
        // The inverted converter makes the picker disabled whenever the estimate's HasNoTax is
        // true.
        taxRate.LegacyBindings.Add("IsEnabled", ViewModel, "EstimateLine.Estimate.HasNoTax", LegacyBindingMode.OneWay, new InvertedBooleanConverter());
        moreOptionsSection.Add(taxRate);

        ListPickList estimateLineGroup = new ListPickList(Context, AppStrings.EstimateLineGroup).SetAutomationIdForView("QuoteSection");
        estimateLineGroup.DisplayPath = nameof(EstimateLineGroupEntity.DisplayName);
        // The groups list is assigned once from the estimate's own collection instead of through
        // an items function.
        estimateLineGroup.ItemsSource = ViewModel.EstimateLine.Estimate.EstimateLineGroups;
        estimateLineGroup.LegacyBindings.Add("SelectedItem", ViewModel, "EstimateLine.EstimateLineGroup");
        estimateLineGroup.LegacyBindings.Add("IsEnabled", ViewModel, "EstimateLine.Estimate.CanUpdate");
        estimateLineGroup.Hint = AppStrings.None;
        estimateLineGroup.IsAddButtonVisible = true;
        estimateLineGroup.AddButtonClick += (s, e) =>
        {
            // The picker is popped from the workspace before the view model starts adding the new
            // group.
            estimateLineGroup.PopFromWorkspace(false);
            ViewModel.AddNewEstimateLineGroup();
        };
        moreOptionsSection.Add(estimateLineGroup);

        ListPickList workType = new ListPickList(Context, AppStrings.WorkType).SetAutomationIdForView("BillingRate");
        // Both a fixed source and a function over the active work types are set, so the list can
        // be rebuilt when Refresh runs after an add.
        workType.ItemsSource = MellatraDomainContext.Default.ActiveWorkTypes;
        workType.ItemsSourceFunc = () => MellatraDomainContext.Default.ActiveWorkTypes;
        workType.DisplayPath = nameof(WorkTypeEntity.Name);
        workType.LegacyBindings.Add("SelectedItem", ViewModel, "EstimateLine.WorkType");

        // The add button here depends on the staff member's role flag, read directly, not on
        // _rolePermissionService.
        if (AppContext.Current.StaffMember.Role.CanAccessSettings)
        {
            workType.IsAddButtonVisible = true;
            workType.AddButtonClick = async (sender, args) =>
            {
                // The picker is refreshed only when the view model reports that a work type was
                // added.
                var additionResult = await ViewModel.AddNewWorkType();
                if (additionResult)
                    workType.Refresh();
            };
        }

        moreOptionsSection.Add(workType);
    }

    protected override void Dispose(bool disposing)
    {
        // The unsubscribe runs after base disposal and runs even when no subscription was made
        // because the user lacked settings access.
        base.Dispose(disposing);
        TearDownListeners();
    }

    private void TearDownListeners()
    {
        _messagingService.Unsubscribe<TaxRateAddedMessage>(this);
    }

    #endregion

}
