using Android.Views;
using System.Linq;
using System;
using System.ComponentModel;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Mellatra.Core.Application.Messaging.Interfaces;
using Mellatra.Core.Application.Messaging.Models.Settings;
using JalneTia.Common.Services.Settings;
#if ANDROID
using Controls;
#endif

namespace JalneTia;

public class ProductEstimateLineDetailView:ToolBarTableView<ProductEstimateLineDetailViewModel>
{
    IMessagingService _messagingService;
    ITaxRateSettingsService _taxRateSettingsService;
    IRolePermissionService _rolePermissionService;

    public ProductEstimateLineDetailView(MainActivity mainActivity,ProductEstimateLineDetailViewModel viewModel) : base(mainActivity, viewModel)
    {

    }

    protected override void InitializeServices() 
    {
        _messagingService = AppContext.GetService<IMessagingService>();
        _taxRateSettingsService = AppContext.GetService<ITaxRateSettingsService>();
        _rolePermissionService = AppContext.GetService<IRolePermissionService>();
    }

    protected override void InitializeToolBar(ToolBar toolBar)
    {
        toolBar.Title = JalneTia.AppStrings.EstimateLine;
        toolBar.AllowTitleViewToFillRemainingSpace = true;

        toolBar.TitleView.TextAlignment = global::Android.Views.TextAlignment.Center;


        //Left toolbar buttons
        ToolBarButton cancelButton = new ToolBarButton(this.Context, SystemButtonType.Cancel,
            () =>
            {
                ViewModel.Cancel();
            }).SetAutomationIdForView("Cancel");
        toolBar.LeftView = cancelButton;

        //Right Toolbar buttons
        ToolBarButton doneButton = new ToolBarButton(this.Context, SystemButtonType.Done,
            () =>
            {
                ViewModel.Done();
            }).SetAutomationIdForView("Done");
        ToolBarButton addAnotherButton = new ToolBarButton(this.Context, SystemButtonType.Success,
            JalneTia.AppStrings.AddAnotherCaption,
            () =>
            {
                ViewModel.AddAnother();
            }).SetAutomationIdForView("AddAnother");
        toolBar.RightViews = new[] { doneButton, addAnotherButton };
    }

    protected override void InitializeTableView(TableView tableView)
    {
        TableViewSection mainSection = new TableViewSection(Context);
        tableView.Sections.Add(mainSection);

        ListLabelledTextView productItem = new ListLabelledTextView(Context, JalneTia.AppStrings.Product).SetAutomationIdForView("PriceListItem");
        productItem.Hint = JalneTia.AppStrings.Required;
        productItem.RightItemAccessoryType = ListItemAccessoryType.Arrow;
        productItem.ItemClick += (sender, e) =>
        {
            ViewModel.SelectProduct();
        };
        productItem.DisplayPath = "ProductCode";
        productItem.LegacyBindings.Add("SelectedItem", ViewModel, "EstimateLine.Product");
        mainSection.Add(productItem);

        ListLabelledEditText descriptionItem = new ListLabelledEditText(Context, JalneTia.AppStrings.Description).SetAutomationIdForView("Description");
        descriptionItem.Hint = JalneTia.AppStrings.Required;
        descriptionItem.Orientation = Orientation.Vertical;
        descriptionItem.IsMultiline = true;
        descriptionItem.EntrySize = MultilineEntrySize.Large;
        descriptionItem.LegacyBindings.Add("Text", ViewModel, "EstimateLine.Description");
        mainSection.Add(descriptionItem);

        
        TableViewSection pricingDetailsSection = new TableViewSection(Context, JalneTia.AppStrings.PricingDetails);
        tableView.Sections.Add(pricingDetailsSection);
        ListLabelledNumberEdit quantityItem = new ListLabelledNumberEdit(Context, JalneTia.AppStrings.Quantity).SetAutomationIdForView("Quantity");
        quantityItem.DecimalFormat = DecimalFormat.Quantity;
        quantityItem.AllowNegatives = false;
        quantityItem.ClearWhenZero = false;
        quantityItem.LegacyBindings.Add("Value", ViewModel, "EstimateLine.Quantity");
        pricingDetailsSection.Add(quantityItem);

        if(!AppContext.Current.UserSettings.IsCustomerMode)
        {
            ListLabelledNumberEdit unitCostItem = new ListLabelledNumberEdit(Context, JalneTia.AppStrings.UnitCost).SetAutomationIdForView("UnitCost");
            unitCostItem.DecimalFormat = DecimalFormat.Price;
            unitCostItem.AllowNegatives = true;
            unitCostItem.ClearWhenZero = false;
            unitCostItem.LegacyBindings.Add("Value", ViewModel, "EstimateLine.UnitCost");
            pricingDetailsSection.Add(unitCostItem);
        } 

        ListLabelledNumberEdit unitCustomerItem = new ListLabelledNumberEdit(Context, JalneTia.AppStrings.UnitSellPrice).SetAutomationIdForView("UnitSellPrice");
        unitCustomerItem.DecimalFormat = DecimalFormat.Price;
        unitCustomerItem.AllowNegatives = true;
        unitCustomerItem.ClearWhenZero = false;
        unitCustomerItem.LegacyBindings.Add("Value", ViewModel, "EstimateLine.UnitPrice");
        pricingDetailsSection.Add(unitCustomerItem);

        ListLabelledPercentageEdit discountPercentageItem = new ListLabelledPercentageEdit(Context, JalneTia.AppStrings.DiscountPercentage).SetAutomationIdForView("DiscountPercentage");
        discountPercentageItem.AllowNegatives = false;
        discountPercentageItem.ClearWhenZero = false;
        discountPercentageItem.LegacyBindings.Add("Value", ViewModel, "EstimateLine.DiscountPercentage");
        pricingDetailsSection.Add(discountPercentageItem);

        if (!AppContext.Current.UserSettings.IsCustomerMode)
        {
            ListLabelledTextView grossProfitItem = new ListLabelledTextView(Context, JalneTia.AppStrings.GrossProfit).SetAutomationIdForView("GrossProfit");
            grossProfitItem.IsEnabled = false;
            grossProfitItem.LegacyBindings.Add("Text", ViewModel, "EstimateLine.GrossProfit", LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());
            pricingDetailsSection.Add(grossProfitItem);
        }

        ListLabelledTextView amountItem = new ListLabelledTextView(Context).SetAutomationIdForView("Amount");
        amountItem.LegacyBindings.Add("LabelText", ViewModel, nameof(ProductEstimateLineDetailViewModel.AmountLabelText));
        amountItem.IsEnabled = false;
        amountItem.LegacyBindings.Add("Text", ViewModel, "EstimateLine.Amount", LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());
        pricingDetailsSection.Add(amountItem);

        TableViewSection moreSection = new TableViewSection(Context, JalneTia.AppStrings.MoreOptions);
        tableView.Sections.Add(moreSection);
        ListPickList taxRateListItem = new ListPickList(Context, JalneTia.AppStrings.TaxRate)
        {
            ItemsSourceFunc = () => MellatraDomainContext.Default.ActiveTaxRates,
            DisplayPath = "Description"
        }.SetAutomationIdForView("TaxRate");
        if (_rolePermissionService.CanAccessSettings())
        {
            taxRateListItem.IsAddButtonVisible = true;
            taxRateListItem.AddButtonClick = (_, _) =>
            {
                _taxRateSettingsService.AddNewTaxRate();
            };
            _messagingService.Subscribe<TaxRateAddedMessage>(this, (message) =>
            {
                var taxRate = MellatraDomainContext.Default.TaxRates.FirstOrDefault(t => t.Id == message.TaxRateId);
                if (taxRate == null)
                {
                    return;
                }
                taxRateListItem.SelectedItem = taxRate;
                taxRateListItem.Refresh();
            });
        }
        taxRateListItem.LegacyBindings.Add("SelectedItem", ViewModel, "EstimateLine.TaxRate");
        taxRateListItem.LegacyBindings.Add("IsEnabled", ViewModel, "EstimateLine.Estimate.HasNoTax", LegacyBindingMode.OneWay, new InvertedBooleanConverter());
        moreSection.Add(taxRateListItem);

        ListPickList quoteSectionListItem = new ListPickList(Context, JalneTia.AppStrings.EstimateLineGroup).SetAutomationIdForView("QuoteSection");
        quoteSectionListItem.DisplayPath = "DisplayName";
        quoteSectionListItem.ItemsSource = ViewModel.EstimateLine.Estimate.EstimateLineGroups;
        quoteSectionListItem.LegacyBindings.Add("SelectedItem", ViewModel, "EstimateLine.EstimateLineGroup");
        quoteSectionListItem.LegacyBindings.Add("IsEnabled", ViewModel, "EstimateLine.Estimate.CanUpdate");
        quoteSectionListItem.Hint = JalneTia.AppStrings.None;
        quoteSectionListItem.IsAddButtonVisible = true;
        quoteSectionListItem.AddButtonClick += (s, e) =>
        {
            quoteSectionListItem.PopFromWorkspace(isAnimated: false);
            ViewModel.AddNewEstimateLineGroup();
        };
        moreSection.Add(quoteSectionListItem);
    }

    public TableView tableView { get; set; }
    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        TearDownListeners();
    }
    void TearDownListeners()
    {
        _messagingService.Unsubscribe<TaxRateAddedMessage>(this);
    }
}
