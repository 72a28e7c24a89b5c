/*
 * Builds the supplier list screen in code: a filtered list with toolbar, search header, paged
 * list, empty and no-results states and an add button, bound to the view model and this view's
 * commands.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Maui.Markup;
using JalneTia.Common.Framework.Binding.Forms.Enumerations;
using JalneTia.Common.Views.Common.Controls.Layouts.FilteredListView;
using JalneTia.Common.Views.Common.Controls.Layouts.FilteredListView.Specs;
using JalneTia.Common.Views.Common.Controls.Modern;
using JalneTia.Common.Views.Common.Controls.Modern.ListViews;
using JalneTia.Common.Pages.Common.Controls.Modern.ListViews.ListItemViews.Suppliers;

namespace JalneTia;

public partial class SupplierListView : MauiView<SupplierListViewModel>
{
    private SupplierListView RootView;
    private FilteredListViewLayout ListView;
    private JalneTia.Common.Views.Common.Controls.Modern.Toolbar Toolbar;

    /// <summary>
    /// With zero suppliers, a non-empty search text shows the no-results label, and an empty one
    /// shows the filter's empty-state view.
    /// </summary>
    private void InitializeComponent()
    {
        var layout = new FilteredListViewLayout
        {
            AutomationId = "SupplierListView",
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
        };

        var headerView = new Grid { HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Start };

        var toolbar = new JalneTia.Common.Views.Common.Controls.Modern.Toolbar
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Start,
            Title = AppStrings.SuppliersNavCaption,
            TitleTextColor = StyleHelper.Coal,
        };

        var nameScope = Microsoft.Maui.Controls.Internals.NameScope.GetNameScope(this) ?? new Microsoft.Maui.Controls.Internals.NameScope();
        Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(this, nameScope);
        nameScope.RegisterName("RootView", this);
        nameScope.RegisterName("ListView", layout);
        nameScope.RegisterName("Toolbar", toolbar);

        RootView = this;
        ListView = layout;
        Toolbar = toolbar;

        var resources = new ResourceDictionary();
        resources.SetAndLoadSource(new Uri("/Pages/Common/Styles/ButtonStyles.xaml;assembly=JalneTia.Common", UriKind.RelativeOrAbsolute), "Pages/Common/Styles/ButtonStyles.xaml", typeof(SupplierListView).Assembly, new Microsoft.Maui.Controls.Xaml.XmlLineInfo(21, 29));

        var searchResources = new ResourceDictionary();
        searchResources.SetAndLoadSource(new Uri("/Pages/Common/Styles/ButtonStyles.xaml;assembly=JalneTia.Common", UriKind.RelativeOrAbsolute), "Pages/Common/Styles/ButtonStyles.xaml", typeof(SupplierListView).Assembly, new Microsoft.Maui.Controls.Xaml.XmlLineInfo(117, 41));

        this.SetValue(Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
        this.SetValue(Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty, StyleHelper.White);

        this.Resources.Add(resources);

        var allTrueMultiConverter = new AllTrueMultiConverter();
        var hasValueConverter = new HasValueConverter();
        var inverseHasValueConverter = new InverseHasValueConverter();
        var lessOrEqualThanZeroConverter = new NumberComparisonConverter { Comparison = NumberComparisons.LessOrEqualThan, NumberToCompare = 0 };

        this.Resources.Add("AllTrueMultiConverter", allTrueMultiConverter);
        this.Resources.Add("HasValueConverter", hasValueConverter);
        this.Resources.Add("InverseHasValueConverter", inverseHasValueConverter);
        this.Resources.Add("LessOrEqualThanZeroConverter", lessOrEqualThanZeroConverter);

        layout.SetBinding(FilteredListViewLayout.SelectedFilterKeyProperty, new Microsoft.Maui.Controls.Binding("Filter"));
        layout.SetBinding(FilteredListViewLayout.IsLoadingProperty, new Microsoft.Maui.Controls.Binding("IsLoading"));
        layout.SetBinding(FilteredListViewLayout.FilterChangedCommandProperty, new Microsoft.Maui.Controls.Binding("TabChangedCommand", source: this));

        var noResultsBinding = new Microsoft.Maui.Controls.MultiBinding
        {
            Converter = allTrueMultiConverter,
            Bindings =
            {
                new Microsoft.Maui.Controls.Binding("ViewModel.Suppliers.Count", converter: lessOrEqualThanZeroConverter, source: this),
                new Microsoft.Maui.Controls.Binding("ViewModel.SearchText", converter: hasValueConverter, source: this),
            },
        };
        layout.SetBinding(FilteredListViewLayout.ShowNoResultsStateProperty, noResultsBinding);

        var emptyStateBinding = new Microsoft.Maui.Controls.MultiBinding
        {
            Converter = allTrueMultiConverter,
            Bindings =
            {
                new Microsoft.Maui.Controls.Binding("ViewModel.Suppliers.Count", converter: lessOrEqualThanZeroConverter, source: this),
                new Microsoft.Maui.Controls.Binding("ViewModel.SearchText", converter: inverseHasValueConverter, source: this),
            },
        };
        layout.SetBinding(FilteredListViewLayout.ShowEmptyStateProperty, emptyStateBinding);

        toolbar.SetBinding(JalneTia.Common.Views.Common.Controls.Modern.Toolbar.LeftButtonImageSourceProperty, new Microsoft.Maui.Controls.Binding(".", source: ImageSourceHelper.DarkBackButton));
        toolbar.SetBinding(JalneTia.Common.Views.Common.Controls.Modern.Toolbar.LeftButtonCommandProperty, new Microsoft.Maui.Controls.Binding("CloseCommand", source: this));
        toolbar.SetBinding(JalneTia.Common.Views.Common.Controls.Modern.Toolbar.LeftButtonVisibleProperty, new Microsoft.Maui.Controls.Binding("ViewModel.CanGoBack", source: this));
        toolbar.RightButtonVisible = false;

        headerView.Children.Add(toolbar);

        layout.HeaderView = headerView;

        var activeEmptyStateView = new EmptyStateView
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            Title = AppStrings.SupplierEmptyStateActiveTitle,
            Description = AppStrings.SupplierEmptyStateActiveDetailText,
            LearnMoreCaption = AppStrings.SupplierEmptyStateLearnMoreText,
            ChatBotWindowTitle = AppStrings.SupplierEmptyStateHelpArticleTitle,
        };
        activeEmptyStateView.SetBinding(EmptyStateView.ImageSourceProperty, new Microsoft.Maui.Controls.Binding(".", source: ImageSourceHelper.EmptySupplierListImage));
        activeEmptyStateView.SetBinding(EmptyStateView.LearnMoreLinkProperty, new Microsoft.Maui.Controls.Binding("ViewModel.SupplierHelpLink", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(SupplierListView))));

        layout.Filters = new ObservableCollection<ListViewFilterSpec>
        {
            new ListViewFilterSpec
            {
                Caption = AppStrings.AllActive,
                FilterKey = SupplierListFilter.Active,
                Content = activeEmptyStateView,
            },
            new ListViewFilterSpec
            {
                Caption = AppStrings.Archived,
                FilterKey = SupplierListFilter.Archived,
                Content = new EmptyStateView
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    Title = AppStrings.SupplierEmptyStateArchivedTitle,
                },
            },
        };

        var searchHeaderView = new VerticalStackLayout
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Start,
            Margin = new Thickness(16, 8, 16, 0),
            Spacing = 8,
            Resources = searchResources,
        };

        var searchView = new SearchEntry
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Start,
            SearchPlaceholder = AppStrings.SearchSuppliers,
        };
        searchView.SetBinding(SearchEntry.SearchTextProperty, new Microsoft.Maui.Controls.Binding("ViewModel.SearchText", source: this));
        searchView.SetBinding(SearchEntry.SearchCommandProperty, new Microsoft.Maui.Controls.Binding("SearchCommand", source: this));

        searchHeaderView.Children.Add(searchView);

        var addNewButton = new Button
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Start,
            Style = (Style)searchResources["PrimaryActionButton"],
        };
        addNewButton.SetBinding(Button.TextProperty, new Microsoft.Maui.Controls.Binding("ViewModel.AddNewFromSearchButtonText", source: this));
        addNewButton.SetBinding(VisualElement.IsVisibleProperty, new Microsoft.Maui.Controls.Binding("ViewModel.SearchText", converter: new HasValueConverter(), source: this));
        addNewButton.SetBinding(Button.CommandProperty, new Microsoft.Maui.Controls.Binding("AddNewSupplierCommand", source: this));
        addNewButton.SetBinding(Button.CommandParameterProperty, new Microsoft.Maui.Controls.Binding("ViewModel.SearchText", source: this));

        searchHeaderView.Children.Add(addNewButton);

        layout.SearchView = searchHeaderView;

        var listView = new CustomListView
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            HasUnevenRows = true,
            IsPullToRefreshEnabled = true,
        };
        listView.SetBinding(Microsoft.Maui.Controls.ListView.IsRefreshingProperty, new Microsoft.Maui.Controls.Binding("ViewModel.IsLoading", source: this));
        listView.SetBinding(Microsoft.Maui.Controls.ListView.ItemsSourceProperty, new Microsoft.Maui.Controls.Binding("ViewModel.Suppliers", source: this));
        listView.SetBinding(Microsoft.Maui.Controls.ListView.RefreshCommandProperty, new Microsoft.Maui.Controls.Binding("RefreshSuppliersCommand", source: this));
        listView.SetBinding(CustomListView.TapItemCommandProperty, new Microsoft.Maui.Controls.Binding("EditSupplierCommand", source: this));

        listView.ItemTemplate = CreateSupplierItemTemplate();

        var footerView = new ListLoadMoreView
        {
            HorizontalOptions = LayoutOptions.Fill,
        };
        footerView.SetBinding(ListLoadMoreView.LoadCommandProperty, new Microsoft.Maui.Controls.Binding("LoadMoreCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(SupplierListView))));
        footerView.SetBinding(ListLoadMoreView.LoadCommandParameterProperty, new Microsoft.Maui.Controls.Binding("ViewModel.Filter", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(SupplierListView))));
        footerView.SetBinding(ListLoadMoreView.LoadTextProperty, new Microsoft.Maui.Controls.Binding("ViewModel.LoadMoreText", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(SupplierListView))));
        footerView.LoadingText = AppStrings.LoadingSuppliers;
        footerView.SetBinding(VisualElement.IsVisibleProperty, new Microsoft.Maui.Controls.Binding("ViewModel.IsLoadMoreVisible", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(SupplierListView))));

        listView.Footer = footerView;

        layout.ListView = listView;

        layout.NoResultsView = new Microsoft.Maui.Controls.Label
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Start,
            FontSize = 17,
            TextColor = StyleHelper.Concrete,
            Text = AppStrings.NoSuppliers,
        };

        var floatingActionButton = new MauiFloatingActionButton
        {
            VerticalOptions = LayoutOptions.End,
            Margin = new Thickness(16),
        };
        floatingActionButton.SetBinding(View.HorizontalOptionsProperty, new Microsoft.Maui.Controls.Binding("FloatingActionButtonPosition", source: this));
        floatingActionButton.SetBinding(MauiFloatingActionButton.CommandProperty, new Microsoft.Maui.Controls.Binding("AddNewSupplierCommand", source: this));
        floatingActionButton.SetBinding(MauiFloatingActionButton.ParentPageProperty, new Microsoft.Maui.Controls.Binding(".", source: this));

        layout.OverlayViews.Add(floatingActionButton);

        this.Content = layout;
    }
}
