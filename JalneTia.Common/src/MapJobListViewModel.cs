using Mellatra.Core.Application.Jobs.Enumerations;
using Mellatra.Core.Application.Jobs.Interfaces;
using Mellatra.Core.Application.Jobs.Models;
using Mellatra.Core.Application.Map.Messages;
using Mellatra.Core.Application.Messaging.Interfaces;
using Mellatra.Core.Data.Repositories.Jobs.Request;

namespace JalneTia;

/// <summary>
/// Jobs for the map under filter tabs. A tab change is sent to the map, which saves it and reloads
/// its pins, and the list reloads for the new filter.
/// </summary>
public class MapJobListViewModel : ViewModel
{
    private readonly IJobService _jobService;
    private readonly IMessagingService _messagingService;
    private readonly IRolePermissionService _rolePermissionService;
    private JobListFilter _filter = JobListFilter.MyToday;

    /// <summary>
    /// The same single page the map reads its job pins from, so list and pins match.
    /// </summary>
    private const int JobListPageSize = 200;

    public MapJobListViewModel(IJobService jobService, IMessagingService messagingService, IRolePermissionService rolePermissionService)
    {
        _jobService = jobService;
        _messagingService = messagingService;
        _rolePermissionService = rolePermissionService;
    }

    public FastObservableCollection<JobListItemData> Jobs { get; } = new FastObservableCollection<JobListItemData>();

    public bool CanDispatchJobs => _rolePermissionService.CanDispatchJobs();

    public string JobHelpLink => SupportHelper.PageLinks.JobList;

    public JobListFilter Filter
    {
        get => _filter;
        set
        {
            if (!SetProperty(ref _filter, value))
                return;

            _messagingService.Send(new MapJobFilterChangedMessage { Filter = value });
            _ = RefreshAsync();
        }
    }

    /// <summary>
    /// A failed request leaves the list empty.
    /// </summary>
    public async Task RefreshAsync()
    {
        IsLoading = true;
        try
        {
            var request = new GetJobListRequest
            {
                Filter = Filter,
                PageIndex = 0,
                PageSize = JobListPageSize,
                StaffMemberIds = new[] { AppContext.Current.StaffMember.Id }
            };
            var response = await _jobService.GetJobs(request);

            // A tab changed while loading leaves this answer to the newer request.
            if (request.Filter != Filter)
                return;

            Jobs.Fill(response?.DataCollections ?? Enumerable.Empty<JobListItemData>());
        }
        finally
        {
            IsLoading = false;
        }
    }
}
