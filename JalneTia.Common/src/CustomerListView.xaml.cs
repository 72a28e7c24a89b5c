/*
 * Builds the customer list screen in code: a filtered layout with a toolbar header, search box,
 * pull-to-refresh list with load-more footer, empty and no-results states, and a floating add
 * button. Controls bind through this page to its ViewModel or to commands on the page.
 */
using System;
using System.Collections.ObjectModel;
using JalneTia.Common.Framework.Binding.Forms.Enumerations;
using JalneTia.Common.Pages.Common.Controls.Modern.ListViews.ListItemViews.Customers;
using JalneTia.Common.Views.Common.Controls.Layouts.FilteredListView;
using JalneTia.Common.Views.Common.Controls.Layouts.FilteredListView.Specs;
using JalneTia.Common.Views.Common.Controls.Modern;
using JalneTia.Common.Views.Common.Controls.Modern.ListViews;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using ModernToolbar = JalneTia.Common.Views.Common.Controls.Modern.Toolbar;

namespace JalneTia;

public partial class CustomerListView : MauiView<CustomerListViewModel>
{
    /// <summary>
    /// Set to this page at the start of InitializeComponent.
    /// </summary>
    private CustomerListView CustomerListRootView;
    /// <summary>
    /// The filtered layout that becomes the page's Content.
    /// </summary>
    private FilteredListViewLayout ListView;
    private ModernToolbar Toolbar;

    /// <summary>
    /// Builds the whole screen in code; the no-results and empty states differ only in whether
    /// SearchText has a value, so at most one shows at a time.
    /// </summary>
    private void InitializeComponent()
    {
        var listView = new FilteredListViewLayout();
        var toolbar = new ModernToolbar();
        CustomerListRootView = this;
        ListView = listView;
        Toolbar = toolbar;

        var rootButtonStyles = new ResourceDictionary();
        rootButtonStyles.SetAndLoadSource(new Uri("/Pages/Common/Styles/ButtonStyles.xaml;assembly=JalneTia.Common", UriKind.RelativeOrAbsolute), "Pages/Common/Styles/ButtonStyles.xaml", typeof(CustomerListView).Assembly, null);

        this.SetValue(Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
        this.BackgroundColor = StyleHelper.White;
        this.Resources.Add(rootButtonStyles);
        this.Resources.Add("AllTrueMultiConverter", new AllTrueMultiConverter());
        this.Resources.Add("HasValueConverter", new HasValueConverter());
        this.Resources.Add("InverseHasValueConverter", new InverseHasValueConverter());
        this.Resources.Add("LessOrEqualThanZeroConverter", new NumberComparisonConverter
        {
            Comparison = NumberComparisons.LessOrEqualThan,
            NumberToCompare = 0,
        });

        listView.AutomationId = "CustomerListView";
        listView.HorizontalOptions = LayoutOptions.Fill;
        listView.VerticalOptions = LayoutOptions.Fill;
        listView.SetBinding(FilteredListViewLayout.SelectedFilterKeyProperty, nameof(CustomerListViewModel.Filter));
        listView.SetBinding(FilteredListViewLayout.IsLoadingProperty, nameof(CustomerListViewModel.IsLoading));
        listView.SetBinding(FilteredListViewLayout.FilterChangedCommandProperty, new Microsoft.Maui.Controls.Binding { Source = this, Path = "FilterChangedCommand" });
        listView.SetBinding(FilteredListViewLayout.ShowNoResultsStateProperty, new MultiBinding
        {
            Converter = (Resources["AllTrueMultiConverter"] as IMultiValueConverter),
            Bindings = {
                new Microsoft.Maui.Controls.Binding
                {
                    Source = this,
                    Path = $"{nameof(CustomerListView.ViewModel)}.{nameof(CustomerListViewModel.Customers)}.Count",
                    Converter = (Resources["LessOrEqualThanZeroConverter"] as IValueConverter),
                },
                new Microsoft.Maui.Controls.Binding
                {
                    Source = this,
                    Path = $"{nameof(CustomerListView.ViewModel)}.{nameof(CustomerListViewModel.SearchText)}",
                    Converter = (Resources["HasValueConverter"] as IValueConverter),
                }
            }
        });
        listView.SetBinding(FilteredListViewLayout.ShowEmptyStateProperty, new MultiBinding
        {
            Converter = (Resources["AllTrueMultiConverter"] as IMultiValueConverter),
            Bindings = {
                new Microsoft.Maui.Controls.Binding
                {
                    Source = this,
                    Path = $"{nameof(CustomerListView.ViewModel)}.{nameof(CustomerListViewModel.Customers)}.Count",
                    Converter = (Resources["LessOrEqualThanZeroConverter"] as IValueConverter),
                },
                new Microsoft.Maui.Controls.Binding
                {
                    Source = this,
                    Path = $"{nameof(CustomerListView.ViewModel)}.{nameof(CustomerListViewModel.SearchText)}",
                    Converter = (Resources["InverseHasValueConverter"] as IValueConverter),
                }
            }
        });

        var headerGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Start,
        };
        toolbar.HorizontalOptions = LayoutOptions.Fill;
        toolbar.VerticalOptions = LayoutOptions.Start;
        toolbar.Title = AppStrings.CustomersNavCaption;
        toolbar.TitleTextColor = StyleHelper.Coal;
        toolbar.LeftButtonImageSource = ImageSourceHelper.DarkBackButton;
        toolbar.SetBinding(ModernToolbar.LeftButtonCommandProperty, new Microsoft.Maui.Controls.Binding { Source = this, Path = "CloseCommand" });
        toolbar.SetBinding(ModernToolbar.LeftButtonVisibleProperty, new Microsoft.Maui.Controls.Binding { Source = this, Path = $"{nameof(CustomerListView.ViewModel)}.{nameof(CustomerListViewModel.CanGoBack)}" });
        toolbar.RightButtonVisible = false;
        headerGrid.Children.Add(toolbar);
        listView.HeaderView = headerGrid;

        var activeEmptyState = new EmptyStateView()
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            ImageSource = ImageSourceHelper.EmptyCustomerListImage,
            Title = AppStrings.CustomerEmptyStateActiveTitle,
            Description = AppStrings.CustomerEmptyStateActiveDetailText,
            LearnMoreCaption = AppStrings.CustomerEmptyStateLearnMoreText,
            ChatBotWindowTitle = AppStrings.CustomerEmptyStateHelpArticleTitle,
        };
        activeEmptyState.SetBinding(EmptyStateView.LearnMoreLinkProperty, new Microsoft.Maui.Controls.Binding
        {
            Source = new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CustomerListView)),
            Path = $"{nameof(CustomerListView.ViewModel)}.{nameof(CustomerListViewModel.CustomerHelpLink)}",
        });

        listView.Filters = new ObservableCollection<ListViewFilterSpec>
        {
            new ()
            {
                Caption = AppStrings.AllActive,
                FilterKey = CustomerListFilter.AllActive,
                Content = activeEmptyState
            },
            new ()
            {
                Caption = AppStrings.Archived,
                FilterKey = CustomerListFilter.Archived,
                Content = new EmptyStateView()
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    Title = AppStrings.CustomerEmptyStateArchivedTitle,
                }
            }
        };

        var searchButtonStyles = new ResourceDictionary();
        searchButtonStyles.SetAndLoadSource(new Uri("/Pages/Common/Styles/ButtonStyles.xaml;assembly=JalneTia.Common", UriKind.RelativeOrAbsolute), "Pages/Common/Styles/ButtonStyles.xaml", typeof(CustomerListView).Assembly, null);

        var searchLayout = new VerticalStackLayout
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Start,
            Margin = new Thickness(16, 8, 16, 0),
            Spacing = 8,
        };
        searchLayout.Resources = searchButtonStyles;

        var searchEntry = new SearchEntry
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Start,
            SearchPlaceholder = AppStrings.SearchCustomers,
        };
        searchEntry.SetBinding(SearchEntry.SearchTextProperty, new Microsoft.Maui.Controls.Binding { Source = this, Path = $"{nameof(CustomerListView.ViewModel)}.{nameof(CustomerListViewModel.SearchText)}" });
        searchEntry.SetBinding(SearchEntry.SearchCommandProperty, new Microsoft.Maui.Controls.Binding { Source = this, Path = "SearchCustomerCommand" });
        searchLayout.Children.Add(searchEntry);

        var searchButton = new Button
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Start,
        };
        searchButton.Style = searchLayout.Resources["PrimaryActionButton"] as Style;
        searchButton.SetBinding(Button.TextProperty, new Microsoft.Maui.Controls.Binding { Source = this, Path = $"{nameof(CustomerListView.ViewModel)}.{nameof(CustomerListViewModel.AddNewFromSearchButtonText)}" });
        searchButton.SetBinding(VisualElement.IsVisibleProperty, new Microsoft.Maui.Controls.Binding { Source = this, Path = $"{nameof(CustomerListView.ViewModel)}.{nameof(CustomerListViewModel.SearchText)}", Converter = new HasValueConverter() });
        searchButton.SetBinding(Button.CommandProperty, new Microsoft.Maui.Controls.Binding { Source = this, Path = "AddNewCustomerCommand" });
        searchButton.SetBinding(Button.CommandParameterProperty, new Microsoft.Maui.Controls.Binding { Source = this, Path = $"{nameof(CustomerListView.ViewModel)}.{nameof(CustomerListViewModel.SearchText)}" });
        searchLayout.Children.Add(searchButton);
        listView.SearchView = searchLayout;

        var customListView = new CustomListView
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            HasUnevenRows = true,
            IsPullToRefreshEnabled = true,
        };
        customListView.SetBinding(Microsoft.Maui.Controls.ListView.IsRefreshingProperty, new Microsoft.Maui.Controls.Binding { Source = this, Path = $"{nameof(CustomerListView.ViewModel)}.{nameof(CustomerListViewModel.IsLoading)}" });
        customListView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, new Microsoft.Maui.Controls.Binding { Source = this, Path = $"{nameof(CustomerListView.ViewModel)}.{nameof(CustomerListViewModel.Customers)}" });
        customListView.SetBinding(Microsoft.Maui.Controls.ListView.RefreshCommandProperty, new Microsoft.Maui.Controls.Binding { Source = this, Path = "RefreshCommand" });
        customListView.SetBinding(CustomListView.TapItemCommandProperty, new Microsoft.Maui.Controls.Binding { Source = this, Path = "EditCustomerCommand" });
        customListView.ItemTemplate = LoadDataTemplate();

        var loadMoreView = new ListLoadMoreView()
        {
            HorizontalOptions = LayoutOptions.Fill,
            LoadingText = AppStrings.LoadingCustomers,
        };
        loadMoreView.SetBinding(ListLoadMoreView.LoadCommandProperty, new Microsoft.Maui.Controls.Binding
        {
            Source = new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CustomerListView)),
            Path = "LoadMoreCommand",
        });
        loadMoreView.SetBinding(ListLoadMoreView.LoadCommandParameterProperty, new Microsoft.Maui.Controls.Binding
        {
            Source = new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CustomerListView)),
            Path = $"{nameof(CustomerListView.ViewModel)}.{nameof(CustomerListViewModel.Filter)}",
        });
        loadMoreView.SetBinding(ListLoadMoreView.LoadTextProperty, new Microsoft.Maui.Controls.Binding
        {
            Source = new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CustomerListView)),
            Path = $"{nameof(CustomerListView.ViewModel)}.{nameof(CustomerListViewModel.LoadMoreText)}",
        });
        loadMoreView.SetBinding(VisualElement.IsVisibleProperty, new Microsoft.Maui.Controls.Binding
        {
            Source = new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CustomerListView)),
            Path = $"{nameof(CustomerListView.ViewModel)}.{nameof(CustomerListViewModel.IsLoadMoreVisible)}",
        });
        customListView.Footer = loadMoreView;
        listView.SetValue(FilteredListViewLayout.ListViewProperty, customListView);

        listView.NoResultsView = new Label
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Start,
            FontSize = 17,
            TextColor = StyleHelper.Concrete,
            Text = AppStrings.NoCustomers
        };

        var floatingActionButton = new MauiFloatingActionButton
        {
            VerticalOptions = LayoutOptions.End,
            Margin = new Thickness(16),
        };
        floatingActionButton.SetBinding(View.HorizontalOptionsProperty, new Microsoft.Maui.Controls.Binding { Source = this, Path = "FloatingActionButtonPosition" });
        floatingActionButton.SetBinding(MauiFloatingActionButton.CommandProperty, new Microsoft.Maui.Controls.Binding { Source = this, Path = "AddNewCustomerCommand" });
        floatingActionButton.SetBinding(MauiFloatingActionButton.ParentPageProperty, new Microsoft.Maui.Controls.Binding { Source = this, Path = "." });
        listView.OverlayViews.Add(floatingActionButton);

        this.Content = listView;
    }
}
