/*
 * Builds the purchases page in code rather than from markup. Converters and the two row templates
 * go into Resources, and the row builders read the converters back from there. A
 * FilteredListViewLayout then gets a toolbar header, four filter tabs, a search entry, a
 * pull-to-refresh list with a load-more footer, a no-results label and a floating add button. Most
 * bindings take the page itself as source with "ViewModel." paths, so they follow the page's view
 * model. The Filter and IsLoading bindings instead use the inherited binding context.
 */
using System.Collections.ObjectModel;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using JalneTia.Common.Framework.Binding.Forms.Enumerations;
using JalneTia.Common.Pages.Common.Controls.Modern.ListViews.ListItemViews.Purchases;
using JalneTia.Common.Views.Common.Controls.Layouts;
using JalneTia.Common.Views.Common.Controls.Layouts.FilteredListView;
using JalneTia.Common.Views.Common.Controls.Layouts.FilteredListView.Specs;
using JalneTia.Common.Views.Common.Controls.Modern;
using JalneTia.Common.Views.Common.Controls.Modern.ListViews;

namespace JalneTia;

public partial class PurchasesListView : MauiView<PurchasesListViewModel>
{
    /// <summary>
    /// Self reference, kept so the root view can be used like a named element.
    /// </summary>
    private PurchasesListView PurchasesListRootView;
    private FilteredListViewLayout ListView;
    private JalneTia.Common.Views.Common.Controls.Modern.Toolbar Toolbar;

    /// <summary>
    /// Resources must be filled before any row is built, because the purchase order row looks up
    /// "IsSentStatus", "DecimalStringConverter" and "PurchaseOrderStatusConverter" by key. Both
    /// states below need Purchases.Count &lt;= 0 and differ only in the search-text converter.
    /// </summary>
    private void InitializeComponent()
    {
        PurchasesListRootView = this;
        ListView = new FilteredListViewLayout();
        Toolbar = new JalneTia.Common.Views.Common.Controls.Modern.Toolbar();

        SetValue(Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
        BackgroundColor = StyleHelper.White;

        var allTrueConverter = new AllTrueMultiConverter();
        var hasValueConverter = new HasValueConverter();
        var inverseHasValueConverter = new InverseHasValueConverter();
        var lessOrEqualThanZeroConverter = new NumberComparisonConverter
        {
            Comparison = NumberComparisons.LessOrEqualThan,
            NumberToCompare = 0
        };
        var purchaseOrderTemplate = new DataTemplate(LoadPurchaseOrderListItemView);
        var supplierInvoiceTemplate = new DataTemplate(LoadSupplierInvoiceListItemView);

        Resources.Add("IsSentStatus", new IsSentToStringConverter());
        Resources.Add("PurchaseOrderStatusConverter", new PurchaseOrderStatusToBadgePropertiesConverter());
        Resources.Add("DecimalStringConverter", new DecimalToStringConverter());
        Resources.Add("AllTrueMultiConverter", allTrueConverter);
        Resources.Add("HasValueConverter", hasValueConverter);
        Resources.Add("InverseHasValueConverter", inverseHasValueConverter);
        Resources.Add("LessOrEqualThanZeroConverter", lessOrEqualThanZeroConverter);
        Resources.Add("PurchaseOrderListItemView", purchaseOrderTemplate);
        Resources.Add("SupplierInvoiceListItemView", supplierInvoiceTemplate);

        ListView.AutomationId = "PurchasesListView";
        ListView.HorizontalOptions = LayoutOptions.Fill;
        ListView.VerticalOptions = LayoutOptions.Fill;
        ListView.SetBinding(FilteredListViewLayout.SelectedFilterKeyProperty, new Microsoft.Maui.Controls.Binding("Filter"));
        ListView.SetBinding(FilteredListViewLayout.IsLoadingProperty, new Microsoft.Maui.Controls.Binding("IsLoading"));
        ListView.SetBinding(FilteredListViewLayout.FilterChangedCommandProperty, new Microsoft.Maui.Controls.Binding("TabChangedCommand", source: this));
        ListView.SetBinding(FilteredListViewLayout.ShowNoResultsStateProperty, new MultiBinding
        {
            Converter = allTrueConverter,
            Bindings =
            {
                new Microsoft.Maui.Controls.Binding("ViewModel.Purchases.Count", converter: lessOrEqualThanZeroConverter, source: this),
                new Microsoft.Maui.Controls.Binding("ViewModel.SearchText", converter: hasValueConverter, source: this)
            }
        });
        ListView.SetBinding(FilteredListViewLayout.ShowEmptyStateProperty, new MultiBinding
        {
            Converter = allTrueConverter,
            Bindings =
            {
                new Microsoft.Maui.Controls.Binding("ViewModel.Purchases.Count", converter: lessOrEqualThanZeroConverter, source: this),
                new Microsoft.Maui.Controls.Binding("ViewModel.SearchText", converter: inverseHasValueConverter, source: this)
            }
        });

        var header = new Grid
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Start
        };
        Toolbar.HorizontalOptions = LayoutOptions.Fill;
        Toolbar.VerticalOptions = LayoutOptions.Start;
        Toolbar.SetValue(JalneTia.Common.Views.Common.Controls.Modern.Toolbar.TitleProperty, AppStrings.PurchasesNavCaption);
        Toolbar.SetValue(JalneTia.Common.Views.Common.Controls.Modern.Toolbar.TitleTextColorProperty, StyleHelper.Coal);
        Toolbar.SetBinding(JalneTia.Common.Views.Common.Controls.Modern.Toolbar.LeftButtonImageSourceProperty, new Microsoft.Maui.Controls.Binding(".", source: ImageSourceHelper.DarkBackButton));
        Toolbar.SetBinding(JalneTia.Common.Views.Common.Controls.Modern.Toolbar.LeftButtonCommandProperty, new Microsoft.Maui.Controls.Binding("CloseCommand", source: this));
        Toolbar.SetBinding(JalneTia.Common.Views.Common.Controls.Modern.Toolbar.LeftButtonVisibleProperty, new Microsoft.Maui.Controls.Binding("ViewModel.CanGoBack", source: this));
        Toolbar.SetValue(JalneTia.Common.Views.Common.Controls.Modern.Toolbar.RightButtonVisibleProperty, false);
        header.Children.Add(Toolbar);
        ListView.SetValue(FilteredListViewLayout.HeaderViewProperty, header);

        var filters = new ObservableCollection<ListViewFilterSpec>
        {
            CreateFilterSpec(
                AppStrings.DraftPurchaseOrders,
                PurchasesListFilter.DraftPurchaseOrders,
                "ViewModel.CanAccessPurchaseOrders",
                ImageSourceHelper.EmptyPurchaseOrderListImage,
                AppStrings.PurchaseOrderEmptyStateDraftTitle,
                AppStrings.PurchaseOrderEmptyStateDraftDetailText,
                AppStrings.PurchaseOrderEmptyStateLearnMoreText,
                "ViewModel.PurchaseOrderHelpLink",
                AppStrings.PurchaseOrderEmptyStateHelpArticleTitle),
            CreateFilterSpec(
                AppStrings.AllPurchaseOrders,
                PurchasesListFilter.AllPurchaseOrders,
                "ViewModel.CanAccessPurchaseOrders",
                ImageSourceHelper.EmptyPurchaseOrderListImage,
                AppStrings.PurchaseOrderEmptyStateAllTitle,
                AppStrings.PurchaseOrderEmptyStateAllDetailText,
                AppStrings.PurchaseOrderEmptyStateLearnMoreText,
                "ViewModel.PurchaseOrderHelpLink",
                AppStrings.PurchaseOrderEmptyStateHelpArticleTitle),
            CreateFilterSpec(
                AppStrings.DraftSupplierInvoices,
                PurchasesListFilter.DraftSupplierInvoices,
                "ViewModel.CanAccessCostsAndBills",
                ImageSourceHelper.EmptySupplierInvoiceListImage,
                AppStrings.SupplierInvoiceEmptyStateDraftTitle,
                AppStrings.SupplierInvoiceEmptyStateDraftDetailText,
                AppStrings.SupplierInvoiceEmptyStateLearnMoreText,
                "ViewModel.SupplierInvoiceHelpLink",
                AppStrings.SupplierInvoiceEmptyStateHelpArticleTitle),
            CreateFilterSpec(
                AppStrings.AllSupplierInvoices,
                PurchasesListFilter.AllSupplierInvoices,
                "ViewModel.CanAccessCostsAndBills",
                ImageSourceHelper.EmptySupplierInvoiceListImage,
                AppStrings.SupplierInvoiceEmptyStateAllTitle,
                AppStrings.SupplierInvoiceEmptyStateAllDetailText,
                AppStrings.SupplierInvoiceEmptyStateLearnMoreText,
                "ViewModel.SupplierInvoiceHelpLink",
                AppStrings.SupplierInvoiceEmptyStateHelpArticleTitle)
        };
        ListView.SetValue(FilteredListViewLayout.FiltersProperty, filters);

        var searchEntry = new SearchEntry
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Start,
            Margin = new Thickness(16, 8, 16, 0)
        };
        searchEntry.SetBinding(SearchEntry.SearchPlaceholderProperty, new Microsoft.Maui.Controls.Binding("ViewModel.SearchCaption", source: this));
        searchEntry.SetBinding(SearchEntry.SearchTextProperty, new Microsoft.Maui.Controls.Binding("ViewModel.SearchText", source: this));
        searchEntry.SetBinding(SearchEntry.SearchCommandProperty, new Microsoft.Maui.Controls.Binding("SearchCommand", source: this));
        ListView.SetValue(FilteredListViewLayout.SearchViewProperty, searchEntry);

        var refreshLayout = new RefreshLayout();
        refreshLayout.SetBinding(RefreshLayout.RefreshCommandProperty, new Microsoft.Maui.Controls.Binding("RefreshPurchasesCommand", source: this));

        var collectionView = new CollectionView
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill
        };
        collectionView.SetBinding(ItemsView.ItemsSourceProperty, new Microsoft.Maui.Controls.Binding("ViewModel.Purchases", source: this));
        collectionView.ItemTemplate = new PurchasesEntityTemplateSelector
        {
            PurchaseOrderItemDataTemplate = purchaseOrderTemplate,
            SupplierInvoiceItemDataTemplate = supplierInvoiceTemplate
        };

        var loadMoreView = new ListLoadMoreView
        {
            HorizontalOptions = LayoutOptions.Fill
        };
        loadMoreView.SetBinding(ListLoadMoreView.LoadCommandProperty, new Microsoft.Maui.Controls.Binding("LoadMoreCommand", source: this));
        loadMoreView.SetBinding(ListLoadMoreView.LoadCommandParameterProperty, new Microsoft.Maui.Controls.Binding("ViewModel.Filter", source: this));
        loadMoreView.SetBinding(ListLoadMoreView.LoadTextProperty, new Microsoft.Maui.Controls.Binding("ViewModel.LoadMoreText", source: this));
        loadMoreView.SetBinding(ListLoadMoreView.LoadingTextProperty, new Microsoft.Maui.Controls.Binding("ViewModel.LoadingMoreText", source: this));
        loadMoreView.SetBinding(VisualElement.IsVisibleProperty, new Microsoft.Maui.Controls.Binding("ViewModel.IsLoadMoreVisible", source: this));
        collectionView.Footer = loadMoreView;

        refreshLayout.Content = collectionView;
        ListView.SetValue(FilteredListViewLayout.ListViewProperty, refreshLayout);

        var noResultsLabel = new Label
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Start,
            FontSize = 17,
            TextColor = StyleHelper.Concrete
        };
        noResultsLabel.SetBinding(Label.TextProperty, new Microsoft.Maui.Controls.Binding("ViewModel.NoItemsCaption", source: this));
        ListView.SetValue(FilteredListViewLayout.NoResultsViewProperty, noResultsLabel);

        var addButton = new MauiFloatingActionButton
        {
            VerticalOptions = LayoutOptions.End,
            Margin = new Thickness(16)
        };
        addButton.SetBinding(View.HorizontalOptionsProperty, new Microsoft.Maui.Controls.Binding("FloatingActionButtonPosition", source: this));
        addButton.SetBinding(MauiFloatingActionButton.CommandProperty, new Microsoft.Maui.Controls.Binding("AddNewPurchaseOrderCommand", source: this));
        addButton.SetBinding(MauiFloatingActionButton.ParentPageProperty, new Microsoft.Maui.Controls.Binding(".", source: this));
        ListView.OverlayViews.Add(addButton);

        Content = ListView;
    }

    /// <summary>
    /// Builds one tab: its caption, its key, its access binding and the empty state shown when that
    /// tab has no items.
    /// </summary>
    private ListViewFilterSpec CreateFilterSpec(
        string caption,
        PurchasesListFilter filterKey,
        string canAccessPath,
        ImageSource emptyStateImage,
        string emptyStateTitle,
        string emptyStateDescription,
        string learnMoreCaption,
        string helpLinkPath,
        string helpArticleTitle)
    {
        // One call per tab; the four tabs differ only in the arguments passed in.
        var filterSpec = new ListViewFilterSpec();
        filterSpec.SetValue(ListViewFilterSpec.CaptionProperty, caption);
        filterSpec.SetValue(ListViewFilterSpec.FilterKeyProperty, filterKey);
        // Access is bound per tab, so each tab's visibility follows the view model's access flags
        // for purchase orders or for costs and bills.
        filterSpec.SetBinding(ListViewFilterSpec.CanAccessProperty, new Microsoft.Maui.Controls.Binding(canAccessPath, source: this));

        var emptyState = new EmptyStateView
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill
        };
        // The image is bound with "." against a fixed source, which yields the image itself.
        emptyState.SetBinding(EmptyStateView.ImageSourceProperty, new Microsoft.Maui.Controls.Binding(".", source: emptyStateImage));
        emptyState.SetValue(EmptyStateView.TitleProperty, emptyStateTitle);
        emptyState.SetValue(EmptyStateView.DescriptionProperty, emptyStateDescription);
        emptyState.SetValue(EmptyStateView.LearnMoreCaptionProperty, learnMoreCaption);
        // The empty state view sits inside the layout tree, so the help link binds through the
        // ancestor PurchasesListView rather than through this filter spec's source, and resolves
        // only once the view is attached under the page.
        emptyState.SetBinding(EmptyStateView.LearnMoreLinkProperty, new Microsoft.Maui.Controls.Binding(helpLinkPath, source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(PurchasesListView))));
        emptyState.SetValue(EmptyStateView.ChatBotWindowTitleProperty, helpArticleTitle);

        // The empty state becomes the tab's content, so each tab carries its own picture and help
        // text.
        filterSpec.Content = emptyState;
        return filterSpec;
    }
}
