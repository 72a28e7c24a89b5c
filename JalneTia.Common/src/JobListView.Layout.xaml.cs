/*
 * Builds the job list page in code: a filtered list with a toolbar header, four filter tabs each
 * with its own empty state, a search box, a pull-to-refresh job list with a load-more footer, and
 * a floating add button.
 */
using System.Collections.ObjectModel;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Mellatra.Core.Application.Jobs.Enumerations;
using JalneTia.Common.Framework.Binding.Forms.Enumerations;
using JalneTia.Common.Views.Common.Controls.Layouts.FilteredListView;
using JalneTia.Common.Views.Common.Controls.Layouts.FilteredListView.Specs;
using JalneTia.Common.Views.Common.Controls.Modern;
using JalneTia.Common.Views.Common.Controls.Modern.ListViews;
using ModernToolbar = JalneTia.Common.Views.Common.Controls.Modern.Toolbar;

namespace JalneTia;

public partial class JobListView : MauiView<JobListViewModel>
{
	private JobListView JobListViewRootView;
	private FilteredListViewLayout ListView;
	private ModernToolbar Toolbar;

	/// <summary>
	/// Both flags need a job count of zero or less; non-empty search text shows the no-results
	/// label, otherwise the tab's empty state shows.
	/// </summary>
	private void InitializeComponent()
	{
		var allTrueConverter = new AllTrueMultiConverter();
		var hasValueConverter = new HasValueConverter();
		var inverseHasValueConverter = new InverseHasValueConverter();
		var lessOrEqualThanZeroConverter = new NumberComparisonConverter
		{
			Comparison = NumberComparisons.LessOrEqualThan,
			NumberToCompare = 0
		};

		Resources = new ResourceDictionary
		{
			{ "AllTrueMultiConverter", allTrueConverter },
			{ "HasValueConverter", hasValueConverter },
			{ "InverseHasValueConverter", inverseHasValueConverter },
			{ "LessOrEqualThanZeroConverter", lessOrEqualThanZeroConverter },
			{ "JobStatusConverter", new JobStatusToBadgePropertiesConverter() },
			{ "HasRunningJobTimers", new ListHasValueConverter() }
		};

		JobListViewRootView = this;
		StyleId ??= "JobListViewRootView";

		SetValue(Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
		BackgroundColor = StyleHelper.White;

		var jobListViewAncestor = new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(JobListView));

		var filteredListView = new FilteredListViewLayout
		{
			AutomationId = "JobListView",
			HorizontalOptions = LayoutOptions.Fill,
			VerticalOptions = LayoutOptions.Fill
		};
		ListView = filteredListView;
		filteredListView.StyleId ??= "ListView";
		filteredListView.SetBinding(FilteredListViewLayout.SelectedFilterKeyProperty, new Microsoft.Maui.Controls.Binding("Filter"));
		filteredListView.SetBinding(FilteredListViewLayout.IsLoadingProperty, new Microsoft.Maui.Controls.Binding("IsLoading"));
		filteredListView.SetBinding(FilteredListViewLayout.FilterChangedCommandProperty, new Microsoft.Maui.Controls.Binding("TabChangedCommand", source: this));
		filteredListView.SetBinding(FilteredListViewLayout.ShowNoResultsStateProperty, new MultiBinding
		{
			Converter = allTrueConverter,
			Bindings =
			{
				new Microsoft.Maui.Controls.Binding("ViewModel.Jobs.Count", converter: lessOrEqualThanZeroConverter, source: this),
				new Microsoft.Maui.Controls.Binding("ViewModel.SearchText", converter: hasValueConverter, source: this)
			}
		});
		filteredListView.SetBinding(FilteredListViewLayout.ShowEmptyStateProperty, new MultiBinding
		{
			Converter = allTrueConverter,
			Bindings =
			{
				new Microsoft.Maui.Controls.Binding("ViewModel.Jobs.Count", converter: lessOrEqualThanZeroConverter, source: this),
				new Microsoft.Maui.Controls.Binding("ViewModel.SearchText", converter: inverseHasValueConverter, source: this)
			}
		});

		var headerGrid = new Grid
		{
			HorizontalOptions = LayoutOptions.Fill,
			VerticalOptions = LayoutOptions.Start
		};
		var toolbar = new ModernToolbar
		{
			HorizontalOptions = LayoutOptions.Fill,
			VerticalOptions = LayoutOptions.Start
		};
		Toolbar = toolbar;
		toolbar.StyleId ??= "Toolbar";
		toolbar.SetValue(ModernToolbar.TitleProperty, AppStrings.JobsNavCaption);
		toolbar.SetValue(ModernToolbar.TitleTextColorProperty, StyleHelper.Coal);
		toolbar.SetBinding(ModernToolbar.LeftButtonImageSourceProperty, new Microsoft.Maui.Controls.Binding(".", source: ImageSourceHelper.DarkBackButton));
		toolbar.SetBinding(ModernToolbar.LeftButtonCommandProperty, new Microsoft.Maui.Controls.Binding("CloseCommand", source: this));
		toolbar.SetBinding(ModernToolbar.LeftButtonVisibleProperty, new Microsoft.Maui.Controls.Binding("ViewModel.CanGoBack", source: this));
		toolbar.SetValue(ModernToolbar.RightButtonVisibleProperty, false);
		headerGrid.Children.Add(toolbar);
		filteredListView.SetValue(FilteredListViewLayout.HeaderViewProperty, headerGrid);

		var filterButton = new Button
		{
			HorizontalOptions = LayoutOptions.Start,
			VerticalOptions = LayoutOptions.Center,
			HeightRequest = 30,
			WidthRequest = 30,
			Padding = new Thickness(0),
			Margin = new Thickness(12, 0, 0, 0),
			BackgroundColor = Colors.Transparent,
			ImageSource = ImageSourceHelper.FilterIcon
		};
		filterButton.SetBinding(Button.CommandProperty, new Microsoft.Maui.Controls.Binding("FilterCommand", source: this));
		filteredListView.SetValue(FilteredListViewLayout.FilterOptionLeftViewProperty, filterButton);

		var optionsButton = new Button
		{
			HorizontalOptions = LayoutOptions.Start,
			VerticalOptions = LayoutOptions.Center,
			HeightRequest = 30,
			WidthRequest = 30,
			Padding = new Thickness(0),
			Margin = new Thickness(0, 0, 12, 0),
			BackgroundColor = Colors.Transparent,
			ImageSource = ImageSourceHelper.More
		};
		optionsButton.SetBinding(Button.CommandProperty, new Microsoft.Maui.Controls.Binding("ShowOptionsCommand", source: this));
		filteredListView.SetValue(FilteredListViewLayout.FilterOptionRightViewProperty, optionsButton);

		var todayEmptyState = new EmptyStateView
		{
			HorizontalOptions = LayoutOptions.Fill,
			VerticalOptions = LayoutOptions.Fill
		};
		todayEmptyState.SetBinding(EmptyStateView.ImageSourceProperty, new Microsoft.Maui.Controls.Binding(".", source: ImageSourceHelper.EmptyJobListImage));
		todayEmptyState.SetValue(EmptyStateView.TitleProperty, AppStrings.JobEmptyStateTodayTitle);
		todayEmptyState.SetValue(EmptyStateView.DescriptionProperty, AppStrings.JobEmptyStateDetailText);
		todayEmptyState.SetValue(EmptyStateView.LearnMoreCaptionProperty, AppStrings.JobEmptyStateLearnMoreText);
		todayEmptyState.SetBinding(EmptyStateView.LearnMoreLinkProperty, new Microsoft.Maui.Controls.Binding("ViewModel.JobHelpLink", source: jobListViewAncestor));
		todayEmptyState.SetValue(EmptyStateView.ChatBotWindowTitleProperty, AppStrings.JobEmptyStateHelpArticleTitle);
		var todayFilter = new ListViewFilterSpec { Content = todayEmptyState };
		todayFilter.SetValue(ListViewFilterSpec.CaptionProperty, AppStrings.Today);
		todayFilter.SetValue(ListViewFilterSpec.FilterKeyProperty, JobListFilter.MyToday);

		var newEmptyState = new EmptyStateView
		{
			HorizontalOptions = LayoutOptions.Fill,
			VerticalOptions = LayoutOptions.Fill
		};
		newEmptyState.SetBinding(EmptyStateView.ImageSourceProperty, new Microsoft.Maui.Controls.Binding(".", source: ImageSourceHelper.EmptyJobListImage));
		newEmptyState.SetValue(EmptyStateView.TitleProperty, AppStrings.JobEmptyStateNewTitle);
		newEmptyState.SetValue(EmptyStateView.DescriptionProperty, AppStrings.JobEmptyStateDetailText);
		newEmptyState.SetValue(EmptyStateView.LearnMoreCaptionProperty, AppStrings.JobEmptyStateLearnMoreText);
		newEmptyState.SetBinding(EmptyStateView.LearnMoreLinkProperty, new Microsoft.Maui.Controls.Binding("ViewModel.JobHelpLink", source: jobListViewAncestor));
		newEmptyState.SetValue(EmptyStateView.ChatBotWindowTitleProperty, AppStrings.JobEmptyStateHelpArticleTitle);
		var newFilter = new ListViewFilterSpec { Content = newEmptyState };
		newFilter.SetValue(ListViewFilterSpec.CaptionProperty, AppStrings.New);
		newFilter.SetValue(ListViewFilterSpec.FilterKeyProperty, JobListFilter.MyNew);

		var activeEmptyState = new EmptyStateView
		{
			HorizontalOptions = LayoutOptions.Fill,
			VerticalOptions = LayoutOptions.Fill
		};
		activeEmptyState.SetBinding(EmptyStateView.ImageSourceProperty, new Microsoft.Maui.Controls.Binding(".", source: ImageSourceHelper.EmptyJobListImage));
		activeEmptyState.SetValue(EmptyStateView.TitleProperty, AppStrings.JobEmptyStateActiveTitle);
		activeEmptyState.SetValue(EmptyStateView.DescriptionProperty, AppStrings.JobEmptyStateDetailText);
		activeEmptyState.SetValue(EmptyStateView.LearnMoreCaptionProperty, AppStrings.JobEmptyStateLearnMoreText);
		activeEmptyState.SetBinding(EmptyStateView.LearnMoreLinkProperty, new Microsoft.Maui.Controls.Binding("ViewModel.JobHelpLink", source: jobListViewAncestor));
		activeEmptyState.SetValue(EmptyStateView.ChatBotWindowTitleProperty, AppStrings.JobEmptyStateHelpArticleTitle);
		var activeFilter = new ListViewFilterSpec { Content = activeEmptyState };
		activeFilter.SetValue(ListViewFilterSpec.CaptionProperty, AppStrings.Active);
		activeFilter.SetValue(ListViewFilterSpec.FilterKeyProperty, JobListFilter.MyActive);

		var allEmptyState = new EmptyStateView();
		allEmptyState.SetBinding(EmptyStateView.ImageSourceProperty, new Microsoft.Maui.Controls.Binding(".", source: ImageSourceHelper.EmptyJobListImage));
		allEmptyState.SetValue(EmptyStateView.TitleProperty, AppStrings.JobEmptyStateAllTitle);
		allEmptyState.SetValue(EmptyStateView.DescriptionProperty, AppStrings.JobEmptyStateAllDetailText);
		allEmptyState.SetValue(EmptyStateView.LearnMoreCaptionProperty, AppStrings.JobEmptyStateLearnMoreText);
		allEmptyState.SetBinding(EmptyStateView.LearnMoreLinkProperty, new Microsoft.Maui.Controls.Binding("ViewModel.JobHelpLink", source: jobListViewAncestor));
		allEmptyState.SetValue(EmptyStateView.ChatBotWindowTitleProperty, AppStrings.JobEmptyStateHelpArticleTitle);
		var allFilter = new ListViewFilterSpec { Content = allEmptyState };
		allFilter.SetValue(ListViewFilterSpec.CaptionProperty, AppStrings.All);
		allFilter.SetValue(ListViewFilterSpec.FilterKeyProperty, JobListFilter.All);
		allFilter.SetBinding(ListViewFilterSpec.CanAccessProperty, new Microsoft.Maui.Controls.Binding("ViewModel.UserCanDispatchJobs", source: this));

		filteredListView.SetValue(FilteredListViewLayout.FiltersProperty, new ObservableCollection<ListViewFilterSpec>
		{
			todayFilter,
			newFilter,
			activeFilter,
			allFilter
		});

		var searchEntry = new SearchEntry
		{
			HorizontalOptions = LayoutOptions.Fill,
			VerticalOptions = LayoutOptions.Start,
			Margin = new Thickness(16, 8, 16, 0)
		};
		searchEntry.SetValue(SearchEntry.SearchPlaceholderProperty, AppStrings.SearchForJob);
		searchEntry.SetValue(Element.AutomationIdProperty, "SearchForJob");
		searchEntry.SetBinding(SearchEntry.SearchTextProperty, new Microsoft.Maui.Controls.Binding("ViewModel.SearchText", source: this));
		searchEntry.SetBinding(SearchEntry.SearchCommandProperty, new Microsoft.Maui.Controls.Binding("SearchCommand", source: this));
		filteredListView.SetValue(FilteredListViewLayout.SearchViewProperty, searchEntry);

		var jobsListView = new CustomListView
		{
			HorizontalOptions = LayoutOptions.Fill,
			VerticalOptions = LayoutOptions.Fill,
			HasUnevenRows = true,
			IsPullToRefreshEnabled = true
		};
		jobsListView.SetBinding(Microsoft.Maui.Controls.ListView.IsRefreshingProperty, new Microsoft.Maui.Controls.Binding("ViewModel.IsLoading", source: this));
		jobsListView.SetBinding(Microsoft.Maui.Controls.ListView.ItemsSourceProperty, new Microsoft.Maui.Controls.Binding("ViewModel.Jobs", source: this));
		jobsListView.SetBinding(Microsoft.Maui.Controls.ListView.RefreshCommandProperty, new Microsoft.Maui.Controls.Binding("RefreshJobsCommand", source: this));
		jobsListView.SetBinding(CustomListView.TapItemCommandProperty, new Microsoft.Maui.Controls.Binding("EditJobCommand", source: this));

		jobsListView.ItemTemplate = CreateJobItemTemplate();

		var loadMoreView = new ListLoadMoreView
		{
			HorizontalOptions = LayoutOptions.Fill
		};
		loadMoreView.SetBinding(ListLoadMoreView.LoadCommandProperty, new Microsoft.Maui.Controls.Binding("LoadMoreCommand", source: jobListViewAncestor));
		loadMoreView.SetBinding(ListLoadMoreView.LoadCommandParameterProperty, new Microsoft.Maui.Controls.Binding("ViewModel.Filter", source: jobListViewAncestor));
		loadMoreView.SetBinding(ListLoadMoreView.LoadTextProperty, new Microsoft.Maui.Controls.Binding("ViewModel.LoadMoreText", source: jobListViewAncestor));
		loadMoreView.SetValue(ListLoadMoreView.LoadingTextProperty, AppStrings.LoadingJobs);
		loadMoreView.SetBinding(VisualElement.IsVisibleProperty, new Microsoft.Maui.Controls.Binding("ViewModel.IsLoadMoreVisible", source: jobListViewAncestor));
		jobsListView.Footer = loadMoreView;
		filteredListView.SetValue(FilteredListViewLayout.ListViewProperty, jobsListView);

		var noJobsLabel = new Label
		{
			HorizontalOptions = LayoutOptions.Center,
			VerticalOptions = LayoutOptions.Start,
			FontSize = 17,
			TextColor = StyleHelper.Concrete,
			Text = AppStrings.NoJobs
		};
		filteredListView.SetValue(FilteredListViewLayout.NoResultsViewProperty, noJobsLabel);

		var addJobButton = new MauiFloatingActionButton
		{
			VerticalOptions = LayoutOptions.End,
			Margin = new Thickness(16)
		};
		addJobButton.SetBinding(View.HorizontalOptionsProperty, new Microsoft.Maui.Controls.Binding("FloatingActionButtonPosition", source: this));
		addJobButton.SetBinding(MauiFloatingActionButton.CommandProperty, new Microsoft.Maui.Controls.Binding("AddNewJobCommand", source: this));
		addJobButton.SetBinding(MauiFloatingActionButton.ParentPageProperty, new Microsoft.Maui.Controls.Binding(".", source: this));
		filteredListView.OverlayViews.Add(addJobButton);

		Content = filteredListView;
	}
}
