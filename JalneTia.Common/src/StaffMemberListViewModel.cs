/*
 * Lists company staff from the shared domain context, re-sorting each time the list is replaced.
 * `LoadData` fetches from the server only on its first call, while pull-to-refresh always
 * refetches and reapplies the search. Search filters case-insensitively on username, email, full
 * name and role name. Tapping a member loads its detail data, copies the device authentication
 * flags and opens either the member's detail view or, for the signed-in user, their own settings.
 */
using CommunityToolkit.Mvvm.Input;

namespace JalneTia;

public class StaffMemberListViewModel : ViewModel
{
    private List<StaffMemberEntity> _staffMembers = new();
    /// <summary>
    /// Every assignment is re-sorted. Active members come before archived, non-partner before
    /// partner (false sorts before true), then by full name.
    /// </summary>
    public List<StaffMemberEntity> StaffMembers
    {
        get => _staffMembers;
        set
        {
            var orderedStaffList = value.OrderBy(staff => staff.IsArchived)
                        .ThenBy(staff => staff.IsPartnerStaff)
                        .ThenBy(staff => staff.FullName)
                        .ToList();

            SetProperty(ref _staffMembers, orderedStaffList);
        }
    }

    private IAsyncRelayCommand _refreshCommand;
    public IAsyncRelayCommand RefreshCommand
    {
        get
        {
            return _refreshCommand
                   ?? (_refreshCommand = new AsyncRelayCommand(RefreshAsync));
        }
    }

    private bool _isRefreshing;
    public bool IsRefreshing
    {
        get { return _isRefreshing; }
        set { SetProperty(ref _isRefreshing, value); }
    }

    private string _searchText;
    /// <summary>
    /// The getter turns null into empty so `ContainsText` never receives a null search term;
    /// filtering runs only when the value changes.
    /// </summary>
    public string SearchText
    {
        get { return _searchText ?? string.Empty; }
        set
        {
            if (SetProperty(ref _searchText, value))
            {
                SearchStaffMember();
            }
        }
    }

    private bool _hasNoStaffMembers;
    public bool HasNoStaffMembers
    {
        get { return _hasNoStaffMembers; }
        set { SetProperty(ref _hasNoStaffMembers, value); }
    }

    public StaffMemberListViewModel(IWorkspace workspace)
        : base(workspace)
    {
        // Makes the first `LoadData` call fetch from the server.
        _shouldRefresh = true;
        StaffMembers = GetAllStaffMembers().ToList();
    }

    private IEnumerable<StaffMemberEntity> GetAllStaffMembers()
    {
        return MellatraDomainContext.Default.CompanyStaffMembers.ToList();
    }

    private bool _shouldRefresh;

    /// <summary>
    /// Later calls only re-read the local context, and they replace the list with every staff
    /// member, unfiltered.
    /// </summary>
    public async void LoadData()
    {
        if (_shouldRefresh)
            await StaffMemberListController.LoadStaffMemberListData();
        StaffMembers = GetAllStaffMembers().ToList();

        _shouldRefresh = false;
    }

    /// <summary>
    /// Always fetches, then reapplies a non-empty search so the new list stays filtered.
    /// </summary>
    private async Task RefreshAsync()
    {
        IsRefreshing = true;
        await StaffMemberListController.LoadStaffMemberListData();
        StaffMembers = GetAllStaffMembers().ToList();
        if (!string.IsNullOrEmpty(SearchText))
        {
            SearchStaffMember();
        }
        IsRefreshing = false;
    }

    /// <summary>
    /// An empty search keeps every member, because the role name is never null and contains the
    /// empty string. `HasNoStaffMembers` is updated only here.
    /// </summary>
    public void SearchStaffMember()
    {
        var filteredTempLocation = GetAllStaffMembers()
            .Where(staff =>
                ContainsText(staff.UserName, SearchText)
                || ContainsText(staff.Email, SearchText)
                || ContainsText(staff.FullName, SearchText)
                || ContainsText(RoleExtensions.ToRole(staff.RoleId).ToString(), SearchText)).ToList();

        StaffMembers = filteredTempLocation;
        HasNoStaffMembers = !filteredTempLocation.Any();
    }

    /// <summary>
    /// Null text never matches; both sides are lowercased before the substring test.
    /// </summary>
    private bool ContainsText(string text, string textPart)
    {
        return text?.ToLower().Contains(textPart.ToLower()) == true;
    }

    /// <summary>
    /// Returns silently when detail data or the local entity is missing. The fetched device
    /// authentication flags are copied onto the entity before the view opens, so its OTP flags read
    /// fresh values.
    /// </summary>
    public async void NavigateToStaffMemberDetailView(Guid staffMemberId)
    {
        StaffMemberDetailData staffMemberDetailData =
            await StaffMemberDetailController.LoadStaffMemberDetailData(staffMemberId);

        if (staffMemberDetailData == null)
        {
            return; 
        }

        StaffMemberEntity staffMemberEntity = MellatraDomainContext.Default.CompanyStaffMembers.FirstOrDefault(staffMember => staffMember.Id == staffMemberId);

        if(staffMemberEntity == null)
        {
            return;
        }

        if(staffMemberEntity.Id == AppContext.Current.StaffMember.Id)
        {
            AppContext.Current.StaffMember.DeviceAuthenticationEnabled = staffMemberDetailData.DeviceAuthenticationEnabled;
            AppContext.Current.StaffMember.DeviceAuthenticationSetupCompleted = staffMemberDetailData.DeviceAuthenticationSetupCompleted;
            new MyInformationSettingsViewModel(Workspace).OpenView(TransitionAnimation.Slide);
        }
        else
        {
            staffMemberEntity.DeviceAuthenticationEnabled = staffMemberDetailData.DeviceAuthenticationEnabled;
            staffMemberEntity.DeviceAuthenticationSetupCompleted = staffMemberDetailData.DeviceAuthenticationSetupCompleted;
            new StaffMemberDetailViewModel(Workspace, staffMemberEntity).OpenView(TransitionAnimation.Slide);
        }
    }

    /// <summary>
    /// Stops when the overdue-subscription alert is shown; otherwise opens the detail view on a
    /// fresh entity.
    /// </summary>
    public void CreateNewStaffMember()
    {
        if (AlertIfCurrentCompanySubscriptionOverdue())
            return;

        StaffMemberEntity newStaffMember = StaffMemberDetailController.CreateNewStaffMemberEntity();
        new StaffMemberDetailViewModel(Workspace, newStaffMember).OpenView(TransitionAnimation.Slide);
    }
}
