/*
 * Builds a page that lists jobs under filter tabs and hands a tapped job back through the
 * messaging service. The constructor builds the whole layout once and binds it to the view model,
 * and each appearance reloads the jobs through RefreshAsync. Tab changes arrive through
 * TabChangedCommand, which writes the chosen JobListFilter into ViewModel.Filter. The view model's
 * Jobs collection feeds the list, and its IsLoading flag drives both the layout's loading state
 * and the pull-to-refresh spinner. Tapping a row sends a MapJobSelectedMessage carrying the job's
 * Id and then closes the view with a slide transition.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using CommunityToolkit.Maui.Markup;
using CommunityToolkit.Mvvm.Input;
using SkiaSharp.Views.Maui;
using JalneTia.Common.Views.Common.Controls.Layouts.FilteredListView;
using JalneTia.Common.Views.Common.Controls.Layouts.FilteredListView.Specs;
using JalneTia.Common.Views.Common.Controls.Modern;
using Mellatra.Core.Application.Jobs.Enumerations;
using Mellatra.Core.Application.Jobs.Models;
using Mellatra.Core.Application.Map.Messages;
using Mellatra.Core.Application.Messaging.Interfaces;

namespace JalneTia;

public class MapJobListView : MauiView<MapJobListViewModel>
{
    readonly IMessagingService _messagingService;

    ICommand _tabChangedCommand;

    /// <summary>
    /// Created on first read and cached in _tabChangedCommand, so the binding in RenderBody and any
    /// later reads share one Command instance that routes to OnFilterTabChanged.
    /// </summary>
    public ICommand TabChangedCommand => _tabChangedCommand ??= new Command(OnFilterTabChanged);

    public MapJobListView(MapJobListViewModel viewModel) : base(viewModel)
    {
        _messagingService = AppContext.GetService<IMessagingService>();
        BindingContext = viewModel;

        // Content is built only once here, so later changes reach the page only through the
        // bindings set up in Render.
        Content = Render();
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // Reloads on every appearance, not only the first, so returning to the page shows current
        // jobs. The method is async void because it overrides a void lifecycle hook.
        await ViewModel.RefreshAsync();
    }

    View Render() => new Grid()
    {
        RowDefinitions = new RowDefinitionCollection
        {
            new RowDefinition { Height = GridLength.Auto },
            new RowDefinition { Height = GridLength.Star }
        },

        ColumnDefinitions = new ColumnDefinitionCollection
        {
            new ColumnDefinition { Width = GridLength.Star },
        },

        Children =
        {
            RenderNavigationBar().Row(0),

            RenderBody().Row(1)
        }
    };

    View RenderNavigationBar() => new GridNavigationBar()
    {
        Title = AppStrings.MapJobListTitle,
        BottomBorderVisible = true,
        BackgroundColor = StyleHelper.NavigationBackgroundColor,
        TitleTextColor = StyleHelper.TextColor,

        Children =
        {
            new ToolbarButton
            {
                // Done closes the view with a slide transition without sending any selection
                // message, unlike ItemTapped. The button sits in column 2 of the bar, aligned to
                // the end with a 12 unit right margin.
                TextColor = StyleHelper.LightTextColor,
                BackgroundColor = StyleHelper.Blueprint,
                Text = AppStrings.Done,
                Command = new AsyncRelayCommand(async (_) => await ViewModel.CloseViewAsync(TransitionAnimation.Slide)),
            }
            .End()
            .Margins(left: 0, top: 0, right: 12)
            .Column(2)
        }
    };

    /// <summary>
    /// IsLoading and Filter come from the view model, but the filter-changed command is bound to
    /// this view's TabChangedCommand. The empty state is shown when the Jobs count is 0: a Count of
    /// 3 gives false, and a Count of 0 gives true.
    /// </summary>
    View RenderBody() =>
        new FilteredListViewLayout()
        {
            Filters = RenderFilters(),
            ListView = RenderList()
        }
        .Fill()
        .Margin(0, 4)
        .Bind(FilteredListViewLayout.IsLoadingProperty, nameof(ViewModel.IsLoading), source: ViewModel)
        .Bind(FilteredListViewLayout.SelectedFilterKeyProperty, nameof(ViewModel.Filter), source: ViewModel)
        .Bind(FilteredListViewLayout.FilterChangedCommandProperty, nameof(TabChangedCommand), source: this)
        .Bind(FilteredListViewLayout.ShowEmptyStateProperty, nameof(ViewModel.Jobs.Count), convert: (int count) => count == 0, source: ViewModel.Jobs);

    ObservableCollection<ListViewFilterSpec> RenderFilters()
    {
        var filters = new ObservableCollection<ListViewFilterSpec>
        {
             CreateTodayFilter(),

             CreateNewFilter(),

             CreateMyActiveFilter()
         };

        // The AllActive tab is added only when the view model allows dispatching jobs. This is
        // checked once, at build time. Otherwise three tabs are shown, in the order Today, New,
        // MyActive.
        if (ViewModel.CanDispatchJobs) filters.Add(CreateAllActiveFilter());

        return filters;
    }

    /// <summary>
    /// Each tab factory pairs a caption with a JobListFilter key and an empty-state view for that
    /// tab. The four factories differ only in caption, key and empty-state title, with AllActive
    /// also using its own description. Each learn-more link is bound to ViewModel.JobHelpLink, so
    /// it follows later changes.
    /// </summary>
    ListViewFilterSpec CreateTodayFilter() => new()
    {
        Caption = AppStrings.Today,
        FilterKey = JobListFilter.MyToday,
        Content = new EmptyStateView
        {
            ImageSource = ImageSourceHelper.EmptyJobListImage,
            Title = AppStrings.JobEmptyStateTodayTitle,
            Description = AppStrings.JobEmptyStateDetailText,
            LearnMoreCaption = AppStrings.JobEmptyStateLearnMoreText,
            ChatBotWindowTitle = AppStrings.JobEmptyStateHelpArticleTitle
        }
        .Fill()
        .Bind(EmptyStateView.LearnMoreLinkProperty, nameof(ViewModel.JobHelpLink), source: ViewModel)
    };

    ListViewFilterSpec CreateNewFilter() => new()
    {
        Caption = AppStrings.New,
        FilterKey = JobListFilter.MyNew,
        Content = new EmptyStateView
        {
            ImageSource = ImageSourceHelper.EmptyJobListImage,
            Title = AppStrings.JobEmptyStateNewTitle,
            Description = AppStrings.JobEmptyStateDetailText,
            LearnMoreCaption = AppStrings.JobEmptyStateLearnMoreText,
            ChatBotWindowTitle = AppStrings.JobEmptyStateHelpArticleTitle
        }
        .Fill()
        .Bind(EmptyStateView.LearnMoreLinkProperty, nameof(ViewModel.JobHelpLink), source: ViewModel)
    };

    ListViewFilterSpec CreateMyActiveFilter() => new()
    {
        Caption = AppStrings.MyActive,
        FilterKey = JobListFilter.MyActive,
        Content = new EmptyStateView
        {
            ImageSource = ImageSourceHelper.EmptyJobListImage,
            Title = AppStrings.JobEmptyStateActiveTitle,
            Description = AppStrings.JobEmptyStateDetailText,
            LearnMoreCaption = AppStrings.JobEmptyStateLearnMoreText,
            ChatBotWindowTitle = AppStrings.JobEmptyStateHelpArticleTitle
        }
        .Fill()
        .Bind(EmptyStateView.LearnMoreLinkProperty, nameof(ViewModel.JobHelpLink), source: ViewModel)
    };

    ListViewFilterSpec CreateAllActiveFilter() => new()
    {
        Caption = AppStrings.AllActive,
        FilterKey = JobListFilter.AllActive,
        Content = new EmptyStateView
        {
            ImageSource = ImageSourceHelper.EmptyJobListImage,
            Title = AppStrings.JobEmptyStateAllTitle,
            Description = AppStrings.JobEmptyStateAllDetailText,
            LearnMoreCaption = AppStrings.JobEmptyStateLearnMoreText,
            ChatBotWindowTitle = AppStrings.JobEmptyStateHelpArticleTitle
        }
        .Fill()
        .Bind(EmptyStateView.LearnMoreLinkProperty, nameof(ViewModel.JobHelpLink), source: ViewModel)
    };

    /// <summary>
    /// Pull-to-refresh runs ViewModel.RefreshAsync, and the IsRefreshing binding below ties the
    /// spinner to IsLoading so it stops when loading ends. Each tap passes the row's
    /// JobListItemData to ItemTapped.
    /// </summary>
    View RenderList() => new CustomListView()
    {
        HasUnevenRows = true,

        IsPullToRefreshEnabled = true,

        RefreshCommand = new AsyncRelayCommand(ViewModel.RefreshAsync),

        TapItemCommand = new AsyncRelayCommand<JobListItemData>(ItemTapped),

        ItemTemplate = new DataTemplate(() =>
        {
            // Each row binds to its own JobListItemData: Id as the key, JobNumber as the title,
            // Address as the detail text, and Status converted to badge properties.
            return new ViewCell
            {
                View = new ListStatusItem
                {
                }.Bind(ListStatusItem.KeyProperty, nameof(JobListItemData.Id))
                .Bind(ListStatusItem.TitleProperty, nameof(JobListItemData.JobNumber))
                .Bind(ListStatusItem.DetailTextProperty, nameof(JobListItemData.Address))
                .Bind(
                    property: ListStatusItem.StatusBadgePropertiesProperty,
                    path: nameof(JobListItemData.Status),
                    convert: (JobStatusData source) =>
                    {
                        var status = new StatusBadgeProperties();

                        // A null status gives a badge with default properties instead of reading
                        // Description or Color from null.
                        if (source is null) return status;

                        status.Text = source.Description;
                        // The status color arrives as an int. It is turned into an SKColor and
                        // then into a MAUI Color for the badge.
                        status.Color = StyleHelper.FromColorAsIntToSKColor(source.Color).ToMauiColor();

                        return status;
                    })
            };
        })
    }
    .Fill()
    .Bind(ItemsView<Cell>.ItemsSourceProperty, nameof(ViewModel.Jobs), source: ViewModel)
    .Bind(ListView.IsRefreshingProperty, nameof(ViewModel.IsLoading), source: ViewModel);

    async Task ItemTapped(JobListItemData jobListItem)
    {
        // The job's Id is published first, then the view closes with the same slide transition the
        // Done button uses.
        _messagingService.Send(new MapJobSelectedMessage() { Id = jobListItem.Id });

        await ViewModel.CloseViewAsync(TransitionAnimation.Slide);
    }

    void OnFilterTabChanged(object selectedFilter)
    {
        // Any argument that is not a JobListFilter, including null, is ignored and leaves the
        // current filter unchanged.
        if (selectedFilter is not JobListFilter filter) return;

        ViewModel.Filter = filter;
    }
}
