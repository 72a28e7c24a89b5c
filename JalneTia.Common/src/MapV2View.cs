/*
 * Shows a map page built in code and bound to MapV2ViewModel. It has a navigation bar, a
 * three-button toolbar, the map itself, and overlaid map-type, current-location and loading
 * controls. On first appearance it loads saved map settings, centers on the device's last known
 * location and loads pins. If no location is known, it fits all pins into view instead. Tapping a
 * pin adds a type-specific action bar over the map and records that pin as the view model's
 * selected data; tapping the map removes the bar. Messages from the job, staff and search pages
 * move the map to a chosen pin and open its bar; they are subscribed in the constructor and
 * released on dispose.
 */
using CommunityToolkit.Maui.Markup;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls.Maps;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Maps;
using Microsoft.Maui.Media;
using Microsoft.Maui.Storage;
using JalneTia.Common.Application.Map.Interfaces;
using JalneTia.Common.Pages.Map.MapActionBar;
using JalneTia.Common.Pages.Map.MapToolbar;
using JalneTia.Common.Presentation.Components.Map;
using JalneTia.Common.Views.Common.Controls.Modern;
using Mellatra.Core.Application.GeoLocation;
using Mellatra.Core.Application.GeoLocation.Helpers;
using Mellatra.Core.Application.GeoLocation.Models;
using Mellatra.Core.Application.Map.Enumerations;
using Mellatra.Core.Application.Map.Messages;
using Mellatra.Core.Application.Map.Models;
using Mellatra.Core.Application.Jobs.Enumerations;
using Mellatra.Core.Application.Messaging.Interfaces;
using Mellatra.Core.Application.Messaging.Models.Jobs;
using Mellatra.Core.Application.SystemOptions.Interfaces;
using Mellatra.Core.Presentation.UserInterfaces.Dialogs.Interfaces;

namespace JalneTia;

public class MapV2View : MauiView<MapV2ViewModel>
{
    // DEPENDENCIES
    private readonly IDialogService _dialogService;
    private readonly IGeoLocationService _geoLocationService;
    private readonly IMapPinService _mapPinService;
    private readonly IMessagingService _messagingService;
    private readonly IPageNavigationService _pageNavigationService;
    private readonly ISystemOptionsService _systemOptionsService;
    
    // CONSTANTS
    private const double DEFAULT_ZOOM = .2;
    /// <summary>
    /// Each zoom value is passed to CreateMapSpan as both the latitude and longitude span in
    /// degrees, so a smaller number shows a smaller area. COUNTRY_ZOOM covers ten degrees for the
    /// country view. DEFAULT_ZOOM covers about 0.2 degrees (roughly 22 km of latitude) around the
    /// device. PIN_ZOOM covers 0.05 degrees (about 5.5 km) around a selected pin.
    /// </summary>
    private const double COUNTRY_ZOOM = 10;
    private const double PIN_ZOOM = .05;
    
    // COMPONENTS
    private MapComponent _map;
    /// <summary>
    /// Holds the action bar most recently passed to ShowActionBar. It stays referenced after
    /// removal, so ClearActionBar checks its parent to know whether it is still on screen.
    /// </summary>
    private View _actionBar;
    
    // TRACKERS
    private bool _isFirstLoad = true;
    
    #region CONSTRUCTOR

    /// <summary>
    /// Services are resolved before rendering because Render reaches GetDefaultLocation, which
    /// reads the system options service.
    /// </summary>
    public MapV2View(MapV2ViewModel viewModel) : base(viewModel)
    {
        // DEPENDENCIES
        _dialogService = AppContext.GetService<IDialogService>();
        _geoLocationService = AppContext.GetService<IGeoLocationService>();
        _mapPinService = AppContext.GetService<IMapPinService>();
        _messagingService = AppContext.GetService<IMessagingService>();
        _pageNavigationService = AppContext.GetService<IPageNavigationService>();
        _systemOptionsService = AppContext.GetService<ISystemOptionsService>();
        
        // RENDERING
        BindingContext = viewModel;
        // Listeners are attached only after the content exists, since their handlers act on _map
        // and on the grid that Render returns.
        Content = Render();
        
        // LISTENERS
        SetupListeners();
    }

    #endregion CONSTRUCTOR

    #region RENDERING
    
    // This is the main view.
    private View Render() =>
        new Grid
        {
            RowDefinitions =
            [
                new RowDefinition{ Height = GridLength.Auto },
                new RowDefinition{ Height = GridLength.Auto },
                new RowDefinition{ Height = GridLength.Star }
            ],
            ColumnDefinitions = [new ColumnDefinition{ Width = GridLength.Star }],
            Children =
            {
                RenderNavigationBar().Row(0),
                RenderToolbar().Row(1),
                RenderMap().Row(2),
                RenderMapOptions().Row(2),
                RenderLoading().Row(2)
            }
        };
    
    // This is the app's navigation bar
    private View RenderNavigationBar() =>
        new Toolbar
            {
                Title = AppStrings.MapNavCaption,
                Type = Toolbar.ToolbarType.Light,
                TitleTextColor = StyleHelper.TextColor,
                BackgroundColor = StyleHelper.NavigationBackgroundColor,
                RightButtonVisible = false,
                LeftButtonCommand = new AsyncRelayCommand(async _ => await ViewModel.CloseViewAsync(TransitionAnimation.Slide))
            }
            .FillHorizontal()
            .Bind(Toolbar.LeftButtonVisibleProperty, nameof(ViewModel.CanGoBack), source: ViewModel);
    
    // This is the map page's toolbar where subpages can be accessed.
    private View RenderToolbar() =>
        new Grid
        {
            RowDefinitions =
            [
                new RowDefinition { Height = GridLength.Star },
                new RowDefinition { Height = GridLength.Auto }
            ],
            Children =
            {
                new Grid
                {
                    ColumnSpacing = 6,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Star }
                    },
                    RowDefinitions = { new RowDefinition { Height = GridLength.Auto } },
                    Children =
                    {
                        new MapToolbarButton
                            {
                                // The Jobs button gets the dark Blueprint fill and light text
                                // while the filter is AllActive, MyActive or MyToday. It gets
                                // Aluminium with normal text for MyNew or any other value, so it
                                // follows the filter set through OnJobFilterChanged.
                                Text = AppStrings.Jobs,
                                Glyph = "\uF1DE",
                                Command = new AsyncRelayCommand(async _ => await OpenJobListAsync()),
                            }
                            .Bind(VisualElement.BackgroundColorProperty, nameof(ViewModel.JobFilter),
                                convert: (JobListFilter filter) => filter switch
                                {
                                    JobListFilter.AllActive => StyleHelper.Blueprint,
                                    JobListFilter.MyActive => StyleHelper.Blueprint,
                                    JobListFilter.MyToday => StyleHelper.Blueprint,
                                    JobListFilter.MyNew => StyleHelper.Aluminium,
                                    _ => StyleHelper.Aluminium,
                                },
                                source: ViewModel)
                            .Column(0)
                            .Bind(Button.TextColorProperty, nameof(ViewModel.JobFilter),
                                convert: (JobListFilter filter) => filter switch
                                {
                                    JobListFilter.AllActive => StyleHelper.TextColorOnDark,
                                    JobListFilter.MyActive => StyleHelper.TextColorOnDark,
                                    JobListFilter.MyToday => StyleHelper.TextColorOnDark,
                                    JobListFilter.MyNew => StyleHelper.TextColor,
                                    _ => StyleHelper.TextColor,
                                },
                                source: ViewModel),
                        new MapToolbarButton
                            {
                                Glyph = "\uE533",
                                Text = AppStrings.Staff,
                                Command = new AsyncRelayCommand(async _ => await OpenStaffMemberListAsync())
                            }
                            .Bind(IsEnabledProperty, nameof(ViewModel.CanTrackStaff), source: ViewModel)
                            .Column(1),
                        new MapToolbarButton
                            {
                                Glyph = "\uF002",
                                Text = AppStrings.Search,
                                Command = new RelayCommand(ViewModel.OpenSearchAsync)
                            }
                            .Column(2)
                    }
                }
                .Row(0)
                .Padding(8, 4),
                new BoxView()
                    .Fill()
                    .BackgroundColor(StyleHelper.Aluminium)
                    .Height(1)
                    .Row(1)
            }
        }
        .Fill()
        .BackgroundColor(StyleHelper.White);
    
    // This is the map component.
    private View RenderMap()
    {
        // _map must be assigned here before RenderMapOptions runs, because that control binds its
        // icon with _map as source; the Children initializer calls the render methods in order.
        // The ItemsSource binding names no source, so it resolves against the page's binding
        // context, the view model.
        _map = new MapComponent(GetDefaultLocation())
            {
                PinTapCommand = new RelayCommand<IMapData>(OnPinTapped)
            }
            .Fill()
            .Bind(Microsoft.Maui.Controls.Maps.Map.ItemsSourceProperty, nameof(ViewModel.MapPinItems));
        
        // A tap on the map area closes any open action bar, while pin taps reach OnPinTapped
        // through PinTapCommand.
        _map.MapClicked += OnMapTapped;
        
        return _map;
    }
    
    // These are the map type and current location buttons
    private View RenderMapOptions() =>
        new Border
        {
            BackgroundColor = StyleHelper.Paper,
            StrokeShape = new RoundRectangle { CornerRadius = 10 },
            StrokeThickness = 0,
            Shadow = new Shadow
            {
                Brush = StyleHelper.Coal,
                Offset = new Point(0, 0),
                Opacity = 0.2f,
                Radius = 8
            },
            Content = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = 44 },
                    new RowDefinition { Height = 1 },
                    new RowDefinition { Height = 44 }
                },
                ColumnDefinitions = { new ColumnDefinition { Width = 44 } },
                Children =
                {
                    new Button
                        {
                            // The icon is bound to the map's MapType, so it shows one glyph for
                            // Hybrid and another for any other type each time ToggleMapType runs.
                            BackgroundColor = Colors.Transparent,
                            Command = new RelayCommand(ToggleMapType)
                        }
                        .Padding(0)
                        .Bind(Button.ImageSourceProperty, nameof(MapComponent.MapType), 
                            convert: (MapType mapType) => new FontSource
                            {
                                Glyph = mapType == MapType.Hybrid ? "\uF57C" : "\uF278",
                                GlyphColor = StyleHelper.Graphite,
                                GlyphFontFamily = FontImageSourceType.FontAwesomeSolid,
                                GlyphSize = 18
                            },
                            source: _map)
                        .Fill()
                        .Row(0),
                    new BoxView()
                        .BackgroundColor(StyleHelper.Concrete)
                        .Fill()
                        .Row(1),
                    new Button
                        {
                            BackgroundColor = Colors.Transparent,
                            ImageSource = new FontSource
                            {
                                Glyph = "\uF124",
                                GlyphColor = StyleHelper.Graphite,
                                GlyphFontFamily = FontImageSourceType.FontAwesomeLight,
                                GlyphSize = 18
                            },
                            Command = new AsyncRelayCommand(async _ => await MoveToCurrentLocation())
                        }
                        .Padding(0)
                        .Fill()
                        .Row(2),
                }
            }
        }
        .End()
        .Top()
        .Margin(12);
    
    // This is the loading indicator
    private View RenderLoading() =>
        new Border
            {
                StrokeShape = new RoundRectangle { CornerRadius = 15 },
                StrokeThickness = 0,
                Shadow = new Shadow
                {
                    Brush = StyleHelper.Coal,
                    Offset = new Point(0, 0),
                    Opacity = 0.2f,
                    Radius = 8
                },
                Content = new ContentView
                {
                    Content = new ActivityIndicator
                        {
                            HorizontalOptions = LayoutOptions.Center,
                            VerticalOptions = LayoutOptions.Center,
                            Color = StyleHelper.Graphite
                        }
                        .Bind(ActivityIndicator.IsRunningProperty, nameof(ViewModel.IsLoading), source: ViewModel)
                }
            }
            .Padding(2)
            .Margin(12)
            .Top()
            .CenterHorizontal()
            .Size(30, 30)
            .BackgroundColor(StyleHelper.Paper)
            .Bind(VisualElement.IsVisibleProperty, nameof(ViewModel.IsLoading), source: ViewModel);

    #endregion RENDERING
    
    #region LOCATION METHODS
    
    /// <summary>
    /// Reads the configured country id from system options by waiting on the task's result, and
    /// uses 0 when the options, their data or the id is missing. CoordinatesHelper turns the id
    /// into coordinates, which CreateMapSpan wraps in a ten-degree span, or null when they hold no
    /// value.
    /// </summary>
    private MapSpan GetDefaultLocation()
    {
        var countryId = _systemOptionsService.GetSystemOptionsAsync().Result?.Data?.CountryId;
        var coordinates = CoordinatesHelper.GetDefaultCoordinates(countryId ?? 0);
        
        return CreateMapSpan(coordinates, COUNTRY_ZOOM);
    }
    
    /// <summary>
    /// The start-up sequence runs in this order: load settings, move the map to the device
    /// location, then fetch pins. The location is looked up again afterwards to decide whether
    /// ZoomMapToPins must set the region instead.
    /// </summary>
    protected override async void OnAppearing()
    {
        base.OnAppearing();
        
        // The property is set; otherwise, devices without a location service would still call
        // the location request.
        if (!_isFirstLoad)
            return;
        
        ViewModel.LoadMapSettingsData();
        await MoveToCurrentLocation();
        await ViewModel.GetMapPinsAsync();
        
        // If the data pins are successfully initialized, but the location pin is not, pin data would
        // zoom to all available data pin to initialize the map region.
        if (!(await _geoLocationService.GetLastKnownLocationAsync()).HasValue())
            ZoomMapToPins();
        
        // Set only after the whole sequence finishes, so a later reappearance returns early above.
        _isFirstLoad = false;
    }

    /// <summary>
    /// Fits the pins into view by centering on their average position and using the distance to the
    /// farthest pin as the radius. Nothing moves when no center can be computed, for example when
    /// there are no pins.
    /// </summary>
    private void ZoomMapToPins()
    {
        var centerPosition = GetCenterPositionFromPins();
        
        if (centerPosition == null)
            return;
        
        var maximumDistance = GetMaximumDistanceFromCenter(centerPosition);
        var mapRegion = MapSpan.FromCenterAndRadius(centerPosition, maximumDistance);
        
        _map.MoveToRegion(mapRegion);
    }

    /// <summary>
    /// Scans the pins for the greatest distance from the center, starting from zero and skipping
    /// positions without a value. Example: pins 1 km and 3 km from the center give a 3 km radius,
    /// so the region from FromCenterAndRadius reaches the farther pin.
    /// </summary>
    private Distance GetMaximumDistanceFromCenter(Location centerPosition)
    {
        var maximumDistance = new Distance(0);

        foreach (var coordinate in ViewModel.MapPinItems.Select(p => p.Position))
        {
            if (!coordinate.HasValue()) 
                continue;
                
            var position = new Location(coordinate.Latitude, coordinate.Longitude);
            var distance = Distance.BetweenPositions(centerPosition, position);
            
            if (distance.Meters <= maximumDistance.Meters) 
                continue;
            
            maximumDistance = distance;
        }
        
        return maximumDistance;
    }

    /// <summary>
    /// Averages latitudes and longitudes separately: pins at (10, 20) and (12, 24) give a center of
    /// (11, 22). An empty pin list yields null.
    /// </summary>
    private Location GetCenterPositionFromPins()
    {
        if (ViewModel.MapPinItems?.Count == 0)
            return null;

        var latitudeSum = ViewModel.MapPinItems.Sum(pin => pin.Position?.Latitude);
        var longitudeSum = ViewModel.MapPinItems.Sum(pin => pin.Position?.Longitude);

        if (!latitudeSum.HasValue || !longitudeSum.HasValue)
            return null;

        var coordinates = new Coordinates
        {
            Latitude = latitudeSum.Value / ViewModel.MapPinItems.Count,
            Longitude = longitudeSum.Value / ViewModel.MapPinItems.Count
        };

        // Yields null when the averaged coordinates hold no value, as decided by
        // CreatePositionFromCoordinate.
        return CreatePositionFromCoordinate(coordinates);
    }

    #endregion LOCATION METHODS
    
    #region MAP PIN ACTION BAR METHODS

    /// <summary>
    /// The view model's result tells MAUI whether the back press was handled; true stops the
    /// default back navigation.
    /// </summary>
    protected override bool OnBackButtonPressed() =>
        ViewModel.NavigateBack();
    
    /// <summary>
    /// Uses the last known device location rather than requesting a new fix, and does nothing when
    /// none is stored. A found location is shown at DEFAULT_ZOOM, and MoveToLocation closes any
    /// open action bar.
    /// </summary>
    private async Task MoveToCurrentLocation()
    {
        var location = await _geoLocationService.GetLastKnownLocationAsync();
        
        if (location == null)
            return;
        
        MoveToLocation(location, DEFAULT_ZOOM);
    }

    /// <summary>
    /// Builds a square span around the coordinates, using zoom as both the latitude and the
    /// longitude degrees. Returns null instead of a span when the coordinates hold no value, which
    /// MoveToLocation treats as nothing to show.
    /// </summary>
    private static MapSpan CreateMapSpan(Coordinates coordinates, double zoom)
    {
        var position = CreatePositionFromCoordinate(coordinates);
        
        return position == null ? null : new MapSpan(position, zoom, zoom);
    }
    
    /// <summary>
    /// Converts the app's Coordinates model to a MAUI Location, or to null when HasValue reports no
    /// usable value.
    /// </summary>
    private static Location CreatePositionFromCoordinate(Coordinates coordinates) =>
        !coordinates.HasValue() ? null : new Location(coordinates.Latitude, coordinates.Longitude);

    private void OnMapTapped(object sender, MapClickedEventArgs e) =>
        ClearActionBar();
    
    /// <summary>
    /// Chooses the action bar by the runtime type of the tapped data: job, staff member or address.
    /// Any other type returns before ShowActionBar, so whatever bar was open stays on screen.
    /// </summary>
    private void OnPinTapped(IMapData parameter)
    {
        var actionBar = parameter switch
        {
            JobMapData job => CreateJobActionBar(job),
            StaffMemberMapData staffMember => CreateStaffMemberActionBar(staffMember),
            AddressMapData address => CreateAddressMapActionBar(address),
            _ => null
        };

        if (actionBar == null)
            return;

        ShowActionBar(actionBar, parameter);
    }

    private bool IsActionBarShowing() =>
        _actionBar is { Parent: not null, IsVisible: true };

    /// <summary>
    /// Removes the bar only while it is attached to a layout. SelectedMapData is reset only
    /// together with that removal, so it is left as it was when no bar is attached.
    /// </summary>
    private void ClearActionBar()
    {
        if (_actionBar?.Parent is not Layout parent)
            return;

        parent.Children.Remove(_actionBar);
        ViewModel.SelectedMapData = null;
    }

    /// <summary>
    /// The previous bar is taken out before the new one is added. The new bar shares row 2 with the
    /// map and is added last, so it draws above the map, the options and the loading indicator.
    /// SelectedMapData is set only if the page content is the grid built by Render.
    /// </summary>
    private void ShowActionBar(View actionBar, IMapData mapData)
    {
        ClearActionBar();

        if (Content is not Grid mapPage)
            return;

        _actionBar = actionBar
            .Column(0)
            .Row(2);
        
        mapPage.Children.Add(_actionBar);
        
        ViewModel.SelectedMapData = mapData;
    }

    /// <summary>
    /// The job bar shows a pin image colored by job status, plus the job number, address and a
    /// status badge; its command opens the job by id through the view model.
    /// </summary>
    private View CreateJobActionBar(JobMapData job)
    {
        var pinImage = GetPinImageSource(job);
        
        return new MapActionBarControlTemplate
        {
            Content = new MapActionBarJobView
            {
                PinImage = pinImage,
                Title = job.JobNumber,
                Description = job.Address,
                BadgeText = job.Status.Description,
                BadgeColor = job.Status.Color
            },
            Command = new AsyncRelayCommand(async _ => await ViewModel.OpenJobAsync(job.Id))
        };
    }
    
    /// <summary>
    /// Tapping the staff bar opens today's schedule for that staff member through
    /// OpenSchedulerForStaffMemberAsync.
    /// </summary>
    private View CreateStaffMemberActionBar(StaffMemberMapData staffMember)
    {
        var pinImage = GetPinImageSource(staffMember);
        
        return new MapActionBarControlTemplate
        {
            Content = new MapActionBarStaffMemberView
            {
                PinImage = pinImage,
                Title = staffMember.Name,
            },
            Command = new AsyncRelayCommand(async _ => await OpenSchedulerForStaffMemberAsync(staffMember.Id))
        };
    }
    
    /// <summary>
    /// Tapping the address bar starts creating a job at this address, passing both the address text
    /// and its map position.
    /// </summary>
    private View CreateAddressMapActionBar(AddressMapData addressMapData)
    {
        var pinImage = GetPinImageSource(addressMapData);
        
        return new MapActionBarControlTemplate
        {
            Content = new MapActionBarAddressView
            {
                PinImage = pinImage,
                Title = addressMapData.Address,
            },
            Command = new AsyncRelayCommand(async _ => await ViewModel.CreateJobAtAddressAsync(addressMapData.Address, addressMapData.Position))
        };
    }

    #endregion MAP PIN ACTION BAR METHODS
    
    #region LISTENERS

    /// <summary>
    /// Each subscription is keyed on this view, so TearDownListeners can remove the same five
    /// subscriptions by message type when the view is disposed.
    /// </summary>
    private void SetupListeners()
    {
        _messagingService.Subscribe<MapJobFilterChangedMessage>(this, OnJobFilterChanged);
        _messagingService.Subscribe<MapJobSelectedMessage>(this, OnJobSelected);
        _messagingService.Subscribe<MapStaffMemberSelectedMessage>(this, OnStaffMemberSelected);
        _messagingService.Subscribe<MapAddressSelectedMessage>(this, OnAddressSelected);
        _messagingService.Subscribe<JobSavedMessage>(this, OnJobSavedMessage);
    }

    private void TearDownListeners()
    {
        _messagingService.Unsubscribe<MapJobFilterChangedMessage>(this);
        _messagingService.Unsubscribe<MapJobSelectedMessage>(this);
        _messagingService.Unsubscribe<MapStaffMemberSelectedMessage>(this);
        _messagingService.Unsubscribe<MapAddressSelectedMessage>(this);
        _messagingService.Unsubscribe<JobSavedMessage>(this);
    }

    /// <summary>
    /// Applies a filter chosen on another page and saves it with the map settings; the Jobs button
    /// colors follow the new value through their binding.
    /// </summary>
    private void OnJobFilterChanged(MapJobFilterChangedMessage jobFilterChangedMessage)
    {
        ViewModel.JobFilter = jobFilterChangedMessage.Filter;
        ViewModel.SaveMapSettingsData();
    }
    
    /// <summary>
    /// A missing pin, or a position that cannot form a span, ends the handler. The move must come
    /// before OnPinTapped because MoveToLocation closes any open bar, which would otherwise remove
    /// the bar just shown.
    /// </summary>
    private async void OnJobSelected(MapJobSelectedMessage jobSelectedMessage)
    {
        // Wait for the dialog to close before showing the selection
        await Task.Delay(1000);
        
        var pin = ViewModel.GetJobPin(jobSelectedMessage.Id);
        
        if (pin == null)
            return;
        
        if (!MoveToLocation(pin.Position, PIN_ZOOM))
            return;
        
        OnPinTapped(pin.MapData);
    }

    /// <summary>
    /// After a job is saved, its pin is refreshed. If the pin is still on the map, its bar is
    /// rebuilt with the updated data; if not, the open bar is closed.
    /// </summary>
    private void OnJobSavedMessage(JobSavedMessage jobSavedMessage)
    {
        if (!jobSavedMessage.JobId.HasValue)
            return;
        
        var jobId = jobSavedMessage.JobId.Value;
            
        ViewModel.UpdateJobPin(jobId);
        
        var pin = ViewModel.GetJobPin(jobId);

        if (pin != null)
        {
            OnPinTapped(pin.MapData);
            return;
        }
            
        ClearActionBar();
    }

    /// <summary>
    /// The current user is found through the device's last known location instead of a staff pin,
    /// and no action bar opens in that case. Any other staff member without a pin gets an alert
    /// with no title, built from the offline message and their full name.
    /// </summary>
    private async void OnStaffMemberSelected(MapStaffMemberSelectedMessage staffMemberSelectedMessage)
    {
        // Wait for the dialog to close before showing the selection
        await Task.Delay(1000);
        
        // If the staff member selected is the current staff member, use the device location.
        if (staffMemberSelectedMessage.Id == ViewModel.CurrentStaffMemberId)
        {
            await MoveToCurrentLocation();
            return;
        }
        
        var pin = ViewModel.GetStaffMemberPin(staffMemberSelectedMessage.Id);

        if (pin == null)
        {
            // The staff member has no pin on the map.
            var message = string.Format(AppStrings.MapStaffMemberOfflineMessage, staffMemberSelectedMessage.FullName);
            await _dialogService.AlertAsync(null, message);
            return;
        }
        
        if (!MoveToLocation(pin.Position, PIN_ZOOM))
            return;
        
        OnPinTapped(pin.MapData);
    }
    
    /// <summary>
    /// Unlike the job and staff handlers, this one centers on the position carried by the message
    /// and uses the looked-up pin only for the action bar.
    /// </summary>
    private async void OnAddressSelected(MapAddressSelectedMessage message)
    {
        // Wait for the dialog to close before showing the selection
        await Task.Delay(1000);
        
        var pin = ViewModel.GetAddressPin(message.Address);
        
        if (pin == null)
            return;
        
        if (!MoveToLocation(message.Position, PIN_ZOOM))
            return;
        
        OnPinTapped(pin.MapData);
    }

    #endregion LISTENERS

    #region ACTION METHODS
    
    /// <summary>
    /// Returns false, leaving the map and action bar unchanged, when the coordinates are null or
    /// cannot form a span. On success it closes the current action bar before moving, and callers
    /// use the true result to decide whether to open the pin's bar.
    /// </summary>
    private bool MoveToLocation(Coordinates location, double zoom = DEFAULT_ZOOM)
    {
        if (location == null)
            return false;
        
        var mapSpan = CreateMapSpan(location, zoom);

        if (mapSpan == null)
            return false;
        
        ClearActionBar();
        _map.MoveToRegion(mapSpan);
        
        return true;
    }

    /// <summary>
    /// Switches between Street and Hybrid; any other current type, such as Satellite, becomes
    /// Street on the first toggle.
    /// </summary>
    private void ToggleMapType() =>
        _map.MapType = _map.MapType == MapType.Street ? MapType.Hybrid : MapType.Street;

    /// <summary>
    /// Opens the job list modally in the same workspace, preset to the filter currently applied on
    /// the map.
    /// </summary>
    public async Task OpenJobListAsync()
    {
        var viewModel = AppContext.GetViewModel<MapJobListViewModel>();
        viewModel.Workspace = ViewModel.Workspace;
        viewModel.Filter = ViewModel.JobFilter;
        
        await _pageNavigationService.ShowModalAsync(viewModel, TransitionAnimation.Slide);
    }
    
    public async Task OpenStaffMemberListAsync()
    {
        var viewModel = AppContext.GetViewModel<MapStaffMemberListViewModel>();
        viewModel.Workspace = ViewModel.Workspace;
        await _pageNavigationService.ShowModalAsync(viewModel, TransitionAnimation.Slide);
    }

    /// <summary>
    /// Builds a SchedulerViewModel directly for the page's workspace, passing null as its second
    /// argument, and has it open today's view for the staff member.
    /// </summary>
    public async Task OpenSchedulerForStaffMemberAsync(Guid staffMemberId)
    {
        var viewModel = new SchedulerViewModel(ViewModel.Workspace, null);
        await viewModel.OpenTodayForStaffMemberAsync(staffMemberId);
    }
    
    /// <summary>
    /// Removes the message subscriptions after the base disposal has run.
    /// </summary>
    protected override void OnDispose()
    {
        base.OnDispose();
        TearDownListeners();
    }

    #endregion ACTION METHODS

    #region HELPER METHODS
    
    /// <summary>
    /// Asks the pin service for an image path by pin kind; job pins also pass their status color,
    /// so the image depends on that color. A null or empty path gives no image.
    /// </summary>
    private ImageSource GetPinImageSource(IMapData mapData)
    {
        var path = mapData switch
        {
            JobMapData jobMapData => _mapPinService.GetPinImagePath(MapPinType.Job, jobMapData.Status.Color),
            StaffMemberMapData => _mapPinService.GetPinImagePath(MapPinType.StaffMember),
            AddressMapData => _mapPinService.GetPinImagePath(MapPinType.Address),
            _ => null
        };

        return string.IsNullOrEmpty(path) ? null : ImageSource.FromFile(path);
    }
    #endregion HELPER METHODS
}
