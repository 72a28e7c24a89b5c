/*
 * Lays a list page out as a grid of four rows and three columns, and keeps its parts' visibility
 * in step with a few bindable flags. Each slot view is placed by OnViewChanged when its property
 * changes. Filter specs are watched for collection and property changes, and every such change
 * ends in Refresh. Refresh rebuilds the tab buttons from scratch and decides which of the list,
 * the empty state and the no-results view shows. A tab click goes through SelectFilter, and its
 * write to SelectedFilterKey itself triggers a Refresh.
 */
using System.Collections.Specialized;
using System.Windows.Input;
using JalneTia.Common.Views.Common.Controls.Layouts.FilteredListView.Specs;

namespace JalneTia.Common.Views.Common.Controls.Layouts.FilteredListView;

using BindingMode = Microsoft.Maui.Controls.BindingMode;

/// <summary>
/// List page body: header, a row of filter tabs (with optional views left and right of it), a
/// search view, and then the list. The selected filter's empty-state view replaces the list while
/// ShowEmptyState is set, NoResultsView while ShowNoResultsState is set, and an activity
/// indicator shows while IsLoading. Picking a tab writes its key to SelectedFilterKey and runs
/// FilterChangedCommand with that key.
/// </summary>
public class FilteredListViewLayout : Grid
{
    /// <summary>
    /// Only the old value is passed on; the new one is read back through Filters, so
    /// OnFiltersChanged can also be called with null to pick up the current collection again.
    /// </summary>
    public static readonly BindableProperty FiltersProperty = BindableProperty.Create(nameof(Filters), typeof(IEnumerable<ListViewFilterSpec>), typeof(FilteredListViewLayout),
        propertyChanged: (b, o, n) => ((FilteredListViewLayout)b).OnFiltersChanged(o as IEnumerable<ListViewFilterSpec>));
    /// <summary>
    /// Two-way by default, so a tab click flows back to the bound view model, and a change from
    /// either side restyles the tabs.
    /// </summary>
    public static readonly BindableProperty SelectedFilterKeyProperty = BindableProperty.Create(nameof(SelectedFilterKey), typeof(object), typeof(FilteredListViewLayout),
        defaultBindingMode: BindingMode.TwoWay, propertyChanged: (b, o, n) => ((FilteredListViewLayout)b).Refresh());
    public static readonly BindableProperty FilterChangedCommandProperty = BindableProperty.Create(nameof(FilterChangedCommand), typeof(ICommand), typeof(FilteredListViewLayout));
    public static readonly BindableProperty IsLoadingProperty = BindableProperty.Create(nameof(IsLoading), typeof(bool), typeof(FilteredListViewLayout),
        propertyChanged: (b, o, n) => ((FilteredListViewLayout)b).Refresh());
    public static readonly BindableProperty ShowEmptyStateProperty = BindableProperty.Create(nameof(ShowEmptyState), typeof(bool), typeof(FilteredListViewLayout),
        propertyChanged: (b, o, n) => ((FilteredListViewLayout)b).Refresh());
    public static readonly BindableProperty ShowNoResultsStateProperty = BindableProperty.Create(nameof(ShowNoResultsState), typeof(bool), typeof(FilteredListViewLayout),
        propertyChanged: (b, o, n) => ((FilteredListViewLayout)b).Refresh());
    /// <summary>
    /// All six view slots share one callback, which places each view according to its property
    /// name.
    /// </summary>
    public static readonly BindableProperty HeaderViewProperty = CreateViewProperty(nameof(HeaderView));
    public static readonly BindableProperty SearchViewProperty = CreateViewProperty(nameof(SearchView));
    public static readonly BindableProperty ListViewProperty = CreateViewProperty(nameof(ListView));
    public static readonly BindableProperty NoResultsViewProperty = CreateViewProperty(nameof(NoResultsView));
    public static readonly BindableProperty FilterOptionLeftViewProperty = CreateViewProperty(nameof(FilterOptionLeftView));
    public static readonly BindableProperty FilterOptionRightViewProperty = CreateViewProperty(nameof(FilterOptionRightView));

    public IEnumerable<ListViewFilterSpec> Filters { get => (IEnumerable<ListViewFilterSpec>)GetValue(FiltersProperty); set => SetValue(FiltersProperty, value); }
    public object SelectedFilterKey { get => GetValue(SelectedFilterKeyProperty); set => SetValue(SelectedFilterKeyProperty, value); }
    public ICommand FilterChangedCommand { get => (ICommand)GetValue(FilterChangedCommandProperty); set => SetValue(FilterChangedCommandProperty, value); }
    public bool IsLoading { get => (bool)GetValue(IsLoadingProperty); set => SetValue(IsLoadingProperty, value); }
    public bool ShowEmptyState { get => (bool)GetValue(ShowEmptyStateProperty); set => SetValue(ShowEmptyStateProperty, value); }
    public bool ShowNoResultsState { get => (bool)GetValue(ShowNoResultsStateProperty); set => SetValue(ShowNoResultsStateProperty, value); }
    public View HeaderView { get => (View)GetValue(HeaderViewProperty); set => SetValue(HeaderViewProperty, value); }
    public View SearchView { get => (View)GetValue(SearchViewProperty); set => SetValue(SearchViewProperty, value); }
    public View ListView { get => (View)GetValue(ListViewProperty); set => SetValue(ListViewProperty, value); }
    public View NoResultsView { get => (View)GetValue(NoResultsViewProperty); set => SetValue(NoResultsViewProperty, value); }
    public View FilterOptionLeftView { get => (View)GetValue(FilterOptionLeftViewProperty); set => SetValue(FilterOptionLeftViewProperty, value); }
    public View FilterOptionRightView { get => (View)GetValue(FilterOptionRightViewProperty); set => SetValue(FilterOptionRightViewProperty, value); }

    /// <summary>
    /// Views laid over the whole layout (a floating add button, for one), above the list.
    /// </summary>
    public System.Collections.ObjectModel.ObservableCollection<View> OverlayViews { get; } = new();

    /// <summary>
    /// Centred in the star column of row 1, so the left and right option views sit beside it in the
    /// auto columns.
    /// </summary>
    private readonly HorizontalStackLayout _tabs = new() { Spacing = 4, HorizontalOptions = LayoutOptions.Center };
    /// <summary>
    /// Holds the selected filter's Content while the empty state shows, and null otherwise.
    /// </summary>
    private readonly ContentView _emptyStateHolder = new();
    private readonly ActivityIndicator _loadingIndicator = new() { IsRunning = true, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };

    public FilteredListViewLayout()
    {
        RowDefinitions = new RowDefinitionCollection
        {
            new RowDefinition { Height = GridLength.Auto },     // Header
            new RowDefinition { Height = GridLength.Auto },     // Filter tabs
            new RowDefinition { Height = GridLength.Auto },     // Search
            new RowDefinition { Height = GridLength.Star },     // List, empty state or no results
        };
        ColumnDefinitions = new ColumnDefinitionCollection
        {
            new ColumnDefinition { Width = GridLength.Auto },
            new ColumnDefinition { Width = GridLength.Star },
            new ColumnDefinition { Width = GridLength.Auto },
        };

        this.Add(_tabs, 1, 1);
        AddFullRow(_emptyStateHolder, 3);
        // Overlays reach the grid only through this handler, so it is hooked before XAML or code
        // can add any.
        OverlayViews.CollectionChanged += OnOverlayViewsChanged;
        AddFullRow(_loadingIndicator, 3);
        // With no filters and every flag false, this starts the tab strip, the empty-state holder
        // and the indicator hidden.
        Refresh();
    }

    private static BindableProperty CreateViewProperty(string name) =>
        BindableProperty.Create(name, typeof(View), typeof(FilteredListViewLayout),
            propertyChanged: (b, o, n) => ((FilteredListViewLayout)b).OnViewChanged(name, (View)o, (View)n));

    private void OnViewChanged(string name, View oldView, View newView)
    {
        if (oldView != null)
            Remove(oldView);
        if (newView == null)
            return;

        switch (name)
        {
            case nameof(HeaderView): AddFullRow(newView, 0); break;
            case nameof(SearchView): AddFullRow(newView, 2); break;
            case nameof(FilterOptionLeftView): this.Add(newView, 0, 1); break;
            case nameof(FilterOptionRightView): this.Add(newView, 2, 1); break;
            // ListView and NoResultsView both land here, sharing row 3 with the empty-state
            // holder; Refresh keeps at most one of the three visible.
            default: AddFullRow(newView, 3); break;
        }

        // The loading indicator stays on top of whatever fills the list row.
        Remove(_loadingIndicator);
        AddFullRow(_loadingIndicator, 3);
        // Applies the current flags to the new view, which would otherwise keep its own IsVisible
        // until the next flag change.
        Refresh();
    }

    private void AddFullRow(View view, int row)
    {
        this.Add(view, 0, row);
        this.SetColumnSpan(view, 3);
    }

    private void OnOverlayViewsChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // OldItems or NewItems may be null depending on the action, and the empty array makes that
        // loop do nothing.
        foreach (View view in e.OldItems ?? Array.Empty<View>())
            Remove(view);
        foreach (View view in e.NewItems ?? Array.Empty<View>())
        {
            // Row 0 with a span of 4 rows and 3 columns covers the whole grid. An overlay added
            // later draws above the earlier children, though OnViewChanged re-adds the indicator
            // above it.
            AddFullRow(view, 0);
            this.SetRowSpan(view, 4);
        }
    }

    private void OnFiltersChanged(IEnumerable<ListViewFilterSpec> oldFilters)
    {
        // The old collection is unhooked before the new one is hooked, so replacing Filters leaves
        // no handler on a collection this layout no longer shows.
        if (oldFilters is INotifyCollectionChanged oldCollection)
            oldCollection.CollectionChanged -= OnFilterCollectionChanged;
        if (Filters is INotifyCollectionChanged newCollection)
            newCollection.CollectionChanged += OnFilterCollectionChanged;

        // A collection change re-runs this loop over all current specs; the -= before the += keeps
        // a spec visited twice from gaining a second handler.
        foreach (var filter in Filters ?? Enumerable.Empty<ListViewFilterSpec>())
        {
            // Specs built in code take the layout's binding context unless they were given one.
            if (filter.BindingContext == null)
                SetInheritedBindingContext(filter, BindingContext);
            filter.PropertyChanged -= OnFilterPropertyChanged;
            filter.PropertyChanged += OnFilterPropertyChanged;
        }

        Refresh();
    }

    private void OnFilterCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => OnFiltersChanged(null);

    /// <summary>
    /// Any property change on a spec, such as its caption, key, access or content, rebuilds the
    /// tabs.
    /// </summary>
    private void OnFilterPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) => Refresh();

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();
        // The specs are not children of the grid, so the new binding context is pushed to each of
        // them here.
        foreach (var filter in Filters ?? Enumerable.Empty<ListViewFilterSpec>())
            SetInheritedBindingContext(filter, BindingContext);
    }

    private void SelectFilter(ListViewFilterSpec filter)
    {
        // A click on the tab that is already selected does nothing, so the command runs only on a
        // real change.
        if (Equals(SelectedFilterKey, filter.FilterKey))
            return;

        // The key is written before the command runs, so the command already sees the new
        // SelectedFilterKey; the write also triggers Refresh.
        SelectedFilterKey = filter.FilterKey;
        // CanExecute is asked with the same key; if the command is null or refuses, only the key
        // changes.
        if (FilterChangedCommand?.CanExecute(filter.FilterKey) == true)
            FilterChangedCommand.Execute(filter.FilterKey);
    }

    /// <summary>
    /// Rebuilds the tabs and shows the list, the selected filter's empty state or the no-results
    /// view as the flags say.
    /// </summary>
    private void Refresh()
    {
        var filters = (Filters ?? Enumerable.Empty<ListViewFilterSpec>()).ToList();
        // Keys are matched with Equals, so boxed keys such as enum values compare by value. With
        // no match, selected is null: no tab is highlighted and the empty state has no content.
        var selected = filters.FirstOrDefault(f => Equals(f.FilterKey, SelectedFilterKey));

        _tabs.Children.Clear();
        // A spec with CanAccess false gets no tab, but it can still be selected by key, and its
        // Content still fills the empty state.
        foreach (var filter in filters.Where(f => f.CanAccess))
        {
            var isSelected = filter == selected;
            var tab = new Button
            {
                Text = filter.Caption,
                CornerRadius = 14,
                HeightRequest = 28,
                Padding = new Thickness(12, 0),
                BackgroundColor = isSelected ? StyleHelper.Blueprint : StyleHelper.White,
                TextColor = isSelected ? StyleHelper.White : StyleHelper.TextColor,
            };
            tab.Clicked += (_, _) => SelectFilter(filter);
            _tabs.Children.Add(tab);
        }
        // A lone tab offers no choice, so the strip shows only when at least two tabs were built.
        _tabs.IsVisible = _tabs.Children.Count > 1;

        // Loading overrides both states: while IsLoading is true, neither the empty state nor no
        // results shows, and the list stays visible under the indicator.
        var showEmptyState = ShowEmptyState && !IsLoading;
        // The empty state overrides no results: with both flags true and not loading, only the
        // empty state shows.
        var showNoResults = ShowNoResultsState && !IsLoading && !showEmptyState;
        // Setting the content to null while hidden takes the spec's view out of the holder, so the
        // next selected filter's view goes in on its own.
        _emptyStateHolder.Content = showEmptyState ? selected?.Content : null;
        _emptyStateHolder.IsVisible = showEmptyState;
        if (NoResultsView != null)
            NoResultsView.IsVisible = showNoResults;
        if (ListView != null)
            ListView.IsVisible = !showEmptyState && !showNoResults;
        _loadingIndicator.IsVisible = IsLoading;
    }
}
