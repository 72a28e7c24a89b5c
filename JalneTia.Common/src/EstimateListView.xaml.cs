/*
 * Builds the estimate list page in code rather than from markup. It is a filtered list layout
 * holding a toolbar header, three filter tabs with their own empty states, an options button, a
 * search entry, a pull-to-refresh list with a load-more footer, a no-results label and a floating
 * add button. Most bindings target commands on the page itself or ViewModel properties reached
 * through it. The no-results and empty-state flags both need an empty estimate list; they differ
 * only in whether search text has a value.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Graphics;
using JalneTia.Common.Framework.Binding.Forms.Enumerations;
using JalneTia.Common.Pages.Common.Controls.Modern.ListViews.ListItemViews.Estimates;
using JalneTia.Common.Views.Common.Controls.Layouts.FilteredListView;
using JalneTia.Common.Views.Common.Controls.Layouts.FilteredListView.Specs;
using JalneTia.Common.Views.Common.Controls.Modern;
using JalneTia.Common.Views.Common.Controls.Modern.ListViews;

namespace JalneTia;

public partial class EstimateListView : MauiView<EstimateListViewModel>
{
    /// <summary>
    /// These fields are assigned in InitializeComponent, after their names are registered in the
    /// name scope.
    /// </summary>
    private EstimateListView EstimateListRootView;
    private FilteredListViewLayout ListView;
    private JalneTia.Common.Views.Common.Controls.Modern.Toolbar Toolbar;

    /// <summary>
    /// Builds the page in code and registers the root, list and toolbar names so name lookups and
    /// StyleId still find them.
    /// </summary>
    private void InitializeComponent()
    {
        var filteredLayout = new FilteredListViewLayout();
        var headerGrid = new Grid();
        var toolbar = new JalneTia.Common.Views.Common.Controls.Modern.Toolbar();

        var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
        NameScope.SetNameScope(this, nameScope);
        nameScope.RegisterName("EstimateListRootView", this);
        if (StyleId == null)
        {
            StyleId = "EstimateListRootView";
        }
        nameScope.RegisterName("ListView", filteredLayout);
        if (filteredLayout.StyleId == null)
        {
            filteredLayout.StyleId = "ListView";
        }
        nameScope.RegisterName("Toolbar", toolbar);
        if (toolbar.StyleId == null)
        {
            toolbar.StyleId = "Toolbar";
        }

        EstimateListRootView = this;
        ListView = filteredLayout;
        Toolbar = toolbar;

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

        Resources.Add("EstimateStatusConverter", new EstimateStatusToBadgePropertiesConverter());
        Resources.Add("EmailStatusConverter", new EmailStatusToStringConverter());
        Resources.Add("DecimalStringConverter", new DecimalToStringConverter());
        Resources.Add("AllTrueMultiConverter", allTrueConverter);
        Resources.Add("HasValueConverter", hasValueConverter);
        Resources.Add("InverseHasValueConverter", inverseHasValueConverter);
        Resources.Add("LessOrEqualThanZeroConverter", lessOrEqualThanZeroConverter);

        filteredLayout.AutomationId = "EstimateListView";
        filteredLayout.HorizontalOptions = LayoutOptions.Fill;
        filteredLayout.VerticalOptions = LayoutOptions.Fill;
        filteredLayout.SetBinding(FilteredListViewLayout.SelectedFilterKeyProperty, new Microsoft.Maui.Controls.Binding("Filter"));
        filteredLayout.SetBinding(FilteredListViewLayout.IsLoadingProperty, new Microsoft.Maui.Controls.Binding("IsLoading"));
        filteredLayout.SetBinding(FilteredListViewLayout.FilterChangedCommandProperty, new Microsoft.Maui.Controls.Binding("TabChangedCommand", source: this));

        var noResultsBinding = new MultiBinding { Converter = allTrueConverter };
        noResultsBinding.Bindings.Add(new Microsoft.Maui.Controls.Binding("ViewModel.Estimates.Count", converter: lessOrEqualThanZeroConverter, source: this));
        noResultsBinding.Bindings.Add(new Microsoft.Maui.Controls.Binding("ViewModel.SearchText", converter: hasValueConverter, source: this));
        filteredLayout.SetBinding(FilteredListViewLayout.ShowNoResultsStateProperty, noResultsBinding);

        var emptyStateBinding = new MultiBinding { Converter = allTrueConverter };
        emptyStateBinding.Bindings.Add(new Microsoft.Maui.Controls.Binding("ViewModel.Estimates.Count", converter: lessOrEqualThanZeroConverter, source: this));
        emptyStateBinding.Bindings.Add(new Microsoft.Maui.Controls.Binding("ViewModel.SearchText", converter: inverseHasValueConverter, source: this));
        filteredLayout.SetBinding(FilteredListViewLayout.ShowEmptyStateProperty, emptyStateBinding);

        headerGrid.HorizontalOptions = LayoutOptions.Fill;
        headerGrid.VerticalOptions = LayoutOptions.Start;
        toolbar.HorizontalOptions = LayoutOptions.Fill;
        toolbar.VerticalOptions = LayoutOptions.Start;
        toolbar.SetValue(JalneTia.Common.Views.Common.Controls.Modern.Toolbar.TitleProperty, AppStrings.EstimatesNavCaption);
        toolbar.SetValue(JalneTia.Common.Views.Common.Controls.Modern.Toolbar.TitleTextColorProperty, StyleHelper.Coal);
        toolbar.SetBinding(JalneTia.Common.Views.Common.Controls.Modern.Toolbar.LeftButtonImageSourceProperty, new Microsoft.Maui.Controls.Binding(".", source: ImageSourceHelper.DarkBackButton));
        toolbar.SetBinding(JalneTia.Common.Views.Common.Controls.Modern.Toolbar.LeftButtonCommandProperty, new Microsoft.Maui.Controls.Binding("CloseCommand", source: this));
        toolbar.SetBinding(JalneTia.Common.Views.Common.Controls.Modern.Toolbar.LeftButtonVisibleProperty, new Microsoft.Maui.Controls.Binding("ViewModel.CanGoBack", source: this));
        toolbar.SetValue(JalneTia.Common.Views.Common.Controls.Modern.Toolbar.RightButtonVisibleProperty, false);
        headerGrid.Children.Add(toolbar);
        filteredLayout.SetValue(FilteredListViewLayout.HeaderViewProperty, headerGrid);

        var filters = new ObservableCollection<ListViewFilterSpec>
        {
            CreateFilterSpec(
                AppStrings.DraftEstimates,
                EstimateListFilter.Draft,
                AppStrings.EstimateEmptyStateDraftTitle,
                AppStrings.EstimateEmptyStateDraftDetailText),
            CreateFilterSpec(
                AppStrings.AwaitingAcceptanceEstimates,
                EstimateListFilter.AwaitingAcceptance,
                AppStrings.EstimateEmptyStateAwaitingAcceptanceTitle,
                AppStrings.EstimateEmptyStateAwaitingAcceptanceDetailText),
            CreateFilterSpec(
                AppStrings.All,
                EstimateListFilter.All,
                AppStrings.EstimateEmptyStateAllTitle,
                AppStrings.EstimateEmptyStateAllDetailText)
        };
        filteredLayout.SetValue(FilteredListViewLayout.FiltersProperty, filters);

        var optionsButton = new Button
        {
            HorizontalOptions = LayoutOptions.Start,
            VerticalOptions = LayoutOptions.Center,
            HeightRequest = 30d,
            WidthRequest = 30d,
            Padding = new Thickness(0d),
            Margin = new Thickness(0d, 0d, 12d, 0d),
            BackgroundColor = Colors.Transparent
        };
        optionsButton.SetBinding(Button.CommandProperty, new Microsoft.Maui.Controls.Binding("ShowOptionsCommand", source: this));
        optionsButton.ImageSource = ImageSourceHelper.More;
        filteredLayout.SetValue(FilteredListViewLayout.FilterOptionRightViewProperty, optionsButton);

        var searchEntry = new SearchEntry
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Start,
            Margin = new Thickness(16d, 8d, 16d, 0d)
        };
        searchEntry.SetValue(SearchEntry.SearchPlaceholderProperty, AppStrings.SearchForEstimate);
        searchEntry.SetBinding(SearchEntry.SearchTextProperty, new Microsoft.Maui.Controls.Binding("ViewModel.SearchText", source: this));
        searchEntry.SetBinding(SearchEntry.SearchCommandProperty, new Microsoft.Maui.Controls.Binding("SearchCommand", source: this));
        filteredLayout.SetValue(FilteredListViewLayout.SearchViewProperty, searchEntry);

        var estimateList = new CustomListView
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill
        };
        estimateList.SetValue(Microsoft.Maui.Controls.ListView.HasUnevenRowsProperty, true);
        estimateList.SetValue(Microsoft.Maui.Controls.ListView.IsPullToRefreshEnabledProperty, true);
        estimateList.SetBinding(Microsoft.Maui.Controls.ListView.IsRefreshingProperty, new Microsoft.Maui.Controls.Binding("ViewModel.IsLoading", source: this));
        estimateList.SetBinding(Microsoft.Maui.Controls.ListView.ItemsSourceProperty, new Microsoft.Maui.Controls.Binding("ViewModel.Estimates", source: this));
        estimateList.SetBinding(Microsoft.Maui.Controls.ListView.RefreshCommandProperty, new Microsoft.Maui.Controls.Binding("RefreshEstimatesCommand", source: this));
        estimateList.SetBinding(CustomListView.TapItemCommandProperty, new Microsoft.Maui.Controls.Binding("EditEstimateCommand", source: this));
        estimateList.SetValue(Microsoft.Maui.Controls.ListView.ItemTemplateProperty, CreateEstimateItemTemplate());

        var ancestorSource = new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(EstimateListView));
        var loadMoreView = new ListLoadMoreView
        {
            HorizontalOptions = LayoutOptions.Fill
        };
        loadMoreView.SetBinding(ListLoadMoreView.LoadCommandProperty, new Microsoft.Maui.Controls.Binding("LoadMoreCommand", source: ancestorSource));
        loadMoreView.SetBinding(ListLoadMoreView.LoadCommandParameterProperty, new Microsoft.Maui.Controls.Binding("ViewModel.Filter", source: ancestorSource));
        loadMoreView.SetBinding(ListLoadMoreView.LoadTextProperty, new Microsoft.Maui.Controls.Binding("ViewModel.LoadMoreText", source: ancestorSource));
        loadMoreView.SetValue(ListLoadMoreView.LoadingTextProperty, AppStrings.LoadingEstimates);
        loadMoreView.SetBinding(VisualElement.IsVisibleProperty, new Microsoft.Maui.Controls.Binding("ViewModel.IsLoadMoreVisible", source: ancestorSource));
        estimateList.SetValue(Microsoft.Maui.Controls.ListView.FooterProperty, loadMoreView);
        filteredLayout.SetValue(FilteredListViewLayout.ListViewProperty, estimateList);

        var noResultsLabel = new Label
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Start,
            FontSize = 17d,
            TextColor = StyleHelper.Concrete,
            Text = AppStrings.NoEstimates
        };
        filteredLayout.SetValue(FilteredListViewLayout.NoResultsViewProperty, noResultsLabel);

        var addButton = new MauiFloatingActionButton();
        addButton.SetBinding(View.HorizontalOptionsProperty, new Microsoft.Maui.Controls.Binding("FloatingActionButtonPosition", source: this));
        addButton.VerticalOptions = LayoutOptions.End;
        addButton.Margin = new Thickness(16d);
        addButton.SetBinding(MauiFloatingActionButton.CommandProperty, new Microsoft.Maui.Controls.Binding("AddNewEstimateCommand", source: this));
        addButton.SetBinding(MauiFloatingActionButton.ParentPageProperty, new Microsoft.Maui.Controls.Binding(".", source: this));
        filteredLayout.OverlayViews.Add(addButton);

        Content = filteredLayout;
    }

    /// <summary>
    /// Builds one tab: the filter key is what SelectedFilterKey and the tab-changed command see,
    /// and the spec's content is the empty-state view shown for that tab.
    /// </summary>
    private static ListViewFilterSpec CreateFilterSpec(string caption, EstimateListFilter filterKey, string emptyTitle, string emptyDescription)
    {
        var spec = new ListViewFilterSpec();
        spec.SetValue(ListViewFilterSpec.CaptionProperty, caption);
        spec.SetValue(ListViewFilterSpec.FilterKeyProperty, filterKey);

        var emptyState = new EmptyStateView
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill
        };
        // Binding with path "." to the shared image makes the image source itself the bound value.
        emptyState.SetBinding(EmptyStateView.ImageSourceProperty, new Microsoft.Maui.Controls.Binding(".", source: ImageSourceHelper.EmptyEstimateListImage));
        emptyState.SetValue(EmptyStateView.TitleProperty, emptyTitle);
        emptyState.SetValue(EmptyStateView.DescriptionProperty, emptyDescription);
        emptyState.SetValue(EmptyStateView.LearnMoreCaptionProperty, AppStrings.EstimateEmptyStateLearnMoreText);
        // The spec is built in a static method with no reference to the page, so the help link is
        // found by walking up to the enclosing EstimateListView once the view is in the tree.
        emptyState.SetBinding(
            EmptyStateView.LearnMoreLinkProperty,
            new Microsoft.Maui.Controls.Binding("ViewModel.EstimateHelpLink", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(EstimateListView))));
        emptyState.SetValue(EmptyStateView.ChatBotWindowTitleProperty, AppStrings.EstimateEmptyStateHelpArticleTitle);

        // The empty-state view becomes the spec's content, so each tab carries its own empty
        // message.
        spec.SetValue(ContentView.ContentProperty, emptyState);
        return spec;
    }
}
