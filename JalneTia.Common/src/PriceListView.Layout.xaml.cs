/*
 * Builds the price list page in code as a one-column grid of seven rows, where three search boxes
 * and three lists share rows and each is shown by its own view-model visibility flag.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.StyleSheets;
using Microsoft.Maui.Graphics;
using JalneTia.Common.Views.Common.Controls.Modern;
using System.Diagnostics.CodeAnalysis;

namespace JalneTia;

public partial class PriceListView : MauiView<PriceListViewModel>
{
    private GridNavigationBar NavigationBar;
    private SearchEntryView SearchProductList;
    private SearchEntryView SearchCategoryList;
    private SearchEntryView SearchArchivedList;
    private CustomListView ProductListView;
    private CustomListView CategoryListView;
    private CustomListView ArchivedListView;

    /// <summary>
    /// MemberNotNull lets the compiler treat every listed field as set once this method returns.
    /// </summary>
    [MemberNotNull("NavigationBar")]
    [MemberNotNull("SearchProductList")]
    [MemberNotNull("SearchCategoryList")]
    [MemberNotNull("SearchArchivedList")]
    [MemberNotNull("ProductListView")]
    [MemberNotNull("CategoryListView")]
    [MemberNotNull("ArchivedListView")]
    private void InitializeComponent()
    {
        var parent = this;
        var root = new Grid();
        var navigationBar = new GridNavigationBar();
        var backButton = new ImageButton();
        var addButton = new ToolbarButton();
        var divider = new BoxView();
        var listViewSegmentedControl = new ListViewSegmentedControl();
        var searchProductList = new SearchEntryView();
        var searchCategoryList = new SearchEntryView();
        var searchArchivedList = new SearchEntryView();
        var archivedListInfoHint = new ListInfoHint();
        var loadingMore = new ActivityIndicator();
        var loadingMoreContainer = new Grid();
        var productListView = new CustomListView();
        var categoryListView = new CustomListView();
        var archivedListView = new CustomListView();
        this.NavigationBar = navigationBar;
        this.SearchProductList = searchProductList;
        this.SearchCategoryList = searchCategoryList;
        this.SearchArchivedList = searchArchivedList;
        this.ProductListView = productListView;
        this.CategoryListView = categoryListView;
        this.ArchivedListView = archivedListView;
        this.Resources.Add(StyleSheet.FromResource("Pages/Common/Styles/settings.css", typeof(JalneTia.PriceListView).Assembly));
        root.VerticalOptions = Microsoft.Maui.Controls.LayoutOptions.Fill;
        root.HorizontalOptions = Microsoft.Maui.Controls.LayoutOptions.Fill;
        var column = new ColumnDefinition();
        column.SetValue(ColumnDefinition.WidthProperty, Microsoft.Maui.GridLength.Star);
        root.ColumnDefinitions.Add(column);
        var navigationBarRow = new RowDefinition();
        navigationBarRow.SetValue(RowDefinition.HeightProperty, Microsoft.Maui.GridLength.Auto);
        root.RowDefinitions.Add(navigationBarRow);
        var dividerRow = new RowDefinition();
        dividerRow.SetValue(RowDefinition.HeightProperty, Microsoft.Maui.GridLength.Auto);
        root.RowDefinitions.Add(dividerRow);
        var tabsRow = new RowDefinition();
        tabsRow.SetValue(RowDefinition.HeightProperty, Microsoft.Maui.GridLength.Auto);
        root.RowDefinitions.Add(tabsRow);
        var searchRow = new RowDefinition();
        searchRow.SetValue(RowDefinition.HeightProperty, Microsoft.Maui.GridLength.Auto);
        root.RowDefinitions.Add(searchRow);
        var hintRow = new RowDefinition();
        hintRow.SetValue(RowDefinition.HeightProperty, Microsoft.Maui.GridLength.Auto);
        root.RowDefinitions.Add(hintRow);
        var loadingRow = new RowDefinition();
        loadingRow.SetValue(RowDefinition.HeightProperty, Microsoft.Maui.GridLength.Auto);
        root.RowDefinitions.Add(loadingRow);
        var listsRow = new RowDefinition();
        listsRow.SetValue(RowDefinition.HeightProperty, Microsoft.Maui.GridLength.Star);
        root.RowDefinitions.Add(listsRow);
        navigationBar.SetValue(Grid.ColumnProperty, 0);
        navigationBar.SetValue(Grid.RowProperty, 0);
        navigationBar.SetValue(GridNavigationBar.BottomBorderVisibleProperty, true);
        navigationBar.SetBinding(GridNavigationBar.TitleProperty, new Microsoft.Maui.Controls.Binding { Source = AppStrings.PriceListTitle });
        navigationBar.SetValue(VisualElement.BackgroundColorProperty, StyleHelper.White);
        navigationBar.SetValue(GridNavigationBar.TitleTextColorProperty, StyleHelper.TextColor);
        backButton.SetValue(Element.AutomationIdProperty, "Back");
        backButton.SetValue(Grid.ColumnProperty, 0);
        backButton.SetValue(Grid.RowProperty, 0);
        backButton.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Start);
        backButton.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
        backButton.SetValue(VisualElement.HeightRequestProperty, 28D);
        backButton.SetValue(VisualElement.WidthRequestProperty, 60D);
        backButton.SetBinding(ImageButton.ImageSourceProperty, new Microsoft.Maui.Controls.Binding { Source = ImageSourceHelper.DarkBackButton });
        backButton.SetValue(VisualElement.IsVisibleProperty, true);
        backButton.OnClicked += OnBackButtonTapped;
        backButton.SetValue(View.MarginProperty, new Microsoft.Maui.Thickness(12D, 0D, 0D, 0D));
        navigationBar.Children.Add(backButton);
        addButton.SetValue(Element.AutomationIdProperty, "Add");
        addButton.SetValue(Grid.ColumnProperty, 2);
        addButton.SetValue(Grid.RowProperty, 0);
        addButton.SetValue(View.HorizontalOptionsProperty, LayoutOptions.End);
        addButton.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
        addButton.SetValue(Button.TextColorProperty, StyleHelper.LightTextColor);
        addButton.SetValue(VisualElement.BackgroundColorProperty, StyleHelper.Blueprint);
        addButton.SetValue(Button.TextProperty, AppStrings.AddPriceListItemButtonCaption);
        addButton.SetValue(View.MarginProperty, new Microsoft.Maui.Thickness(0D, 0D, 12D, 0D));
        addButton.SetBinding(Button.CommandProperty, new Microsoft.Maui.Controls.Binding("AddCommand"));
        navigationBar.Children.Add(addButton);
        root.Children.Add(navigationBar);
        divider.SetValue(Grid.ColumnProperty, 0);
        divider.SetValue(Grid.RowProperty, 1);
        divider.SetValue(VisualElement.HeightRequestProperty, 1.0);
        divider.SetValue(VisualElement.BackgroundColorProperty, StyleHelper.Aluminium);
        root.Children.Add(divider);
        listViewSegmentedControl.SetValue(Grid.ColumnProperty, 0);
        listViewSegmentedControl.SetValue(Grid.RowProperty, 2);
        listViewSegmentedControl.SetValue(View.MarginProperty, new Microsoft.Maui.Thickness(12D, 6D, 12D, 6D));
        listViewSegmentedControl.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
        listViewSegmentedControl.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
        listViewSegmentedControl.SetValue(ListViewSegmentedControl.SelectedTextColorProperty, StyleHelper.SegmentSelectionColor);
        listViewSegmentedControl.SetValue(ListViewSegmentedControl.TintColorProperty, StyleHelper.DuctTape);
        listViewSegmentedControl.SetBinding(ListViewSegmentedControl.SelectedSegmentValueProperty, new Microsoft.Maui.Controls.Binding("SelectedTab", Microsoft.Maui.Controls.BindingMode.TwoWay));
        var itemsTab = new EntityListTab();
        itemsTab.SetValue(EntityListTab.TabTitleProperty, AppStrings.ItemsCaption);
        itemsTab.TabValue = PriceListTab.Items;
        listViewSegmentedControl.Children.Add(itemsTab);
        var categoriesTab = new EntityListTab();
        categoriesTab.SetValue(EntityListTab.TabTitleProperty, AppStrings.PriceListCategoriesCaption);
        categoriesTab.TabValue = PriceListTab.Categories;
        listViewSegmentedControl.Children.Add(categoriesTab);
        var archivedTab = new EntityListTab();
        archivedTab.SetValue(EntityListTab.TabTitleProperty, AppStrings.Archived);
        archivedTab.TabValue = PriceListTab.Archived;
        listViewSegmentedControl.Children.Add(archivedTab);
        root.Children.Add(listViewSegmentedControl);
        searchProductList.SetValue(Grid.ColumnProperty, 0);
        searchProductList.SetValue(Grid.RowProperty, 3);
        searchProductList.SetValue(View.MarginProperty, new Microsoft.Maui.Thickness(12D, 6D, 6D, 12D));
        searchProductList.SetBinding(SearchEntryView.SearchTextProperty, new Microsoft.Maui.Controls.Binding("SearchProductText", Microsoft.Maui.Controls.BindingMode.OneWayToSource));
        searchProductList.SearchTextChanged += OnSearchProductTextChanged;
        searchProductList.SetBinding(VisualElement.IsVisibleProperty, new Microsoft.Maui.Controls.Binding("IsProductListVisible"));
        root.Children.Add(searchProductList);
        searchCategoryList.SetValue(Grid.ColumnProperty, 0);
        searchCategoryList.SetValue(Grid.RowProperty, 3);
        searchCategoryList.SetValue(View.MarginProperty, new Microsoft.Maui.Thickness(12D, 6D, 6D, 12D));
        searchCategoryList.SetBinding(SearchEntryView.SearchTextProperty, new Microsoft.Maui.Controls.Binding("SearchCategoryText", Microsoft.Maui.Controls.BindingMode.OneWayToSource));
        searchCategoryList.SearchTextChanged += OnSearchCategoryTextChanged;
        searchCategoryList.SetBinding(VisualElement.IsVisibleProperty, new Microsoft.Maui.Controls.Binding("IsCategoryListVisible"));
        root.Children.Add(searchCategoryList);
        searchArchivedList.SetValue(Grid.ColumnProperty, 0);
        searchArchivedList.SetValue(Grid.RowProperty, 3);
        searchArchivedList.SetValue(View.MarginProperty, new Microsoft.Maui.Thickness(12D, 6D, 6D, 12D));
        searchArchivedList.SetBinding(SearchEntryView.SearchTextProperty, new Microsoft.Maui.Controls.Binding("SearchArchivedText", Microsoft.Maui.Controls.BindingMode.OneWayToSource));
        searchArchivedList.SearchTextChanged += OnSearchArchivedTextChanged;
        searchArchivedList.SetBinding(VisualElement.IsVisibleProperty, new Microsoft.Maui.Controls.Binding("IsArchivedListVisible"));
        root.Children.Add(searchArchivedList);
        archivedListInfoHint.SetValue(Grid.ColumnProperty, 0);
        archivedListInfoHint.SetValue(Grid.RowProperty, 4);
        archivedListInfoHint.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
        archivedListInfoHint.SetValue(View.VerticalOptionsProperty, LayoutOptions.Start);
        archivedListInfoHint.SetValue(View.MarginProperty, new Microsoft.Maui.Thickness(0D, 0D, 0D, -8D));
        archivedListInfoHint.SetValue(ListInfoHint.TextProperty, AppStrings.ArchivedPriceListHint);
        archivedListInfoHint.SetBinding(VisualElement.IsVisibleProperty, new Microsoft.Maui.Controls.Binding("IsArchivedListVisible"));
        root.Children.Add(archivedListInfoHint);
        loadingMore.SetValue(Grid.ColumnProperty, 0);
        loadingMore.SetValue(Grid.RowProperty, 5);
        loadingMore.SetBinding(ActivityIndicator.IsRunningProperty, new Microsoft.Maui.Controls.Binding("IsLoading"));
        loadingMore.SetBinding(VisualElement.IsVisibleProperty, new Microsoft.Maui.Controls.Binding("IsLoading"));
        loadingMore.SetValue(ActivityIndicator.ColorProperty, StyleHelper.Concrete);
        loadingMore.SetValue(VisualElement.HeightRequestProperty, 30.0);
        root.Children.Add(loadingMore);
        loadingMoreContainer.SetValue(Grid.ColumnProperty, 0);
        loadingMoreContainer.SetValue(Grid.RowProperty, 6);
        loadingMoreContainer.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
        loadingMoreContainer.SetValue(View.VerticalOptionsProperty, LayoutOptions.Fill);
        productListView.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
        productListView.SetValue(View.VerticalOptionsProperty, LayoutOptions.Fill);
        productListView.SetValue(ListView.SelectionModeProperty, Microsoft.Maui.Controls.ListViewSelectionMode.None);
        productListView.SetBinding(ListView.FooterProperty, new Microsoft.Maui.Controls.Binding("."));
        productListView.SetValue(ListView.IsPullToRefreshEnabledProperty, false);
        productListView.SetBinding(ListView.ItemsSourceProperty, new Microsoft.Maui.Controls.Binding("PriceListItems"));
        productListView.SetValue(VisualElement.BackgroundColorProperty, StyleHelper.Paper);
        productListView.SetValue(ListView.SeparatorColorProperty, StyleHelper.Aluminium);
        productListView.SetValue(ListView.RowHeightProperty, 60);
        productListView.SetBinding(VisualElement.IsVisibleProperty, new Microsoft.Maui.Controls.Binding("IsProductListVisible"));
        productListView.SetValue(ListView.ItemTemplateProperty, CreatePriceListItemTemplate());
        var productFooterTemplate = new DataTemplate(() =>
        {
            var productFooter = new ActivityIndicator();
            productFooter.SetValue(Grid.ColumnProperty, 0);
            productFooter.SetBinding(ActivityIndicator.IsRunningProperty, new Microsoft.Maui.Controls.Binding("IsLoadingNextPage"));
            productFooter.SetValue(ActivityIndicator.ColorProperty, StyleHelper.Paper);
            productFooter.SetValue(VisualElement.HeightRequestProperty, 30.0);
            productFooter.SetValue(VisualElement.BackgroundColorProperty, StyleHelper.Aluminium);
            productFooter.SetBinding(VisualElement.IsVisibleProperty, new Microsoft.Maui.Controls.Binding("IsProductListVisible"));
            return productFooter;
        });
        productListView.SetValue(ListView.FooterTemplateProperty, new DataTemplate(LoadDataTemplate));
        loadingMoreContainer.Children.Add(productListView);
        categoryListView.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
        categoryListView.SetValue(View.VerticalOptionsProperty, LayoutOptions.Fill);
        categoryListView.SetValue(ListView.SelectionModeProperty, Microsoft.Maui.Controls.ListViewSelectionMode.None);
        categoryListView.SetBinding(ListView.FooterProperty, new Microsoft.Maui.Controls.Binding("."));
        categoryListView.SetValue(ListView.IsPullToRefreshEnabledProperty, false);
        categoryListView.SetBinding(ListView.ItemsSourceProperty, new Microsoft.Maui.Controls.Binding("CategoryListItems"));
        categoryListView.SetValue(VisualElement.BackgroundColorProperty, StyleHelper.Paper);
        categoryListView.SetValue(ListView.SeparatorColorProperty, StyleHelper.Aluminium);
        categoryListView.SetBinding(VisualElement.IsVisibleProperty, new Microsoft.Maui.Controls.Binding("IsCategoryListVisible"));
        categoryListView.SetValue(ListView.ItemTemplateProperty, CreateCategoryTemplate());
        var categoryFooterTemplate = new DataTemplate(() =>
        {
            var categoryFooter = new ActivityIndicator();
            categoryFooter.SetValue(Grid.ColumnProperty, 0);
            categoryFooter.SetBinding(ActivityIndicator.IsRunningProperty, new Microsoft.Maui.Controls.Binding("IsLoadingNextPage"));
            categoryFooter.SetValue(ActivityIndicator.ColorProperty, StyleHelper.Paper);
            categoryFooter.SetValue(VisualElement.HeightRequestProperty, 30.0);
            categoryFooter.SetValue(VisualElement.BackgroundColorProperty, StyleHelper.Aluminium);
            categoryFooter.SetBinding(VisualElement.IsVisibleProperty, new Microsoft.Maui.Controls.Binding("IsCategoryListVisible"));
            return categoryFooter;
        });
        categoryListView.SetValue(ListView.FooterTemplateProperty, CreateLoadMoreCategoriesTemplate());
        loadingMoreContainer.Children.Add(categoryListView);
        archivedListView.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
        archivedListView.SetValue(View.VerticalOptionsProperty, LayoutOptions.Fill);
        archivedListView.SetValue(ListView.SelectionModeProperty, Microsoft.Maui.Controls.ListViewSelectionMode.None);
        archivedListView.SetBinding(ListView.FooterProperty, new Microsoft.Maui.Controls.Binding("."));
        archivedListView.SetValue(ListView.IsPullToRefreshEnabledProperty, false);
        archivedListView.SetBinding(ListView.ItemsSourceProperty, new Microsoft.Maui.Controls.Binding("ArchivedPriceList"));
        archivedListView.SetValue(VisualElement.BackgroundColorProperty, StyleHelper.Paper);
        archivedListView.SetValue(ListView.SeparatorColorProperty, StyleHelper.Aluminium);
        archivedListView.SetValue(ListView.RowHeightProperty, 60);
        archivedListView.SetBinding(VisualElement.IsVisibleProperty, new Microsoft.Maui.Controls.Binding("IsArchivedListVisible"));
        archivedListView.SetValue(ListView.ItemTemplateProperty, CreatePriceListItemTemplate());
        var archivedFooterTemplate = new DataTemplate(() =>
        {
            var archivedFooter = new ActivityIndicator();
            archivedFooter.SetValue(Grid.ColumnProperty, 0);
            archivedFooter.SetBinding(ActivityIndicator.IsRunningProperty, new Microsoft.Maui.Controls.Binding("IsLoadingNextPage"));
            archivedFooter.SetValue(ActivityIndicator.ColorProperty, StyleHelper.Paper);
            archivedFooter.SetValue(VisualElement.HeightRequestProperty, 30.0);
            archivedFooter.SetValue(VisualElement.BackgroundColorProperty, StyleHelper.Aluminium);
            archivedFooter.SetBinding(VisualElement.IsVisibleProperty, new Microsoft.Maui.Controls.Binding("IsArchivedListVisible"));
            return archivedFooter;
        });
        archivedListView.SetValue(ListView.FooterTemplateProperty, CreateArchivedFooterTemplate());
        loadingMoreContainer.Children.Add(archivedListView);
        root.Children.Add(loadingMoreContainer);
        parent.SetValue(ContentPage.ContentProperty, root);
    }
}
