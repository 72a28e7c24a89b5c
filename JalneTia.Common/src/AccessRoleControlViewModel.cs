/*
 * Lets a user edit a staff member's role as twelve boolean permission flags, each mirroring a
 * field of RoleEntity. Assigning StaffMember copies its role into Role, and the Role setter loads
 * the flags through SetUpRoleToUpdate with ShouldMatchRoleWithExistingRoles switched off, so
 * loading doesn't trigger matching. After that, each flag change looks in the default domain
 * context for a role with identical flags. When none matches, it builds an unsaved role named
 * Custom. The preset picker can also replace Role, and SaveRoleToStaffMember writes the chosen
 * role back to the staff member, registers a new role if needed, and closes the view.
 */
using Mellatra.Core.Application.FeatureAccess.Interfaces;
using JalneTia.Common.Application.Company.Extensions;

namespace JalneTia;

public class AccessRoleControlViewModel : ViewModel
{
    private readonly IFeatureAccessService _featureAccessService;

    /// <summary>
    /// Feature availability is read from the service on every get, not cached, so it follows the
    /// current plan each time the view binds.
    /// </summary>
    public bool IsEnquirySettingsEnabled => _featureAccessService.IsEnquiriesAvailable();
    /// <summary>
    /// Purchases count as available when either costs and bills or purchase orders is on.
    /// </summary>
    public bool IsPurchaseAvailable => _featureAccessService.IsCostsAndBillsAvailable() || _featureAccessService.IsPurchaseOrdersAvailable();
    public bool IsTimesheetsAvailable => _featureAccessService.IsTimesheetsAvailable();

    private StaffMemberEntity _staffMember;
    private RoleEntity _role;
    private string _roleName;

    private bool _canAccessTimesheets;
    private bool _canAccessJobs;
    private bool _canAccessInvoices;
    private bool _canAccessEstimates;
    private bool _canAccessPurchases;
    private bool _canAccessReports;
    private bool _canDispatchJobs;
    private bool _canTrackStaff;
    private bool _canAccessSettings;
    private bool _canAccessStaffSettings;
    private bool _canAccessPlanAndBilling;
    private bool _canAccessEnquiries;

    public StaffMemberEntity StaffMember
    {
        get => _staffMember;
        set
        {
            // The value is stored before the null check, so null clears the staff member but
            // leaves Role and the flags as they were.
            SetProperty(ref _staffMember, value);
            if (value == null)
            {
                return;
            }

            // Goes through the Role setter, which reloads the flags only when SetProperty reports
            // a change.
            Role = value.Role;
        }
    }

    public RoleEntity Role
    {
        get => _role;
        set
        {
            // Reassigning the same role is a no-op, so flags edited by hand are not overwritten.
            if (SetProperty(ref _role, value))
            {
                SetUpRoleToUpdate();
            }
        }
    }

    public string RoleName
    {
        get => _roleName;
        set => SetProperty(ref _roleName, value);
    }

    /// <summary>
    /// Every Can* setter follows this pattern: only a reported change calls OnRoleSettingsChanged,
    /// which may swap Role for a matching or Custom role.
    /// </summary>
    public bool CanAccessTimesheets
    {
        get => _canAccessTimesheets;
        set
        {
            if (SetProperty(ref _canAccessTimesheets, value))
            {
                OnRoleSettingsChanged();
            }
        }
    }

    public bool CanAccessJobs
    {
        get => _canAccessJobs;
        set
        {
            if (SetProperty(ref _canAccessJobs, value))
            {
                OnRoleSettingsChanged();
            }
        }
    }

    public bool CanAccessInvoices
    {
        get => _canAccessInvoices;
        set
        {
            if (SetProperty(ref _canAccessInvoices, value))
            {
                OnRoleSettingsChanged();
            }
        }
    }

    public bool CanAccessEstimates
    {
        get => _canAccessEstimates;
        set
        {
            if (SetProperty(ref _canAccessEstimates, value))
            {
                OnRoleSettingsChanged();
            }
        }
    }

    public bool CanAccessPurchases
    {
        get => _canAccessPurchases;
        set
        {
            if (SetProperty(ref _canAccessPurchases, value))
            {
                OnRoleSettingsChanged();
            }
        }
    }

    public bool CanAccessReports
    {
        get => _canAccessReports;
        set
        {
            if (SetProperty(ref _canAccessReports, value))
            {
                OnRoleSettingsChanged();
            }
        }
    }

    public bool CanDispatchJobs
    {
        get => _canDispatchJobs;
        set
        {
            if (SetProperty(ref _canDispatchJobs, value))
            {
                OnRoleSettingsChanged();
            }
        }
    }

    public bool CanTrackStaff
    {
        get => _canTrackStaff;
        set
        {
            if (SetProperty(ref _canTrackStaff, value))
            {
                OnRoleSettingsChanged();
            }
        }
    }

    public bool CanAccessSettings
    {
        get => _canAccessSettings;
        set
        {
            if (SetProperty(ref _canAccessSettings, value))
            {
                OnRoleSettingsChanged();
            }
        }
    }

    public bool CanAccessStaffSettings
    {
        get => _canAccessStaffSettings;
        set
        {
            if (SetProperty(ref _canAccessStaffSettings, value))
            {
                OnRoleSettingsChanged();
            }
        }
    }

    public bool CanAccessPlanAndBilling
    {
        get => _canAccessPlanAndBilling;
        set
        {
            if (SetProperty(ref _canAccessPlanAndBilling, value))
            {
                OnRoleSettingsChanged();
            }
        }
    }
    public bool CanAccessEnquiries
    {
        get => _canAccessEnquiries;
        set
        {
            if (SetProperty(ref _canAccessEnquiries, value))
            {
                OnRoleSettingsChanged();
            }
        }
    }
    /// <summary>
    /// Reads the logged-in user from AppContext, not the edited StaffMember. If automatic
    /// subscription update mode is off, the result is true. If it is on, the result is true only
    /// when the current user's role has CanAccessPlanAndBilling, and false otherwise.
    /// </summary>
    private bool CanCurrentUserChangePermissionType
    {
        get
        {
            if (!AppContext.Current.CompanyInfo.UsesAutomaticSubscriptionUpdateMode())
            {
                return true;
            }

            if (AppContext.Current.CompanyInfo.UsesAutomaticSubscriptionUpdateMode() && AppContext.Current.StaffMember.Role.CanAccessPlanAndBilling)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Public field that SetUpRoleToUpdate switches off while it copies flags. While it is false,
    /// flag setters still store values and raise change notices but skip role matching.
    /// </summary>
    public bool ShouldMatchRoleWithExistingRoles = true;

    public AccessRoleControlViewModel(IWorkspace workspace) : base(workspace)
    {
        _featureAccessService = AppContext.GetService<IFeatureAccessService>();
    }

    private void SetUpRoleToUpdate()
    {
        // With no role, the flags keep their previous values.
        if (Role == null)
        {
            return;
        }

        //temporarily turn off while setting up the role
        ShouldMatchRoleWithExistingRoles = false;

        // Without the guard, each assignment below would run matching against half-copied flags
        // and could switch Role partway through the load, re-entering this method.
        RoleName = Role.Name;
        CanAccessTimesheets = Role.CanAccessTimesheets;
        CanAccessJobs = Role.CanAccessJobs;
        CanAccessEstimates = Role.CanAccessEstimates;
        CanAccessInvoices = Role.CanAccessInvoices;
        // Purchases go through CheckCanAccessPurchases here and in GetMatchingRole, so both sides
        // of the match use the same derived value.
        CanAccessPurchases = Role.CheckCanAccessPurchases();
        CanAccessReports = Role.CanAccessReports;
        CanAccessEnquiries = Role.CanAccessEnquiries;
        CanDispatchJobs = Role.CanDispatchJobs;
        CanAccessSettings = Role.CanAccessSettings;
        CanTrackStaff = Role.CanTrackStaff;
        CanAccessStaffSettings = Role.CanAccessStaffSettings;
        CanAccessPlanAndBilling = Role.CanAccessPlanAndBilling;

        //turn back on, so that it could check more when editing the role
        ShouldMatchRoleWithExistingRoles = true;
    }

    private void OnRoleSettingsChanged()
    {
        // Skips matching while a role is being loaded.
        if (!ShouldMatchRoleWithExistingRoles)
        {
            return;
        }

        // Example: a role loaded with reports on has reports switched off. If another role in the
        // context has all twelve flags equal, it becomes Role and its name shows. Otherwise a
        // fresh Custom role is built.
        var matchingRole = GetMatchingRole();

        matchingRole ??= SetupRole();

        // Re-entering the Role setter copies the same flag values back, so SetProperty reports no
        // flag change and no further matching runs. RoleName takes the new role's name.
        Role = matchingRole;
    }

    private RoleEntity GetMatchingRole()
    {
        // Returns the first role in context order whose flags all match, or null if none do.
        return MellatraDomainContext.Default.Roles
            .FirstOrDefault(role =>
                CanAccessTimesheets == role.CanAccessTimesheets &&
                CanAccessJobs == role.CanAccessJobs &&
                CanAccessEstimates == role.CanAccessEstimates &&
                CanAccessInvoices == role.CanAccessInvoices &&
                CanAccessPurchases == role.CheckCanAccessPurchases() &&
                CanAccessReports == role.CanAccessReports &&
                CanAccessEnquiries == role.CanAccessEnquiries &&
                CanDispatchJobs == role.CanDispatchJobs &&
                CanAccessSettings == role.CanAccessSettings &&
                CanTrackStaff == role.CanTrackStaff &&
                CanAccessStaffSettings == role.CanAccessStaffSettings && 
                CanAccessPlanAndBilling == role.CanAccessPlanAndBilling);
    }

    /// <summary>
    /// Builds the picker list. Roles named Custom or None (ignoring case) are skipped. The role
    /// with Id 1 is listed only if the current user can change the permission type, or if the
    /// edited staff member already holds role Id 1.
    /// </summary>
    private List<RoleEntity> GetAllPresetRoles()
    {
        var presetRoles = new List<RoleEntity>();

        foreach (var role in MellatraDomainContext.Default.Roles)
        {
            if (role.Name.Equals(nameof(JalneTia.Role.Custom), StringComparison.OrdinalIgnoreCase) ||
                role.Name.Equals("None", StringComparison.OrdinalIgnoreCase)) //don't want 2x None
            {
                continue;
            }

            // Short-circuit order matters: StaffMember is read only when the current user can't
            // change the permission type, so it must be set by then.
            if (CanCurrentUserChangePermissionType || StaffMember.Role.Id == 1 || role.Id != 1)
            {
                presetRoles.Add(role);
            }
        }

        return presetRoles;
    }

    private RoleEntity SetupRole()
    {
        // Each call builds a new role that isn't added to any context. SaveRoleToStaffMember
        // assigns it an Id and adds it to the context if it is saved.
        return new RoleEntity
        {
            Name = nameof(JalneTia.Role.Custom),
            CanAccessTimesheets = CanAccessTimesheets,
            CanAccessJobs = CanAccessJobs,
            CanAccessEstimates = CanAccessEstimates,
            CanAccessInvoices = CanAccessInvoices,
            CanAccessPurchases = CanAccessPurchases,
            CanAccessReports = CanAccessReports,
            CanAccessEnquiries = CanAccessEnquiries,
            CanDispatchJobs = CanDispatchJobs,
            CanAccessSettings = CanAccessSettings,
            CanTrackStaff = CanTrackStaff,
            CanAccessStaffSettings = CanAccessStaffSettings,
            CanAccessPlanAndBilling = CanAccessPlanAndBilling
        };
    }

    public void DismissView()
    {
        PopViewFromWorkspace(TransitionAnimation.Slide);
    }

    public void OnAccessPermissionCellTapped()
    {
        var listViewModel = new SelectableListViewModel(Workspace);

        listViewModel.Caption = AppStrings.SelectPermissionPreset;
        listViewModel.DisplayNameReference = nameof(Role.Name);

        var allRoles = GetAllPresetRoles();

        // Role must be non-null here. A current Custom or None role isn't in the preset list, so
        // it is appended to keep the current selection visible.
        if (Role.Name.Equals(AppStrings.CustomRole, StringComparison.CurrentCultureIgnoreCase) ||
            Role.Name.Equals(AppStrings.None, StringComparison.CurrentCultureIgnoreCase))
        {
            allRoles.Add(Role);
        }

        var selectedRoles = new List<Entity>
        {
            Role
        };

        // The first selected item becomes Role. Null is possible if nothing is picked, and in that
        // case the flags stay as they were.
        listViewModel.SelectItem(allRoles, selectedRoles, selectedEntities => Role = (RoleEntity)selectedEntities.FirstOrDefault());
    }

    public async void SaveRoleToStaffMember()
    {
        if (!CanCurrentUserChangePermissionType)
        {
            // When the current user can't change the permission type, any move onto or off role Id
            // 1 is refused. Example: staff RoleId 3 with chosen Id 1 shows the alert, saves
            // nothing, and leaves the view open.
            if ((Role.Id == 1 && StaffMember.RoleId != 1) || (Role.Id != 1 && StaffMember.RoleId == 1))
            {
                await AlertAsync(AppStrings.UnableToUpdateStaffMemberPermission);
                return;
            }
        }

        if (StaffMember != null)
        {
            // Roles built by SetupRole need an Id and a context before they are attached to the
            // staff member.
            if (Role.Id <= 0)
            {
                Role.Id = RoleHelper.GetRoleIdForNewRole();
            }

            if (Role.DomainContext == null)
            {
                MellatraDomainContext.Default.Roles.Add(Role);
            }

            StaffMember.Role = Role;

            // Runs after the role is assigned, so RoleId reflects the new role.
            DisablePushNotificationsIfNoAccess();
        }

        // Reached even when StaffMember is null, so the view closes without saving.
        DismissView();
    }

    private void DisablePushNotificationsIfNoAccess()
    {
        // Only role Id 1 turns both notification settings off. Other roles leave the current
        // settings untouched.
        if (StaffMember.RoleId == 1) //Don't have access
        {
            StaffMember.MobileJobNotificationsEnabled = false;
            StaffMember.MobileEnquiryNotificationsEnabled = false;
        }
    }
}
