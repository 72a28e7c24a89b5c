/*
 * Backs the detail screen for one staff member, whose entity comes from the constructor or, if the
 * field is null, from the signed-in user. It derives flags for archiving, read-only state, role
 * changes and device authentication. Each save path runs the same sequence: seat check,
 * validation, then a submit of the dirty entities related to the member. An explicit save
 * (`SaveChangesOnExitAsync`) or a discard (`DismissView`) clears `_saveChangeOnDismiss`. While
 * that flag is still set, a dismissal triggers a background save instead. Closing the view raises
 * `StaffMemberViewDismissed` first, so listeners learn whether the member was saved.
 */
using JalneTia.Common.Application.Company.Models;
using JalneTia.Common.Application.Company.Extensions;
using Mellatra.Core.Application.FeatureAccess.Interfaces;
using Mellatra.Core.Application.Navigation.Enumerations;

namespace JalneTia;

public class StaffMemberDetailViewModel : ViewModel
{
    private readonly IFeatureAccessService _featureAccessService;
    public override bool IsDetailView => true;
    public override PageNavigationKey? NavigationKey => PageNavigationKey.Staff;
    public string Caption { get; private set; } = AppStrings.StaffMember;

    /// <summary>
    /// Backing entity; the getter fills it from `AppContext.Current.StaffMember` only when it is
    /// null.
    /// </summary>
    private StaffMemberEntity _staffMember;
    public StaffMemberEntity StaffMember
    {
        get { return _staffMember ?? (_staffMember = AppContext.Current.StaffMember); }
        set { SetProperty(ref _staffMember, value); }
    }
    /// <summary>
    /// Starts true; once cleared by an explicit save or discard, dismissal skips validation and the
    /// background save.
    /// </summary>
    private bool _saveChangeOnDismiss = true;
    /// <summary>
    /// Archiving is offered only for an existing, unarchived member, and only when the signed-in
    /// user may change seats.
    /// </summary>
    public bool CouldArchiveStaffMember
    {
        get { return !IsNewStaffMember() && !StaffMember.IsArchived && CanCurrentUserChangeSeats; }
    }

    public bool CouldUnarchiveStaffMember
    {
        get { return !IsNewStaffMember() && StaffMember.IsArchived && CanCurrentUserChangeSeats; }
    }

    /// <summary>
    /// The mobile number is locked for archived members, or once device authentication is both
    /// enabled and fully set up.
    /// </summary>
    public bool StaffMemberMobileCannotBeUpdated => StaffMember.IsArchived || StaffMemberHasOTPSecuritySetup;
    public bool StaffMemberHasOTPSecuritySetup => StaffMember.DeviceAuthenticationEnabled && StaffMember.DeviceAuthenticationSetupCompleted;

    public bool ShouldShowNotificationsSettings => !StaffMember.IsArchived && LanguageHelper.FeatureAvailableForLanguages();

    /// <summary>
    /// Reads the signed-in user's role, not the edited member's. Without automatic subscription
    /// updates anyone may change seats; with them, only a role that can access plan and billing
    /// may.
    /// </summary>
    private bool CanCurrentUserChangeSeats
    {
        get
        {
            if (!AppContext.Current.CompanyInfo.UsesAutomaticSubscriptionUpdateMode())
                return true;

            if (AppContext.Current.CompanyInfo.UsesAutomaticSubscriptionUpdateMode() && AppContext.Current.StaffMember.Role.CanAccessPlanAndBilling)
                return true;

            return false;
        }
    }

    /// <summary>
    /// Partner staff, or a missing entity, put the screen into read-only mode.
    /// </summary>
    public bool ReadonlyMode => StaffMember == null || StaffMember.PartnerId != null;

    private bool _useEmailAsUsername;
    public bool UseEmailAsUsername
    {
        get { return _useEmailAsUsername; }
        // When the value actually changes, in either direction, the current Email is copied into
        // UserName. `HasEnoughSeats` copies it again for new members, so later email edits still
        // reach UserName.
        set { if (!SetProperty(ref _useEmailAsUsername, value)) return; StaffMember.UserName = StaffMember.Email; }
    }

    /// <summary>
    /// A partner member's role can be changed only when that member is not the signed-in user.
    /// </summary>
    public bool AbleToChangeRole => StaffMember != null && (StaffMember.PartnerId == null || StaffMember.Id != AppContext.Current.StaffMember.Id);

    public bool HasPreferences => StaffMember?.StaffMemberPreference?.PreferencesHaveBeenSet == true && !StaffMember.IsArchived;

    private AccessRoleControlViewModel _roleControlView;

    /// <summary>
    /// Each constructor sets `_staffMember` before `Initialize`, because `Initialize` reads the
    /// entity state.
    /// </summary>
    public StaffMemberDetailViewModel()
    {
        _featureAccessService = AppContext.GetService<IFeatureAccessService>();

        _staffMember = StaffMemberDetailController.CreateNewStaffMemberEntity();
        Initialize();
    }

    public StaffMemberDetailViewModel(IWorkspace workspace)
        : base(workspace)
    {
        _featureAccessService = AppContext.GetService<IFeatureAccessService>();

        _staffMember = StaffMemberDetailController.CreateNewStaffMemberEntity();
        Initialize();
    }

    public StaffMemberDetailViewModel(IWorkspace workspace, StaffMemberEntity staffMember)
        : base(workspace)
    {
        _featureAccessService = AppContext.GetService<IFeatureAccessService>();

        _staffMember = staffMember;
        Initialize();
    }

    /// <summary>
    /// A member in Added state gets the "new" caption and a UnitCost of zero.
    /// </summary>
    private void Initialize()
    {
        if (IsNewStaffMember())
        {
            Caption = AppStrings.NewStaffMember;
            StaffMember.UnitCost = 0;
        }
    }

    /// <summary>
    /// Enquiry notification settings turn on only if the enquiries feature is available and the
    /// member's role allows enquiries. A null role gives false.
    /// </summary>
    public void Refresh()
    {
        IsEnquiryNotificationSettingsEnabled = _featureAccessService.IsEnquiriesAvailable() && StaffMember?.Role?.CanAccessEnquiries == true;
    }

    public bool IsNewStaffMember()
    {
        if (StaffMember == null)
            return false;
        return StaffMember.EntityState == EntityState.Added;
    }

    /// <summary>
    /// Stops and returns false, leaving the view open, on a seat shortfall, failed validation or
    /// failed submit. The submit is skipped when nothing is dirty. On success the view closes,
    /// reporting the saved entity, and dismiss-saving is turned off.
    /// </summary>
    public async Task<bool> SaveChangesOnExitAsync()
    {
        if (!HasEnoughSeats())
            return false;

        if (!Validator.Validate(StaffMember))
            return false;

        if (GetEntitiesToSave().Any())
        {
            var isChangeSaved = await SaveChangeAsync();
            if (!isChangeSaved)
                return false;
        }

        ExitView(true, _staffMember);
        _saveChangeOnDismiss = false;

        return true;
    }

    /// <summary>
    /// Returning false blocks the dismissal. Otherwise the save runs fire-and-forget, so the view
    /// closes without waiting for its result.
    /// </summary>
    protected override bool OnDismissViewRequested(object requestor)
    {
        if (!_saveChangeOnDismiss)
            return base.OnDismissViewRequested(requestor);

        if (!HasEnoughSeats())
            return false;

        if (!Validator.Validate(StaffMember))
            return false;

        SaveInBackGroundAsync();
        return base.OnDismissViewRequested(requestor);
    }

    /// <summary>
    /// A new member needs a free seat. A modified member needs one only when the role crosses the
    /// NoAccess boundary. For example, originally NoAccess and now any other role, or the reverse,
    /// moves the member into the other seat pool.
    /// </summary>
    private bool HasEnoughSeats()
    {
        if (StaffMember.EntityState == EntityState.Added)
        {
            if (UseEmailAsUsername)
            {
                StaffMember.UserName = StaffMember.Email;
            }
            if (!CouldAddOrReactivateUser())
            {
                Alert(AppStrings.UnableToCreateOrActivateMoreUser);
                return false;
            }
        }

        var originalStaffMember = MellatraDomainContext.Default.GetOriginal<StaffMemberEntity>(StaffMember);
        if (StaffMember.EntityState == EntityState.Modified
            && ((originalStaffMember.RoleId == (int)Role.NoAccess && StaffMember.RoleId != (int)Role.NoAccess)
                || originalStaffMember.RoleId != (int)Role.NoAccess && StaffMember.RoleId == (int)Role.NoAccess))
        {
            if (!CouldAddOrReactivateUser())
            {
                Alert(AppStrings.UnableToSwitchUserBetweenRoles);
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// After any save, roles still in Added state are reverted from the shared context. This drops
    /// new roles that were not saved with this member.
    /// </summary>
    private async void SaveInBackGroundAsync()
    {
        if (GetEntitiesToSave().Any())
            await SaveChangeAsync();

        List<RoleEntity> roleEntitiesToRemove = MellatraDomainContext.Default.Roles.Where(r => r.EntityState == EntityState.Added).ToList();

        MellatraDomainContext.Default.RevertEntities(roleEntitiesToRemove);
    }

    /// <summary>
    /// Clears the flag first so the dismissal does not save, then reverts every dirty related
    /// entity and exits without a saved member.
    /// </summary>
    public void DismissView()
    {
        _saveChangeOnDismiss = false;
        MellatraDomainContext.Default.RevertEntities(GetEntitiesToSave());
        ExitView(false);
    }

    /// <summary>
    /// The event fires before the view closes; staffMember is null when nothing was saved.
    /// </summary>
    private void ExitView(bool staffMemberWasSaved, StaffMemberEntity staffMember = null)
    {
        StaffMemberViewDismissed?.Invoke(staffMemberWasSaved, staffMember);
        CloseView(TransitionAnimation.Slide);
    }

    public event Action<bool, StaffMemberEntity> StaffMemberViewDismissed;

    private async Task<bool> SaveChangeAsync()
    {
        string loadingmsg = StaffMember.EntityState == EntityState.Added ? AppStrings.CreatingStaffMemberLoadingMessage : AppStrings.SavingStaffMemberLoadingMessage;
        return await MellatraDomainContext.Default.SubmitChanges(GetEntitiesToSave(), loadingmsg);
    }

    /// <summary>
    /// Gathers the dirty entities linked through StaffMemberId. A newly added role is appended too;
    /// the cast works because `ToList` produced a List.
    /// </summary>
    protected IEnumerable<Entity> GetEntitiesToSave()
    {
        IEnumerable<Entity> entities = MellatraDomainContext.Default.GetRelatedDirtyEntities(StaffMember, "StaffMemberId").ToList();
        if (StaffMember.Role?.EntityState == EntityState.Added)
        {
            ((List<Entity>)entities).Add(StaffMember.Role);
        }
        return entities;
    }

    /// <summary>
    /// Opens a picker over active work types. Adding a billing rate refreshes the picker only when
    /// the add was saved.
    /// </summary>
    public void OnWorkTypeCellTapped()
    {
        SelectableListViewModel selectableList = new(Workspace)
        {
            Caption = AppStrings.BillingRate,
            DisplayNameReference = "Name",
            HasAddOption = true
        };

        selectableList.AddButtonPressed = selectableList.AddButtonPressed = async () =>
        {
            (bool isSaved, _) = await SettingsHelper.AddNewBillingRate(Workspace);
            if (isSaved)
            {
                selectableList.Refresh(MellatraDomainContext.Default.ActiveWorkTypes);
            }
        };

        // The first selected entry becomes the work type, or null when the selection is empty.
        selectableList.SelectItem(MellatraDomainContext.Default.ActiveWorkTypes, [StaffMember.WorkType], selectedEntities =>
        {
            StaffMember.WorkType = (WorkTypeEntity)selectedEntities.FirstOrDefault();
        });
    }

    /// <summary>
    /// Unarchives before the seat check and restores the archive flag if the check fails. Nothing
    /// is saved here, and on success only the two archive flags are re-raised.
    /// </summary>
    public async Task<bool> OnActivateStaff()
    {
        StaffMember.IsArchived = false;
        var canActivate = CouldAddOrReactivateUser();
        if (canActivate)
        {
            RaisePropertyChanged(nameof(CouldArchiveStaffMember));
            RaisePropertyChanged(nameof(CouldUnarchiveStaffMember));
        }
        else
        {
            StaffMember.IsArchived = true;
            await AlertAsync(AppStrings.UnableToCreateOrActivateMoreUser);
        }

        return canActivate;
    }

    /// <summary>
    /// After confirmation, archives the member and saves and closes. If that save fails, the
    /// archive flag is restored.
    /// </summary>
    public async void OnDeactivateStaff()
    {
        if (!await ConfirmAsync(AppStrings.AreYouSureCaption, AppStrings.DeactivateStaffMemberConfirmationMessage, MessageBoxButtons.ContinueCancel))
            return;

        StaffMember.IsArchived = true;
        if (!await SaveChangesOnExitAsync())
        {
            StaffMember.IsArchived = false;
        }
    }

    public void OnAccessPermissionCellTapped()
    {
        _roleControlView = new AccessRoleControlViewModel(Workspace)
        {
            StaffMember = StaffMember
        };
        _roleControlView.PushViewOnToWorkspace();
    }

    /// <summary>
    /// If the member's color is not among the preset colors, an entry for it is appended so the
    /// picker can show it as selected.
    /// </summary>
    public void OnColorCellTapped()
    {
        SelectableListViewModel selectableList = new(Workspace)
        {
            Caption = AppStrings.HighlightColor,
            InfoText = AppStrings.HighlightColorInfo,
            ImageNameReference = "ColorImageData"
        };

        List<ColorEntity> selectableAvatarColor = AvatarHelper.GetAllSelectableAvatarColor();
        int? currentStaffMemberColor = StaffMember.HighlightColourAsInt;
        var currentColor = selectableAvatarColor.FirstOrDefault(color => color.ColorAsInt == currentStaffMemberColor);
        if (currentColor is null)
        {
            currentColor = new ColorEntity
            {
                ColorAsInt = currentStaffMemberColor
            };
            selectableAvatarColor.Add(currentColor);
        }

        selectableList.SelectItem(selectableAvatarColor, [currentColor], OnColorSelected);
    }

    /// <summary>
    /// Takes the first selected color and assumes at least one was chosen.
    /// </summary>
    private void OnColorSelected(IEnumerable<Entity> selectedEntities)
    {
        var selectedColor = (ColorEntity)selectedEntities.FirstOrDefault();
        StaffMember.HighlightColourAsInt = selectedColor.ColorAsInt;
    }

    /// <summary>
    /// Demo, trial and automatic-update companies always pass. Otherwise the check counts active
    /// non-partner staff in the member's pool: NoAccess, or any other role. It passes when the plan
    /// limit is at least that count. For example, SubscriptionUsers 5 with 5 such members passes;
    /// with 6 it fails.
    /// </summary>
    private bool CouldAddOrReactivateUser()
    {
        if (AppContext.Current.CompanyInfo.IsDemo() || AppContext.Current.CompanyInfo.IsTrial() || AppContext.Current.CompanyInfo.UsesAutomaticSubscriptionUpdateMode())
            return true;
        CompanyInfo companyInfo = AppContext.Current.CompanyInfo;
        int activeStaffWithAccessCount;
        if (StaffMember.RoleId == (int)Role.NoAccess)
        {
            int activeStaffWithNoAccessCount = MellatraDomainContext.Default.CompanyStaffMembers.Count(staff => staff.RoleId == (int)Role.NoAccess && !staff.IsArchived && staff.PartnerId == null);
            return companyInfo.SubscriptionNoAccessUsers >= activeStaffWithNoAccessCount;
        }
        else
        {
            activeStaffWithAccessCount = MellatraDomainContext.Default.CompanyStaffMembers.Count(staff => staff.RoleId != (int)Role.NoAccess && !staff.IsArchived && staff.PartnerId == null);
            return companyInfo.SubscriptionUsers >= activeStaffWithAccessCount;
        }
    }

    /// <summary>
    /// A new member can always be changed. A NoAccess member is blocked when seats can't be
    /// changed. Otherwise only non-partner members other than the signed-in user qualify.
    /// </summary>
    public bool AbleToChangePermission()
    {
        if (StaffMember == null)
            return false;

        if (StaffMember.EntityState == EntityState.Added)
            return true;

        if (StaffMember.RoleId == (int)Role.NoAccess && !CanCurrentUserChangeSeats)
            return false;

        return StaffMember.Id != AppContext.Current.StaffMember.Id && StaffMember.PartnerId == null;
    }

    /// <summary>
    /// Asks with Cancel and Reset buttons, then calls the server behind a busy indicator. On
    /// failure it returns silently; on success it clears setup-completed locally and re-raises both
    /// dependent flags.
    /// </summary>
    public async void ResetDeviceAuthentication()
    {
        bool confirmed = await ConfirmAsync(AppStrings.ResetDeviceAuthenticationPromptTitle,
            AppStrings.ResetDeviceAuthenticationPromptMessage,
            AppStrings.Cancel,
            AppStrings.Reset,
            false);

        if (!confirmed)
            return;
        
        ShowBusyIndicator();
        bool success = await SystemRequests.ResetDeviceAuthentication(StaffMember.Id);
        HideBusyIndicator();

        if (!success)
            return;

        StaffMember.DeviceAuthenticationSetupCompleted = false;
        RaisePropertyChanged(nameof(StaffMemberHasOTPSecuritySetup));
        RaisePropertyChanged(nameof(StaffMemberMobileCannotBeUpdated));
        AppContext.Current.MainViewModel.ShowBannerPopup(BannerPopupType.Success, AppStrings.ResetDeviceAuthenticationSuccessMessage, string.Empty);
    }

    /// <summary>
    /// Set by `Refresh` from feature availability and the member's role.
    /// </summary>
    private bool _isEnquiryNotificationSettingsEnabled;
    public bool IsEnquiryNotificationSettingsEnabled
    {
        get { return _isEnquiryNotificationSettingsEnabled; }
        set { SetProperty(ref _isEnquiryNotificationSettingsEnabled, value); }
    }

}
