using System.Collections;
using JalneTia.Common.Application.Map.Interfaces;
using Mellatra.Core.Application.GeoLocation.Models;
using Mellatra.Core.Application.Jobs.Enumerations;
using Mellatra.Core.Application.Map.Messages;
using Mellatra.Core.Application.Map.Models;
using Mellatra.Core.Application.Messaging.Interfaces;
using Mellatra.Core.Application.Navigation.Enumerations;

namespace JalneTia;

/// <summary>
/// Drives the map screen: job and staff pins from the map service under the saved job filter, the
/// address pins picked through search, and opening a job or starting one at an address.
/// </summary>
public class MapV2ViewModel : BaseMenuViewModel
{
    private readonly IMapService _mapService;
    private readonly IMessagingService _messagingService;
    private readonly IRolePermissionService _rolePermissionService;
    private JobListFilter _jobFilter = JobListFilter.MyToday;
    private IMapData _selectedMapData;

    public MapV2ViewModel(IMapService mapService, IMessagingService messagingService, IPageNavigationService pageNavigationService, IRolePermissionService rolePermissionService)
        : base(pageNavigationService)
    {
        _mapService = mapService;
        _messagingService = messagingService;
        _rolePermissionService = rolePermissionService;
    }

    public override PageNavigationKey? NavigationKey => PageNavigationKey.Map;

    public FastObservableCollection<MapPinData> MapPinItems { get; } = new FastObservableCollection<MapPinData>();

    /// <summary>
    /// Changing the filter reloads the job pins; LoadMapSettingsData restores it without a reload.
    /// </summary>
    public JobListFilter JobFilter
    {
        get => _jobFilter;
        set
        {
            if (!SetProperty(ref _jobFilter, value))
                return;
            _ = GetMapPinsAsync();
        }
    }

    public IMapData SelectedMapData
    {
        get => _selectedMapData;
        set => SetProperty(ref _selectedMapData, value);
    }

    public bool CanTrackStaff => _rolePermissionService.CanTrackStaff();

    public Guid CurrentStaffMemberId => AppContext.Current.StaffMember?.Id ?? Guid.Empty;

    #region Settings

    public void LoadMapSettingsData()
    {
        // No saved settings keep the default filter.
        var settings = _mapService.LoadMapSettingsData();
        if (settings == null)
            return;

        _jobFilter = settings.JobListFilter;
        RaisePropertyChanged(nameof(JobFilter));
    }

    public void SaveMapSettingsData() =>
        _mapService.SaveMapSettingsData(new MapSettingsData { JobListFilter = JobFilter });

    #endregion

    #region Pins

    /// <summary>
    /// Job and staff pins are loaded together and replace the old ones; address pins picked
    /// through search are kept.
    /// </summary>
    public async Task GetMapPinsAsync()
    {
        IsLoading = true;
        try
        {
            var jobPins = _mapService.GetJobMapPinsAsync(JobFilter);
            var staffMemberPins = _mapService.GetStaffMemberMapPinsAsync();
            await Task.WhenAll(jobPins, staffMemberPins);

            var addressPins = MapPinItems.Where(p => p.MapData is AddressMapData).ToList();
            MapPinItems.Fill(addressPins.Concat(jobPins.Result).Concat(staffMemberPins.Result));
        }
        finally
        {
            IsLoading = false;
        }
    }

    public MapPinData GetJobPin(Guid id) =>
        MapPinItems.FirstOrDefault(p => p.MapData is JobMapData job && job.Id == id);

    public MapPinData GetStaffMemberPin(Guid id) =>
        MapPinItems.FirstOrDefault(p => p.MapData is StaffMemberMapData staffMember && staffMember.Id == id);

    public MapPinData GetAddressPin(string address) =>
        MapPinItems.FirstOrDefault(p => p.MapData is AddressMapData addressData && addressData.Address == address);

    /// <summary>
    /// Replaces the job's pin with one built from the domain context; a job that no longer has a
    /// location loses its pin.
    /// </summary>
    public void UpdateJobPin(Guid jobId)
    {
        var oldPin = GetJobPin(jobId);
        if (oldPin != null)
            MapPinItems.Remove(oldPin);

        var pin = _mapService.GetJobMapPin(jobId);
        if (pin != null)
            MapPinItems.Add(pin);
    }

    #endregion

    #region Jobs

    /// <summary>
    /// A job not loaded locally is attached with only its Id, so the detail screen can load it.
    /// </summary>
    public async Task OpenJobAsync(Guid id)
    {
        var job = MellatraDomainContext.Default.Jobs.FirstOrDefault(j => j.Id == id);
        if (job == null)
        {
            job = new JobEntity { Id = id };
            MellatraDomainContext.Default.Jobs.Attach(job);
        }

        var viewModel = JobDetailFactory.CreateInstance(Workspace, new FastObservableCollection<JobEntity>(), null);
        await viewModel.Edit(job);
    }

    public async Task CreateJobAtAddressAsync(string address, Coordinates position)
    {
        if (AlertIfCurrentCompanySubscriptionOverdue())
            return;

        var geoAddress = new GeoAddress
        {
            FormattedAddress = address,
            Location = position == null ? null : new GeoLocation(position.Latitude, position.Longitude)
        };

        var viewModel = JobDetailFactory.CreateInstance(Workspace, new FastObservableCollection<JobEntity>(), null);
        await viewModel.AddNewAtAddress(geoAddress);
    }

    #endregion

    #region Search

    /// <summary>
    /// Searches addresses, staff members and jobs; the chosen item is shown on the map through the
    /// map messages.
    /// </summary>
    public void OpenSearchAsync()
    {
        var viewModel = new MapSearchViewModel(Workspace);
        viewModel.BeginSelectItem(SearchMap, OnSearchItemSelected);
        SendAnalyticsEvent(new AnalyticsEvent { Category = "Map", Label = "Search", Action = "Click" });
    }

    private async void SearchMap(string searchText, Action<IEnumerable> callback)
    {
        searchText = searchText?.Trim() ?? "";
        if (searchText == "")
        {
            callback(new List<object>());
            return;
        }

        var results = new List<object>();
        results.AddRange(await SearchRequests.SearchForAddress(searchText) ?? new List<GeoAddress>());
        results.AddRange(_mapService.SearchStaffMembers(searchText));
        results.AddRange(_mapService.SearchJobs(searchText));
        callback(results);
    }

    private async void OnSearchItemSelected(object selectedItem)
    {
        switch (selectedItem)
        {
            case StaffMemberEntity staffMember:
                _messagingService.Send(new MapStaffMemberSelectedMessage { Id = staffMember.Id, FullName = staffMember.FullName });
                break;
            case JobEntity job:
                // A job outside the current filter gets its pin added so it can be shown.
                if (GetJobPin(job.Id) == null)
                    UpdateJobPin(job.Id);
                _messagingService.Send(new MapJobSelectedMessage { Id = job.Id });
                break;
            case GeoAddress geoAddress:
                await SelectAddressAsync(geoAddress);
                break;
        }
    }

    /// <summary>
    /// The address is refreshed from its place first; one that comes back without a location is
    /// dropped.
    /// </summary>
    private async Task SelectAddressAsync(GeoAddress geoAddress)
    {
        var address = await geoAddress.GetUpdatedGeoAddress();
        if (address?.Location == null)
            return;

        var position = new Coordinates { Latitude = address.Location.Latitude, Longitude = address.Location.Longitude };
        if (GetAddressPin(address.FormattedAddress) == null)
        {
            MapPinItems.Add(new MapPinData
            {
                Position = position,
                MapData = new AddressMapData { Address = address.FormattedAddress, Position = position }
            });
        }

        _messagingService.Send(new MapAddressSelectedMessage { Address = address.FormattedAddress, Position = position });
    }

    #endregion
}
