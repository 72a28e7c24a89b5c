/*
 * Builds a page that lists staff members with their location-update status and hands a tapped
 * person back through the messaging service. The layout is built once in the constructor and bound
 * to the view model, and each appearance reloads the list through RefreshAsync. IsLoading drives
 * the pull-to-refresh spinner. Rows with no LastUpdated value show the plain text color and an
 * offline label; rows with a value show the Blueprint color and a relative date and time. Tapping
 * a row sends a MapStaffMemberSelectedMessage with Id and FullName, then closes the view.
 */
using CommunityToolkit.Maui.Markup;
using CommunityToolkit.Mvvm.Input;
using JalneTia.Common.Views.Common.Controls.Modern;
using Mellatra.Core.Application.Map.Messages;
using Mellatra.Core.Application.Messaging.Interfaces;
using Mellatra.Core.Application.StaffMembers.Models;

namespace JalneTia;

public class MapStaffMemberListView : MauiView<MapStaffMemberListViewModel>
{
    readonly IMessagingService _messagingService;

    public MapStaffMemberListView(MapStaffMemberListViewModel viewModel) : base(viewModel)
    {
        _messagingService = AppContext.GetService<IMessagingService>();
        BindingContext = viewModel;

        Content = Render();
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // Runs on every appearance, so the update times shown are reloaded each time the page
        // comes back.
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
        Title = AppStrings.MapStaffMemberListTitle,
        BottomBorderVisible = true,
        BackgroundColor = StyleHelper.NavigationBackgroundColor,
        TitleTextColor = StyleHelper.TextColor,

        Children =
        {
            new ToolbarButton
            {
                // Done closes the view without sending a selection. The button sits in column 2 of
                // the bar with a 12 unit right margin.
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

    View RenderBody() => new CustomListView()
    {
        HasUnevenRows = true,

        IsPullToRefreshEnabled = true,

        RefreshCommand = new AsyncRelayCommand(async () => await ViewModel.RefreshAsync()),

        TapItemCommand = new AsyncRelayCommand<StaffMemberLocationData>(ItemTapped),

        ItemTemplate = new DataTemplate(() =>
        {
            // Title color and detail text are both derived from LastUpdated. A null value gives
            // the plain text color and the Offline label, and any value gives the Blueprint color
            // and a formatted time.
            return new ViewCell
            {
                View = new ListStatusItem
                {
                }.Bind(ListStatusItem.KeyProperty, nameof(StaffMemberLocationData.Id))
                .Bind(ListStatusItem.TitleProperty, nameof(StaffMemberLocationData.FullName))
                .Bind(
                    property: ListStatusItem.TitleColorProperty,
                    path: nameof(StaffMemberLocationData.LastUpdated),
                    convert: (DateTime? lastUpdated) => lastUpdated.HasValue ? StyleHelper.Blueprint : StyleHelper.TextColor)
                .Bind(
                    property: ListStatusItem.DetailTextProperty,
                    path: nameof(StaffMemberLocationData.LastUpdated),
                    convert: (DateTime? lastUpdated) => GetLastUpdatedString(lastUpdated))
            };
        })
    }
    .Fill()
    .Bind(ItemsView<Cell>.ItemsSourceProperty, nameof(ViewModel.StaffMembers), source: ViewModel)
    .Bind(ListView.IsRefreshingProperty, nameof(ViewModel.IsLoading), source: ViewModel);

    string GetLastUpdatedString(DateTime? lastUpdated)
    {
        // Null means no known update and is shown as the Offline string.
        if (lastUpdated is null) return AppStrings.Offline;

        // The value is converted with the app's UTCDateTimeToDatabaseDateTime before formatting.
        // The format string then receives the relative date first and the time second.
        var databaseDateTime = AppContext.Current.UTCDateTimeToDatabaseDateTime(lastUpdated.Value);
        return string.Format(
            AppStrings.MapStaffMemberListItemStatus,
            DateTimeHelper.FormatRelativeDateTime(databaseDateTime, false, false),
            DateTimeHelper.FormatTime(databaseDateTime));
    }

    async Task ItemTapped(StaffMemberLocationData staffMemberItem)
    {
        // FullName travels with Id, so the receiver also gets the name. The message is sent before
        // the view closes.
        _messagingService.Send(new MapStaffMemberSelectedMessage() { Id = staffMemberItem.Id, FullName = staffMemberItem.FullName });

        await ViewModel.CloseViewAsync(TransitionAnimation.Slide);
    }
}
