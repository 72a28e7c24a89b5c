/*
 * Presents a multi-select list of staff members and can let the user add a new staff member or a
 * connection while choosing. BeginSelectItemsAsync wraps the callback-based BeginSelectItems in a
 * task. That task completes with the chosen entities and with the connections created during that
 * session. Those connections are kept in _newConnections and also added to the shared domain staff
 * list. Adding is wired up in Init only for roles that can access staff settings. ShowActionItems
 * then either opens the staff form directly or offers an action sheet to choose between staff and
 * connection.
 */
using JalneTia.Common.Application.Company.Extensions;
using Mellatra.Core.Application.FeatureAccess.Interfaces;

namespace JalneTia;

public class SelectStaffAndConnectionsViewModel : SelectItemViewModel<StaffMemberEntity>
{
    public string OriginScreenName { get; set; }
    public bool AllowAddConnection { get; set; }
    public string AddConnectionInfoText { get; set; }
    private readonly IFeatureAccessService _featureAccessService;  

    /// <summary>
    /// Requires a non-freemium company and is suppressed whenever the bottom button shows, so at
    /// most one add button is visible.
    /// </summary>
    public bool ShowAddNewTop => AllowAddNew && !AppContext.Current.CompanyInfo.IsFreemium() && !ShowAddNewBottom;

    /// <summary>
    /// The bottom button needs adding enabled, connections allowed by the caller, and connection
    /// scheduling available.
    /// </summary>
    public bool ShowAddNewBottom => AllowAddNew && AllowAddConnection && _featureAccessService.IsConnectionSchedulingAvailable();

    private List<StaffMemberEntity> _newConnections = new List<StaffMemberEntity>();

    public SelectStaffAndConnectionsViewModel(IWorkspace currentWorkspace): base(currentWorkspace)
    {

        _featureAccessService = AppContext.GetService<IFeatureAccessService>();
        Init();
    }

    private void Init()
    {
        AllowBack = true;
        AllowMultiSelect = true;
        DismissViewOnSelectItem = true;
        PresentViewWithAnimation = true;
        DismissViewWithAnimation = true;
        if (!AppContext.Current.StaffMember.Role.CanAccessStaffSettings) return;
        AllowAddNew = true;
        AddNew += ShowActionItems;
    }

    protected override void RefreshList(IEnumerable<StaffMemberEntity> selectedEntities)
    {
        // An entity is listed when it is not partner staff or is already selected. When connection
        // scheduling is unavailable, it must also be a regular staff member. If AllEntitiesFunc
        // returns null, the null-conditional passes null to Fill.
        ItemSelections.Fill(AllEntitiesFunc()?
                .Where(s => (!s.IsPartnerStaff || selectedEntities.Contains(s))
            &&( _featureAccessService.IsConnectionSchedulingAvailable() || s.IsRegularStaffMember))
            .Select(s => new ItemSelection<StaffMemberEntity>(s, selectedEntities != null && selectedEntities.Contains(s))));
    }

    public string AddStaffButtonText => GetAddStaffButtonText();

    private string GetAddStaffButtonText()
    {
        // Empty unless connections can be added. Freemium companies then see the connection title
        // and all others the combined staff-or-connection label.
        return AllowAddConnection && _featureAccessService.IsConnectionSchedulingAvailable() 
            ? AppContext.Current.CompanyInfo.IsFreemium() 
                ? AppStrings.NewAppointmentConnectionTitle 
                : AppStrings.AddStaffOrConnection 
            : string.Empty;
    }

    private async void AddNewStaffMember()
    {
        (bool isSaved, StaffMemberEntity staffMemberEntity) = await SettingsHelper.AddNewStaffMember(OriginScreenName, Workspace,
            ViewPresentationStyle.Workspace);
        if (!isSaved) return;
        Refresh();

        // Refresh rebuilds ItemSelections, so the saved member is looked up by Id in the new list
        // and pre-selected.
        ItemSelections.First(i => i.Item.Id == staffMemberEntity.Id).IsSelected = true;
    }

    private async void AddNewConnection()
    {
        var pendingConnection = await new CreateConnectionViewModel(Workspace)
        {
            InfoText = AddConnectionInfoText
        }.ShowPage();

        if (pendingConnection == null) return;

        // A connection with the same email that is already known is selected instead of being
        // added a second time.
        var connectionExists = MellatraDomainContext.Default.AllConnections.FirstOrDefault(s => s.Email == pendingConnection.Email);
        if (connectionExists != null)
        {
            ItemSelections.First(i => i.Item.Id == connectionExists.Id).IsSelected = true;
            return;
        }

        // Tracked so BeginSelectItemsAsync can return it, and added to StaffMembers so that
        // Refresh lists it.
        _newConnections.Add(pendingConnection);
        MellatraDomainContext.Default.StaffMembers.Add(pendingConnection);
        Refresh();

        ItemSelections.First(i => i.Item.Id == pendingConnection.Id).IsSelected = true;
    }

    public void ShowActionItems(object sender, EventArgs eventArgs)
    {
        var connectionSupportIsEnabled = AllowAddConnection && _featureAccessService.IsConnectionSchedulingAvailable();

        // Freemium companies without connection support get no add action at all.
        if (AppContext.Current.CompanyInfo.IsFreemium() && !connectionSupportIsEnabled)
        {
            return;
        }

        if (!connectionSupportIsEnabled) 
        {
            AddNew -= ShowActionItems; // don't want to be added twice after the pop up
            AddNewStaffMember();
            AddNew += ShowActionItems;
        }
        else if (connectionSupportIsEnabled)
        {
            var actionSheetItems = new ActionSheetItems(Workspace);
            actionSheetItems.Add(AppStrings.AddStaffMember, AddNewStaffMember, ActionSheetButtonType.Other);
            actionSheetItems.Add(AppStrings.NewAppointmentConnectionTitle, AddNewConnection,
                ActionSheetButtonType.Other);
            actionSheetItems.AddHelp(ScreenName);
            actionSheetItems.PresentActionSheet(null);
        }
    }

    public async Task<IEnumerable<Guid>> SelectActiveStaffMembersAsync(
            IEnumerable<Guid> selectIds, 
            string caption,
            string itemDisplayMember)
    {
        // Connections cannot be added when choosing active staff, which also hides the bottom add
        // button and empties the add-staff text.
        AllowAddConnection = false;
        var selectedStaffMembers =
            MellatraDomainContext.Default.ActiveStaffMembers.Where(s => selectIds.Contains(s.Id))
                .OrderBy(s => s.FullName).ToList();

        (IEnumerable<StaffMemberEntity> selectedItems, _) = await BeginSelectItemsAsync(() => MellatraDomainContext.Default.ActiveStaffMembers, 
            selectedStaffMembers, caption, itemDisplayMember);

        return selectedItems.Select(s => s.Id);
    }
    
    public async Task<(IEnumerable<StaffMemberEntity> Selected, IEnumerable<StaffMemberEntity> New)>
        BeginSelectItemsAsync(Func<IEnumerable<StaffMemberEntity>> allEntitiesFunc,
            IEnumerable<StaffMemberEntity> selectedEntities, string caption, string itemDisplayMember)
    {
        var tcs = new TaskCompletionSource<(IEnumerable<StaffMemberEntity>, IEnumerable<StaffMemberEntity>)>();
        // Reset for each selection so the result reports only connections created during this
        // session.
        _newConnections = [];
        BeginSelectItems(allEntitiesFunc, selectedEntities, caption, itemDisplayMember,
            staffMembers => tcs.SetResult((staffMembers, _newConnections)));
        return await tcs.Task;
    }
    
    

    public void DismissView() => SelectItemsCompleted(false);

    protected override void OnDispose()
    {
        // Mirrors the role check in Init, which is the only place the handler is subscribed.
        if (AppContext.Current.StaffMember.Role.CanAccessStaffSettings) 
        {
            AddNew -= ShowActionItems;
        }
        base.OnDispose();
    }
}
