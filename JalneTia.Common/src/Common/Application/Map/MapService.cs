/*
 * Supplies the map screen with job and staff pins, text search over locally held staff and jobs,
 * and saved map settings. Job pins come from a single page of up to 200 of the current staff
 * member's jobs under a list filter. Staff pins come from the staff location service. Both kinds
 * of pin drop entries without coordinates. Staff pins and staff search return empty lists when the
 * role cannot track staff. Settings are stored in shared preferences under the MapSettingsData
 * type name. Loading replaces a saved AllActive filter for users who cannot dispatch jobs.
 */
using Mellatra.Core.Application.GeoLocation.Helpers;
using Mellatra.Core.Application.Jobs.Enumerations;
using Mellatra.Core.Application.Jobs.Interfaces;
using Mellatra.Core.Application.Jobs.Models;
using Mellatra.Core.Application.Map.Models;
using Mellatra.Core.Application.StaffMembers.Interfaces;
using Mellatra.Core.Application.StaffMembers.Models;
using Mellatra.Core.Data.Repositories.Jobs.Request;
using Mellatra.Core.Infrastructure.SharedPreferences.Interfaces;
using JalneTia.Common.Application.Map.Interfaces;
using Exception = System.Exception;

namespace JalneTia.Common.Application.Map;

public class MapService : IMapService
{
    private readonly IDomainContext _domainContext;
    private readonly IJobService _jobService;
    private readonly IRolePermissionService _rolePermissionService;
    private readonly IStaffMemberService _staffMemberService;
    private readonly ISharedPreferencesService _sharedPreferencesService;

    private const int JobListPageIndex = 0;
    /// <summary>
    /// Only the first page is requested, so matching jobs beyond the first 200 get no pin.
    /// </summary>
    private const int JobListPageSize = 200;
    /// <summary>
    /// Highlight colour used in GetJobMapPin when a job has no status.
    /// </summary>
    private const int DefaultJobStatusColor = -2139062017;
    private const JobListFilter DefaultJobListFilter = JobListFilter.MyToday;

    public MapService(IDomainContext domainContext, IJobService jobService, IRolePermissionService rolePermissionService, IStaffMemberService staffMemberService, ISharedPreferencesService sharedPreferencesService)
    {
        _domainContext = domainContext;
        _jobService = jobService;
        _rolePermissionService = rolePermissionService;
        _staffMemberService = staffMemberService;
        _sharedPreferencesService = sharedPreferencesService;
    }

    public async Task<List<MapPinData>> GetJobMapPinsAsync(JobListFilter filter = DefaultJobListFilter)
    {
        var mapPinItems = new List<MapPinData>();
        var jobs = await GetJobs(filter);

        // A null or empty job list gives an empty list, never null.
        if (jobs is null || !jobs.Any())
            return mapPinItems;

        mapPinItems.AddRange(
            jobs
                .Where(j => CoordinatesHelper.HasValue(j.Location))
                .Select(job => new MapPinData
                {
                    Position = new Mellatra.Core.Application.GeoLocation.Models.Coordinates
                    {
                        Latitude = job.Location.Latitude, 
                        Longitude = job.Location.Longitude
                    },
                    MapData = new JobMapData
                    {
                        Id = job.Id,
                        JobNumber = job.JobNumber,
                        Status = job.Status,
                        Address = job.Address
                    }
                })
        );

        return mapPinItems;
    }

    public async Task<List<MapPinData>> GetStaffMemberMapPinsAsync()
    {
        var mapPinItems = new List<MapPinData>();
        // The permission check comes before the location request, so users without tracking rights
        // cause no call to the staff service.
        if (!_rolePermissionService.CanTrackStaff())
            return mapPinItems;

        var staffMemberLocations = await _staffMemberService.GetStaffMemberLocationsAsync();
        if (staffMemberLocations is null || !staffMemberLocations.Any())
            return mapPinItems;

        // The current user's own location is left out of the staff pins.
        var currentStaffMemberId = AppContext.Current.StaffMember.Id;
        mapPinItems.AddRange(staffMemberLocations
            .Where(sm => CoordinatesHelper.HasValue(sm.Location) && sm.Id != currentStaffMemberId)
            .Select(staffMember =>
                new MapPinData
                {
                    Position = new Mellatra.Core.Application.GeoLocation.Models.Coordinates
                    {
                        Latitude = staffMember.Location.Latitude, 
                        Longitude = staffMember.Location.Longitude
                    },
                    MapData = new StaffMemberMapData
                    {
                        Id = staffMember.Id,
                        Name = staffMember.FullName
                    }
                }));

        return mapPinItems;
    }

    /// <summary>
    /// Always limited to the current staff member's jobs; returns null when the job service gives
    /// no response.
    /// </summary>
    private async Task<IEnumerable<JobListItemData>> GetJobs(JobListFilter jobListFilter)
    {
        var jobParams = new GetJobListRequest
        {
            Filter = jobListFilter,
            PageIndex = JobListPageIndex,
            PageSize = JobListPageSize,
            StaffMemberIds = new[] { AppContext.Current.StaffMember.Id },
        };
        var jobResponse = await _jobService.GetJobs(jobParams);

        return jobResponse?.DataCollections;
    }

    public List<StaffMemberEntity> SearchStaffMembers(string searchText)
    {
        if (!_rolePermissionService.CanTrackStaff())
            return new List<StaffMemberEntity>();

        // Case-insensitive substring match in the current culture; an empty searchText matches
        // every staff member.
        return _domainContext.StaffMembers
            .Where(sm => sm.FullName.Contains(searchText, StringComparison.CurrentCultureIgnoreCase))
            .ToList();
    }

    public List<JobEntity> SearchJobs(string searchText)
    {
        // Matches on job number, site address (skipped when null) or customer name; unlike staff
        // search, no permission check applies.
        return _domainContext.Jobs
            .Where(j =>
                j.JobNumber.Contains(searchText, StringComparison.CurrentCultureIgnoreCase) ||
                (j.SiteAddress != null && j.SiteAddress.Contains(searchText, StringComparison.CurrentCultureIgnoreCase)) ||
                j.Customer.CustomerName.Contains(searchText, StringComparison.CurrentCultureIgnoreCase))
            .ToList();
    }

    public MapPinData GetJobMapPin(Guid id)
    {
        var job = _domainContext.Jobs.FirstOrDefault(j => j.Id == id);
        // Null when the job isn't in the domain context or has no geo address.
        if (job?.GeoAddress is null)
            return null;

        var address = job.GeoAddress.FormattedAddress;

        var jobMapData = new JobMapData
        {
            Id = job.Id,
            JobNumber = job.JobNumber,
            Status = new JobStatusData
            {
                Id = job.JobStatusId,
                Description = job.JobStatus?.Description ?? string.Empty,
                Color = job.JobStatus?.HighlightColourAsInt ?? DefaultJobStatusColor
            },
            Address = address
        };

        // Coordinates come from job.Location, while GeoAddress supplies only the address text.
        var position = new Mellatra.Core.Application.GeoLocation.Models.Coordinates
        {
            Latitude = job.Location.Latitude, 
            Longitude = job.Location.Longitude
        };

        return new MapPinData
        {
            Position = position,
            MapData = jobMapData
        };
    }

    public MapSettingsData LoadMapSettingsData()
    {
        // Null when nothing has been saved, and the null is returned as is.
        var mapSettingsData = _sharedPreferencesService.Get<MapSettingsData>(nameof(MapSettingsData));

        // A saved AllActive filter falls back to the default for users who can no longer
        // dispatch jobs; this changes only the returned object, not the stored settings.
        if (!_rolePermissionService.CanDispatchJobs() && mapSettingsData is not null && mapSettingsData.JobListFilter == JobListFilter.AllActive)
        {
            mapSettingsData.JobListFilter = DefaultJobListFilter;
        }

        return mapSettingsData;
    }

    public void SaveMapSettingsData(MapSettingsData mapSettingsData)
    {
        // Stored under the same key that LoadMapSettingsData reads, so a saved AllActive filter
        // stays in storage even if it is replaced on load.
        _sharedPreferencesService.Set(nameof(MapSettingsData), mapSettingsData);
    }
}
