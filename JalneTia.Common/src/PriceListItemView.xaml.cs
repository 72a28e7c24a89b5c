using System;
using System.ComponentModel;
using JalneTia.Common.Pages.Common.Controls.Modern.CellViews;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.StyleSheets;
using static Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific.Page;

namespace JalneTia;

/// <summary>
/// Views are MVVM boilerplate code, do not edit them unless you NEED to.
/// </summary>
public partial class PriceListItemView : MauiView<PriceListItemViewModel>
{
    private PriceListItemView PriceListItem;
    private GridNavigationBar NavigationBar;
    private ScrollView MainScrollView;
    private ListEntryText ProductCode;
    private ListMultilineEntryText Description;
    private ListTextViewCell Supplier;
    private ListEntryNumeric UnitCost;
    private ListTextViewCell PricingMethod;
    private StackLayout FixedPricing;
    private StackLayout MarkupPricing;
    private ListEntryText UnitOfMeasure;
    private ListTextViewCell Category;
    private ListTextViewCell SalesTaxRate;
    private ListTextViewCell PurchasesTaxRate;
    private ListEntryText SalesAccount;
    private ListEntryText PurchasesAccount;
    private ListSwitchCell Archive;

    public PriceListItemView(PriceListItemViewModel viewModel) : base(viewModel)
    {
        // Mandatory
        InitializeComponent();
        BindingContext = viewModel;
        // The save validates the product, whose members the fields are named after.
        ObjectToValidate = viewModel.Product;
    }

    private void InitializeComponent()
    {
        PriceListItem = this;
        StyleId ??= "PriceListItem";

        SetUseSafeArea(this, true);
        Resources.Add(StyleSheet.FromResource("Pages/Common/Styles/settings.css", typeof(PriceListItemView).Assembly));

        var rootGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            RowDefinitions =
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Star },
            },
        };

        // Navigation bar
        NavigationBar = new GridNavigationBar { StyleId = "NavigationBar" };
        Grid.SetRow(NavigationBar, 0);
        NavigationBar.SetValue(GridNavigationBar.BottomBorderVisibleProperty, true);
        NavigationBar.SetBinding(GridNavigationBar.TitleProperty, new Microsoft.Maui.Controls.Binding(Microsoft.Maui.Controls.Binding.SelfPath, source: AppStrings.PriceListItemTitle));
        NavigationBar.SetValue(GridNavigationBar.TitleTextColorProperty, StyleHelper.TextColor);

        var cancelButton = new ToolbarButton
        {
            AutomationId = "Cancel",
            HorizontalOptions = LayoutOptions.Start,
            VerticalOptions = LayoutOptions.Center,
            TextColor = StyleHelper.Coal,
            BackgroundColor = StyleHelper.Aluminium,
            Text = AppStrings.Cancel,
            Margin = new Thickness(12, 0, 0, 0),
        };
        Grid.SetColumn(cancelButton, 0);
        Grid.SetRow(cancelButton, 0);
        cancelButton.SetBinding(Button.CommandProperty, "CancelCommand");
        NavigationBar.Children.Add(cancelButton);

        var saveButton = new ToolbarButton
        {
            AutomationId = "Save",
            HorizontalOptions = LayoutOptions.End,
            VerticalOptions = LayoutOptions.Center,
            TextColor = StyleHelper.LightTextColor,
            BackgroundColor = StyleHelper.Blueprint,
            Text = AppStrings.Save,
            Margin = new Thickness(0, 0, 12, 0),
        };
        Grid.SetColumn(saveButton, 2);
        Grid.SetRow(saveButton, 0);
        saveButton.SetBinding(Button.CommandProperty, "SaveCommand");
        NavigationBar.Children.Add(saveButton);

        rootGrid.Children.Add(NavigationBar);

        // Scrollable content
        MainScrollView = new ScrollView
        {
            StyleId = "MainScrollView",
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Fill,
        };
        Grid.SetRow(MainScrollView, 1);

        var contentGrid = new Grid
        {
            BackgroundColor = StyleHelper.Paper,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
        };
        for (var row = 0; row < 13; row++)
        {
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        }

        // Main details
        var detailsStack = new StackLayout
        {
            HorizontalOptions = LayoutOptions.Fill,
            Spacing = 0,
        };
        Grid.SetRow(detailsStack, 0);

        ProductCode = new ListEntryText { StyleId = "ProductCode", AutomationId = "ItemCode" };
        ProductCode.SetValue(BaseListItem.TitleTextProperty, AppStrings.ItemCode);
        ProductCode.SetBinding(BaseListItem.DetailTextProperty, "Product.ProductCode", Microsoft.Maui.Controls.BindingMode.TwoWay);
        ProductCode.SetBinding(BaseListItem.IsDisabledProperty, "Product.IsArchived");
        ProductCode.Behaviors.Add(new ListEntryTextBehavior());
        detailsStack.Children.Add(ProductCode);

        Description = new ListMultilineEntryText { StyleId = "Description", AutomationId = "Description" };
        Description.SetValue(BaseListItem.TitleTextProperty, AppStrings.Description);
        Description.SetBinding(BaseListItem.DetailTextProperty, "Product.Description", Microsoft.Maui.Controls.BindingMode.TwoWay);
        Description.SetValue(BaseListItem.IsRequiredProperty, true);
        Description.SetBinding(BaseListItem.IsDisabledProperty, "Product.IsArchived");
        Description.Behaviors.Add(new ListEntryTextBehavior());
        detailsStack.Children.Add(Description);

        Supplier = new ListTextViewCell { StyleId = "Supplier", AutomationId = "Supplier" };
        Supplier.OnTapped += OnSupplierCellTapped;
        Supplier.SetValue(CellViewLayout.TitleTextProperty, AppStrings.Supplier);
        Supplier.SetBinding(CellViewLayout.DetailTextProperty, "Product.Supplier.SupplierName", Microsoft.Maui.Controls.BindingMode.TwoWay);
        Supplier.SetBinding(VisualElement.IsEnabledProperty, "Product.IsArchived", converter: new InverseBoolConverter());
        Supplier.AccessoryViewType = AccessoryViewType.Disclosure;
        detailsStack.Children.Add(Supplier);

        UnitCost = new ListEntryNumeric { StyleId = "UnitCost", AutomationId = "BuyPrice" };
        UnitCost.SetValue(BaseListItem.TitleTextProperty, AppStrings.BuyPrice);
        UnitCost.SetBinding(ListEntryNumeric.NumericTextProperty, "Product.UnitCost", Microsoft.Maui.Controls.BindingMode.TwoWay);
        UnitCost.SetBinding(BaseListItem.IsDisabledProperty, "Product.IsArchived");
        UnitCost.Behaviors.Add(new ListEntryTextBehavior());
        detailsStack.Children.Add(UnitCost);

        var buyPriceHint = new ListInfoHint
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Start,
        };
        buyPriceHint.SetValue(ListInfoHint.TextProperty, AppStrings.BuyPriceInfo);
        detailsStack.Children.Add(buyPriceHint);

        PricingMethod = new ListTextViewCell { StyleId = "PricingMethod", AutomationId = "PricingMethod" };
        PricingMethod.OnTapped += OnPricingMethodCellTapped;
        PricingMethod.SetValue(CellViewLayout.TitleTextProperty, AppStrings.PricingMethod);
        PricingMethod.SetBinding(CellViewLayout.DetailTextProperty, "Product.PricingMethod", Microsoft.Maui.Controls.BindingMode.OneWay, new PricingMethodConverter());
        PricingMethod.SetBinding(VisualElement.IsEnabledProperty, "Product.IsArchived", converter: new InverseBoolConverter());
        PricingMethod.AccessoryViewType = AccessoryViewType.Disclosure;
        detailsStack.Children.Add(PricingMethod);

        var taxInclusiveToggle = new ListSwitchCell
        {
            AutomationId = "TaxInclusiveToggle",
            HorizontalOptions = LayoutOptions.Fill,
            BackgroundColor = StyleHelper.White,
            IsVisible = false,
        };
        taxInclusiveToggle.SetValue(BaseListItem.TitleTextProperty, AppStrings.AmountsAreTaxInclusive);
        taxInclusiveToggle.SetBinding(ListSwitchCell.IsCellToggledProperty, "Product.IsTaxInclusive", Microsoft.Maui.Controls.BindingMode.TwoWay);
        taxInclusiveToggle.SetBinding(ListSwitchCell.IsCellEnabledProperty, "Product.IsArchived", converter: new InverseBoolConverter());
        taxInclusiveToggle.SetValue(ListSwitchCell.HighlightDisabledViewProperty, false);
        taxInclusiveToggle.SetBinding(VisualElement.IsEnabledProperty, "Product.IsArchived", converter: new InverseBoolConverter());
        taxInclusiveToggle.Triggers.Add(new DataTrigger(typeof(ListSwitchCell))
        {
            Binding = new Microsoft.Maui.Controls.Binding("Product.PricingMethod", Microsoft.Maui.Controls.BindingMode.OneWay),
            Value = "1",
            Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = true } },
        });
        detailsStack.Children.Add(taxInclusiveToggle);

        contentGrid.Children.Add(detailsStack);

        // Pricing levels
        var pricingLevelsHeader = new ListSectionHeader
        {
            HorizontalOptions = LayoutOptions.Fill,
            Margin = new Thickness(0),
        };
        Grid.SetRow(pricingLevelsHeader, 1);
        pricingLevelsHeader.SetValue(ListSectionHeader.TitleTextProperty, AppStrings.PricingLevelsTitle);
        pricingLevelsHeader.Triggers.Add(new DataTrigger(typeof(ListSectionHeader))
        {
            Binding = new Microsoft.Maui.Controls.Binding("Product.PricingMethod", Microsoft.Maui.Controls.BindingMode.OneWay),
            Value = "3",
            Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = false } },
        });
        contentGrid.Children.Add(pricingLevelsHeader);

        FixedPricing = new StackLayout
        {
            StyleId = "FixedPricing",
            BackgroundColor = StyleHelper.White,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Start,
            IsVisible = false,
            Spacing = 0,
        };
        Grid.SetRow(FixedPricing, 2);
        FixedPricing.SetBinding(BindableLayout.ItemsSourceProperty, "ProductPrices");
        FixedPricing.Triggers.Add(new DataTrigger(typeof(StackLayout))
        {
            Binding = new Microsoft.Maui.Controls.Binding("Product.PricingMethod", Microsoft.Maui.Controls.BindingMode.OneWay),
            Value = "2",
            Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = true } },
        });
        FixedPricing.SetValue(BindableLayout.ItemTemplateProperty, new DataTemplate(LoadPriceEntryTemplate));
        contentGrid.Children.Add(FixedPricing);

        MarkupPricing = new StackLayout
        {
            StyleId = "MarkupPricing",
            BackgroundColor = StyleHelper.White,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Start,
            IsVisible = false,
            Spacing = 0,
        };
        Grid.SetRow(MarkupPricing, 3);
        MarkupPricing.SetBinding(BindableLayout.ItemsSourceProperty, "PricingLevels");
        MarkupPricing.Triggers.Add(new DataTrigger(typeof(StackLayout))
        {
            Binding = new Microsoft.Maui.Controls.Binding("Product.PricingMethod", Microsoft.Maui.Controls.BindingMode.OneWay),
            Value = "1",
            Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = true } },
        });
        var markupPricingTemplate = new PriceGroupTemplate { root = this };
        MarkupPricing.SetValue(BindableLayout.ItemTemplateProperty, new DataTemplate(markupPricingTemplate.LoadDataTemplate));
        contentGrid.Children.Add(MarkupPricing);

        // More options
        var moreOptionsHeader = new ListSectionHeader
        {
            HorizontalOptions = LayoutOptions.Fill,
            Margin = new Thickness(0),
        };
        Grid.SetRow(moreOptionsHeader, 4);
        moreOptionsHeader.SetValue(ListSectionHeader.TitleTextProperty, AppStrings.MoreOptions);
        contentGrid.Children.Add(moreOptionsHeader);

        UnitOfMeasure = new ListEntryText { StyleId = "UnitOfMeasure", AutomationId = "UnitOfMeasure" };
        Grid.SetRow(UnitOfMeasure, 5);
        UnitOfMeasure.SetValue(BaseListItem.TitleTextProperty, AppStrings.UnitOfMeasure);
        UnitOfMeasure.SetBinding(BaseListItem.DetailTextProperty, "Product.UnitOfMeasure", Microsoft.Maui.Controls.BindingMode.TwoWay);
        UnitOfMeasure.SetBinding(BaseListItem.IsDisabledProperty, "Product.IsArchived");
        UnitOfMeasure.Behaviors.Add(new ListEntryTextBehavior());
        contentGrid.Children.Add(UnitOfMeasure);

        Category = new ListTextViewCell { StyleId = "Category", AutomationId = "Category" };
        Grid.SetRow(Category, 6);
        Category.OnTapped += OnCategoryCellTapped;
        Category.SetValue(CellViewLayout.TitleTextProperty, AppStrings.Category);
        Category.SetBinding(CellViewLayout.DetailTextProperty, "Product.ProductGroup.Description", Microsoft.Maui.Controls.BindingMode.TwoWay);
        Category.SetBinding(VisualElement.IsEnabledProperty, "Product.IsArchived", converter: new InverseBoolConverter());
        Category.AccessoryViewType = AccessoryViewType.Disclosure;
        contentGrid.Children.Add(Category);

        SalesTaxRate = new ListTextViewCell { StyleId = "SalesTaxRate", AutomationId = "SalesTaxRate" };
        Grid.SetRow(SalesTaxRate, 7);
        SalesTaxRate.OnTapped += OnTaxRateCellTapped;
        SalesTaxRate.SetValue(CellViewLayout.TitleTextProperty, AppStrings.SalesTaxRate);
        SalesTaxRate.SetBinding(CellViewLayout.DetailTextProperty, "Product.TaxRate.Description", Microsoft.Maui.Controls.BindingMode.TwoWay);
        SalesTaxRate.SetBinding(VisualElement.IsEnabledProperty, "Product.IsArchived", converter: new InverseBoolConverter());
        SalesTaxRate.AccessoryViewType = AccessoryViewType.Disclosure;
        contentGrid.Children.Add(SalesTaxRate);

        PurchasesTaxRate = new ListTextViewCell { StyleId = "PurchasesTaxRate", AutomationId = "PurchasesTaxRate" };
        Grid.SetRow(PurchasesTaxRate, 8);
        PurchasesTaxRate.OnTapped += OnPurchasesTaxRateCellTapped;
        PurchasesTaxRate.SetValue(CellViewLayout.TitleTextProperty, AppStrings.PurchasesTaxRate);
        PurchasesTaxRate.SetBinding(CellViewLayout.DetailTextProperty, "Product.PurchaseTaxRate.Description", Microsoft.Maui.Controls.BindingMode.TwoWay);
        PurchasesTaxRate.SetBinding(VisualElement.IsEnabledProperty, "Product.IsArchived", converter: new InverseBoolConverter());
        PurchasesTaxRate.AccessoryViewType = AccessoryViewType.Disclosure;
        contentGrid.Children.Add(PurchasesTaxRate);

        SalesAccount = new ListEntryText { StyleId = "SalesAccount", AutomationId = "SalesAccount" };
        Grid.SetRow(SalesAccount, 9);
        SalesAccount.SetValue(BaseListItem.TitleTextProperty, AppStrings.SalesAccount);
        SalesAccount.SetBinding(BaseListItem.DetailTextProperty, "Product.AccountingCode", Microsoft.Maui.Controls.BindingMode.TwoWay);
        SalesAccount.SetBinding(VisualElement.IsVisibleProperty, "ShowAccounts");
        SalesAccount.SetBinding(BaseListItem.IsDisabledProperty, "Product.IsArchived");
        SalesAccount.Behaviors.Add(new ListEntryTextBehavior());
        contentGrid.Children.Add(SalesAccount);

        PurchasesAccount = new ListEntryText { StyleId = "PurchasesAccount", AutomationId = "PurchasesAccount" };
        Grid.SetRow(PurchasesAccount, 10);
        PurchasesAccount.SetValue(BaseListItem.TitleTextProperty, AppStrings.PurchasesAccount);
        PurchasesAccount.SetBinding(BaseListItem.DetailTextProperty, "Product.PurchaseAccountingCode", Microsoft.Maui.Controls.BindingMode.TwoWay);
        PurchasesAccount.SetBinding(VisualElement.IsVisibleProperty, "ShowAccounts");
        PurchasesAccount.SetBinding(BaseListItem.IsDisabledProperty, "Product.IsArchived");
        PurchasesAccount.Behaviors.Add(new ListEntryTextBehavior());
        contentGrid.Children.Add(PurchasesAccount);

        Archive = new ListSwitchCell
        {
            StyleId = "Archive",
            AutomationId = "ArchiveToggle",
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Start,
        };
        Grid.SetRow(Archive, 11);
        Archive.SetValue(ListSwitchCell.ShowToggleOnDisableProperty, true);
        Archive.SetValue(BaseListItem.TitleTextProperty, AppStrings.ArchiveItem);
        Archive.SetBinding(ListSwitchCell.IsCellToggledProperty, "Product.IsArchived", Microsoft.Maui.Controls.BindingMode.TwoWay);
        Archive.SetBinding(VisualElement.IsVisibleProperty, "Product.IsAdded", converter: new InverseBoolConverter());
        contentGrid.Children.Add(Archive);

        var archiveHint = new ListInfoHint
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Start,
            Margin = new Thickness(0, 0, 0, -10),
        };
        Grid.SetRow(archiveHint, 12);
        archiveHint.SetValue(ListInfoHint.TextProperty, AppStrings.PriceListItemArchiveHint);
        archiveHint.SetBinding(VisualElement.IsVisibleProperty, "Product.IsAdded", converter: new InverseBoolConverter());
        contentGrid.Children.Add(archiveHint);

        MainScrollView.Content = contentGrid;
        rootGrid.Children.Add(MainScrollView);

        Content = rootGrid;
    }

    protected override bool OnBackButtonPressed()
    {
        // Back cancels the item as the Cancel button does and is handled here, as on the price list itself.
        ViewModel.DismissView();
        return true;
    }

    private void OnSupplierCellTapped(object sender, EventArgs e)
    {
        ViewModel.FindSupplier();
    }

    private void OnPricingMethodCellTapped(object sender, EventArgs e)
    {
        ViewModel.SelectPricingMethod();
    }

    private void OnCategoryCellTapped(object sender, EventArgs e)
    {
        ViewModel.FindCategory();
    }

    private void OnTaxRateCellTapped(object sender, EventArgs e)
    {
        ViewModel.SelectSalesTaxRate();
    }

    private void OnPurchasesTaxRateCellTapped(object sender, EventArgs e)
    {
        ViewModel.SelectPurchaseTaxRate();
    }
}
