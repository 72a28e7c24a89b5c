/*
 * Builds the connections page in code, wiring a filtered list with a toolbar header, three tab
 * filters with empty states, a search box, a pull-to-refresh collection and an add button, all
 * bound to the view model through this view.
 */
using System.Collections.ObjectModel;
using Microsoft.Maui.Controls;
using JalneTia.Common.Framework;
using JalneTia.Common.Framework.Binding.Forms.Enumerations;
using JalneTia.Common.Pages.Common.Controls.Modern.ListViews.ListItemViews.Connections;
using JalneTia.Common.Views.Common.Controls;
using JalneTia.Common.Views.Common.Controls.Layouts.FilteredListView;
using JalneTia.Common.Views.Common.Controls.Layouts.FilteredListView.Specs;
using JalneTia.Common.Views.Common.Controls.Modern;
using static JalneTia.AppStrings;

namespace JalneTia;

public partial class ConnectionsListView : MauiView<ConnectionsListViewModel>
{
	private ConnectionsListView ConnectionsListRootView;
	private FilteredListViewLayout ListView;
	private JalneTia.Common.Views.Common.Controls.Modern.Toolbar Toolbar;

	/// <summary>
	/// With zero connections, a non-empty search text shows the no-results label, and an empty
	/// search shows the current tab's empty state.
	/// </summary>
	private void InitializeComponent()
	{
		ConnectionsListRootView = this;

		var buttonStyles = new ResourceDictionary();
		buttonStyles.SetAndLoadSource(
			new Uri("/Pages/Common/Styles/ButtonStyles.xaml;assembly=JalneTia.Common", UriKind.RelativeOrAbsolute),
			"Pages/Common/Styles/ButtonStyles.xaml",
			typeof(ConnectionsListView).Assembly,
			null);

		var allTrueMultiConverter = new AllTrueMultiConverter();
		var eitherTrueMultiConverter = new EitherTrueMultiConverter();
		var hasValueConverter = new HasValueConverter();
		var inverseHasValueConverter = new InverseHasValueConverter();
		var lessOrEqualThanZeroConverter = new NumberComparisonConverter
		{
			Comparison = NumberComparisons.LessOrEqualThan,
			NumberToCompare = 0
		};
		var invitedConnectionDataTemplate = CreateInvitedConnectionItemTemplate();
		var pendingConnectionDataTemplate = CreatePendingConnectionItemTemplate();

		SetValue(Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
		BackgroundColor = StyleHelper.White;
		Resources.Add(buttonStyles);
		Resources.Add("AllTrueMultiConverter", allTrueMultiConverter);
		Resources.Add("EitherTrueMultiConverter", eitherTrueMultiConverter);
		Resources.Add("HasValueConverter", hasValueConverter);
		Resources.Add("InverseHasValueConverter", inverseHasValueConverter);
		Resources.Add("LessOrEqualThanZeroConverter", lessOrEqualThanZeroConverter);
		Resources.Add("InvitedConnectionDataTemplate", invitedConnectionDataTemplate);
		Resources.Add("PendingConnectionDataTemplate", pendingConnectionDataTemplate);

		ListView = new FilteredListViewLayout
		{
			AutomationId = "ConnectionsListView",
			HorizontalOptions = LayoutOptions.Fill,
			VerticalOptions = LayoutOptions.Fill
		};
		ListView.SetBinding(FilteredListViewLayout.SelectedFilterKeyProperty, nameof(ConnectionsListViewModel.SelectedTab));
		ListView.SetBinding(FilteredListViewLayout.FilterChangedCommandProperty, new Microsoft.Maui.Controls.Binding("FilterTabChanged", source: this));
		ListView.SetBinding(FilteredListViewLayout.IsLoadingProperty, new MultiBinding
		{
			Converter = eitherTrueMultiConverter,
			Bindings =
			{
				new Microsoft.Maui.Controls.Binding("ViewModel.IsLoading", source: this),
				new Microsoft.Maui.Controls.Binding("ViewModel.IsRefreshing", source: this)
			}
		});
		ListView.SetBinding(FilteredListViewLayout.ShowNoResultsStateProperty, new MultiBinding
		{
			Converter = allTrueMultiConverter,
			Bindings =
			{
				new Microsoft.Maui.Controls.Binding("ViewModel.ConnectionsCollection.Count", converter: lessOrEqualThanZeroConverter, source: this),
				new Microsoft.Maui.Controls.Binding("ViewModel.SearchText", converter: hasValueConverter, source: this)
			}
		});
		ListView.SetBinding(FilteredListViewLayout.ShowEmptyStateProperty, new MultiBinding
		{
			Converter = allTrueMultiConverter,
			Bindings =
			{
				new Microsoft.Maui.Controls.Binding("ViewModel.ConnectionsCollection.Count", converter: lessOrEqualThanZeroConverter, source: this),
				new Microsoft.Maui.Controls.Binding("ViewModel.SearchText", converter: inverseHasValueConverter, source: this)
			}
		});

		var headerGrid = new Grid
		{
			HorizontalOptions = LayoutOptions.Fill,
			VerticalOptions = LayoutOptions.Start
		};
		Toolbar = new JalneTia.Common.Views.Common.Controls.Modern.Toolbar
		{
			HorizontalOptions = LayoutOptions.Fill,
			VerticalOptions = LayoutOptions.Start
		};
		Toolbar.SetValue(JalneTia.Common.Views.Common.Controls.Modern.Toolbar.TitleProperty, AppStrings.ConnectionsNavCaption);
		Toolbar.SetValue(JalneTia.Common.Views.Common.Controls.Modern.Toolbar.TitleTextColorProperty, StyleHelper.Coal);
		Toolbar.SetBinding(JalneTia.Common.Views.Common.Controls.Modern.Toolbar.LeftButtonImageSourceProperty, new Microsoft.Maui.Controls.Binding { Source = ImageSourceHelper.DarkBackButton });
		Toolbar.SetBinding(JalneTia.Common.Views.Common.Controls.Modern.Toolbar.LeftButtonCommandProperty, new Microsoft.Maui.Controls.Binding("GoBackCommand", source: this));
		Toolbar.SetBinding(JalneTia.Common.Views.Common.Controls.Modern.Toolbar.LeftButtonVisibleProperty, new Microsoft.Maui.Controls.Binding("ViewModel.CanGoBack", source: this));
		Toolbar.SetValue(JalneTia.Common.Views.Common.Controls.Modern.Toolbar.RightButtonVisibleProperty, false);
		headerGrid.Children.Add(Toolbar);
		ListView.SetValue(FilteredListViewLayout.HeaderViewProperty, headerGrid);

		ListViewFilterSpec CreateFilter(string caption, ConnectionsTab filterKey, string title, string description)
		{
			var filter = new ListViewFilterSpec();
			filter.SetValue(ListViewFilterSpec.CaptionProperty, caption);
			filter.SetValue(ListViewFilterSpec.FilterKeyProperty, filterKey);

			var emptyState = new EmptyStateView
			{
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill
			};
			emptyState.SetBinding(EmptyStateView.ImageSourceProperty, new Microsoft.Maui.Controls.Binding { Source = ImageSourceHelper.EmptyConnectionsImage });
			emptyState.SetValue(EmptyStateView.TitleProperty, title);
			emptyState.SetValue(EmptyStateView.DescriptionProperty, description);
			emptyState.SetValue(EmptyStateView.LearnMoreCaptionProperty, AppStrings.ConnectionsEmptyStateLearnMoreText);
			emptyState.SetBinding(EmptyStateView.LearnMoreLinkProperty, new Microsoft.Maui.Controls.Binding("ViewModel.HelpLink",
				source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(ConnectionsListView))));
			emptyState.SetValue(EmptyStateView.ChatBotWindowTitleProperty, AppStrings.ConnectionsEmptyStateHelpArticleTitle);

			filter.Content = emptyState;
			return filter;
		}

		var filters = new ObservableCollection<ListViewFilterSpec>
		{
			CreateFilter(AppStrings.AllActive, ConnectionsTab.Active,
				AppStrings.ConnectionsEmptyStateActiveTitle, AppStrings.ConnectionsEmptyStateActiveDetailText),
			CreateFilter(AppStrings.Inactive, ConnectionsTab.Inactive,
				AppStrings.ConnectionsEmptyStateInactiveTitle, AppStrings.ConnectionsEmptyStateInactiveDetailText),
			CreateFilter(AppStrings.Pending, ConnectionsTab.Pending,
				AppStrings.ConnectionsEmptyStatePendingTitle, AppStrings.ConnectionsEmptyStatePendingDetailText)
		};
		ListView.SetValue(FilteredListViewLayout.FiltersProperty, filters);

		var searchGrid = new Grid
		{
			HorizontalOptions = LayoutOptions.Fill,
			VerticalOptions = LayoutOptions.Start
		};
		var searchEntry = new SearchEntry
		{
			HorizontalOptions = LayoutOptions.Fill,
			VerticalOptions = LayoutOptions.Start,
			Margin = new Thickness(16, 8, 16, 0)
		};
		searchEntry.SetBinding(VisualElement.IsVisibleProperty, new Microsoft.Maui.Controls.Binding("ViewModel.ShowSearchBox", source: this));
		searchEntry.SetValue(SearchEntry.SearchPlaceholderProperty, AppStrings.SearchPlaceholderText);
		searchEntry.SetBinding(SearchEntry.SearchTextProperty, new Microsoft.Maui.Controls.Binding("ViewModel.SearchText", source: this));
		searchEntry.SetBinding(SearchEntry.SearchCommandProperty, new Microsoft.Maui.Controls.Binding("SearchCommand", source: this));
		searchEntry.SetBinding(SearchEntry.SearchCommandParameterProperty, new Microsoft.Maui.Controls.Binding("ViewModel.SearchText", source: this));
		searchGrid.Children.Add(searchEntry);
		ListView.SetValue(FilteredListViewLayout.SearchViewProperty, searchGrid);

		var refreshView = new RefreshView();
		refreshView.SetBinding(RefreshView.CommandProperty, new Microsoft.Maui.Controls.Binding("RefreshCommand", source: this));
		refreshView.SetBinding(RefreshView.IsRefreshingProperty, new MultiBinding
		{
			Converter = eitherTrueMultiConverter,
			Bindings =
			{
				new Microsoft.Maui.Controls.Binding("ViewModel.IsLoading", source: this),
				new Microsoft.Maui.Controls.Binding("ViewModel.IsRefreshing", source: this)
			}
		});
		var collectionView = new CollectionView
		{
			HorizontalOptions = LayoutOptions.Fill,
			VerticalOptions = LayoutOptions.Fill
		};
		collectionView.SetBinding(ItemsView.ItemsSourceProperty, new Microsoft.Maui.Controls.Binding("ViewModel.ConnectionsCollection", source: this));
		collectionView.ItemTemplate = new ConnectionListItemTemplateSelector
		{
			InvitedConnection = invitedConnectionDataTemplate,
			PendingConnection = pendingConnectionDataTemplate
		};
		refreshView.Content = collectionView;
		ListView.SetValue(FilteredListViewLayout.ListViewProperty, refreshView);

		var noResultsLabel = new Label
		{
			HorizontalOptions = LayoutOptions.Center,
			VerticalOptions = LayoutOptions.Start,
			FontSize = 17,
			TextColor = StyleHelper.Concrete,
			Text = AppStrings.NoConnectionsFound
		};
		ListView.SetValue(FilteredListViewLayout.NoResultsViewProperty, noResultsLabel);

		var addButton = new MauiFloatingActionButton
		{
			HorizontalOptions = LayoutOptions.End,
			VerticalOptions = LayoutOptions.End,
			Margin = new Thickness(0, 0, 16, 16)
		};
		addButton.SetBinding(MauiFloatingActionButton.CommandProperty, new Microsoft.Maui.Controls.Binding("AddCommand", source: this));
		addButton.SetBinding(MauiFloatingActionButton.ParentPageProperty, new Microsoft.Maui.Controls.Binding(".", source: this));
		ListView.OverlayViews.Add(addButton);

		Content = ListView;
	}
}
