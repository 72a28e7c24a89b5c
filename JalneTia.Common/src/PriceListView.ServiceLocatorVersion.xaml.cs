/*
 * Builds a price list page in code: a toolbar add button, a search bar and a pull-to-refresh list,
 * all wired to the view model. The list, refresh spinner and refresh action are bound to the view
 * model's FilteredItems, IsBusy and LoadCommand. Typing in the search bar replaces FilteredItems
 * with a filtered copy of Items, while the search button runs the view model's SearchCommand.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using JalneTia.Abstractions;

namespace JalneTia;

public partial class PriceListView : MauiView<PriceListViewModel>
{
    private Searchbar Searchbar;
    private ListView ListView;

    public PriceListView(BaseServiceLocator serviceLocator, PriceListViewModel viewModel) : base(serviceLocator, viewModel)
    {
        // The flag is set only when the running application is this App type; otherwise the step
        // is skipped.
        if (Application.Current is App app)
            app.IsListViewContentView = true;

        var toolbarItem = new ToolbarItem
        {
            IconImageSource = Ionicons.AddCircleOutline.ToImageSource(Application.Current?.RequestedTheme == AppTheme.Light ? Colors.Black : Colors.WhiteSmoke, 28),
            Command = this.ViewModel.AddItemCommand
        };
        this.ToolbarItems.Add(toolbarItem);

        this.Searchbar = new Searchbar
        {
            Placeholder = "Search".Localized(),
        };

        this.Searchbar.SearchCommand = this.ViewModel.SearchCommand;
        this.Searchbar.TextChanged += this.FilterResults;
        // The command receives the Searchbar control itself rather than its text.
        this.Searchbar.SearchCommandParameter = this.Searchbar;

        var horizontalStackLayout = new HorizontalStackLayout
        {
            Spacing = 10,
            BackgroundColor = Application.Current?.GetColor(AppStyles.Colors.BackgroundColor),
            Padding = new Thickness(10),
            HorizontalOptions = LayoutOptions.Fill,
            Children =
            {
                this.Searchbar,
            }
        };

        // Selection is turned off, so taps reach the view only through each cell's Tapped handler.
        this.ListView = new ListView(ListViewCachingStrategy.RecycleElement)
        {
            BackgroundColor = Application.Current?.GetColor(AppStyles.Colors.BackgroundColor),
            HasUnevenRows = true,
            SeparatorColor = Application.Current?.GetColor(AppStyles.Colors.TableSeparator),
            IsPullToRefreshEnabled = true,
            SelectionMode = ListViewSelectionMode.None,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
        };
        this.ListView.ItemTemplate = new DataTemplate(()=>
        {
            var viewCell = new PriceListItemViewCell();
            // Binding to "." hands the whole list item to the cell.
            viewCell.SetBinding(PriceListItemViewCell.PriceListItemProperty, new Binding("."));
            viewCell.Tapped += this.ItemTapped;
            return viewCell;
        });
        // Each binding names the view model as its source, so it does not depend on the page's
        // BindingContext.
        this.ListView.SetBinding(ListView.IsRefreshingProperty, new Binding(nameof(this.ViewModel.IsBusy), BindingMode.OneWay, source: this.ViewModel));
        this.ListView.SetBinding(ListView.RefreshCommandProperty, new Binding(nameof(this.ViewModel.LoadCommand), BindingMode.OneWay, source: this.ViewModel));
        this.ListView.SetBinding(ListView.ItemsSourceProperty, new Binding(nameof(this.ViewModel.FilteredItems), BindingMode.OneWay, source: this.ViewModel));

        var grid = new Grid
        {
            RowSpacing = 0,
            RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
            },
            ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
            }
        };
        grid.Children.AddVertical(children: new List<View>
        {
            horizontalStackLayout,
            this.ListView
        });

        this.Content = grid;
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);

        // Runs on every size change, so the bar keeps 75% of the current width: a 400-unit-wide
        // view gives a 300-unit bar.
        this.Searchbar.WidthRequest = this.Width * .75;
    }

    void FilterResults(object? sender, TextChangedEventArgs e)
    {
        // Null becomes empty, and an empty search matches every item because Contains("") is true,
        // restoring the full list.
        var text = (e.NewTextValue ?? "").ToLower().Trim();

        // Name, Description and Sku match case-insensitively; Rate matches its current-culture
        // text, so in a comma-decimal culture 12.5 prints as "12,5" and "12.5" finds nothing.
        this.ViewModel.FilteredItems = new ObservableCollection<ProductEntity>(this.ViewModel.Items.Where((item) => (item.Name ?? "").ToLower().Contains(text) ||
                                                                                  (item.Description ?? "").ToLower().Contains(text) ||
                                                                                  item.Rate.ToString(CultureInfo.CurrentCulture).Contains(text) ||
                                                                                  (item.Sku ?? "").ToLower().Contains(text)));
    }
}
