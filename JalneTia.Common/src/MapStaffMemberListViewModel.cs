using Mellatra.Core.Application.StaffMembers.Interfaces;
using Mellatra.Core.Application.StaffMembers.Models;

namespace JalneTia;

/// <summary>
/// Staff members with their last location update, for picking one to show on the map. Only users
/// who may track staff get the list.
/// </summary>
public class MapStaffMemberListViewModel : ViewModel
{
    private readonly IRolePermissionService _rolePermissionService;
    private readonly IStaffMemberService _staffMemberService;

    public MapStaffMemberListViewModel(IRolePermissionService rolePermissionService, IStaffMemberService staffMemberService)
    {
        _rolePermissionService = rolePermissionService;
        _staffMemberService = staffMemberService;
    }

    public FastObservableCollection<StaffMemberLocationData> StaffMembers { get; } = new FastObservableCollection<StaffMemberLocationData>();

    /// <summary>
    /// Sorted by name; a failed request leaves the list empty.
    /// </summary>
    public async Task RefreshAsync()
    {
        if (!_rolePermissionService.CanTrackStaff())
        {
            StaffMembers.Clear();
            return;
        }

        IsLoading = true;
        try
        {
            var staffMembers = await _staffMemberService.GetStaffMemberLocationsAsync();
            StaffMembers.Fill((staffMembers ?? new List<StaffMemberLocationData>()).OrderBy(sm => sm.FullName));
        }
        finally
        {
            IsLoading = false;
        }
    }
}
