/*
 * Fetches the startup payload from the server, or reuses one already held, and spreads it across
 * the shared application context. LoadStartupData wraps the request in a busy indicator.
 * ProcessStartUpData chooses between loading and reusing. SetupStartupData attaches the payload to
 * the default domain context, fills context values and badge counts, stores the payload,
 * configures the CaldeTra service and raises OnStartDataReceived.
 */
#nullable enable
using JalneTia.Common.Models;
using JalneTia.Common.Application.Company.Extensions;

namespace JalneTia;

public class StartUpDataHelper
{
    private StartupData? _startupData;
    /// <summary>
    /// Raised at the end of SetupStartupData, and also by ProcessStartUpData after a successful
    /// fresh load.
    /// </summary>
    public Action? OnStartDataReceived;

    public StartupData? StartupData
    {
        get => _startupData;
        set
        {
            // An equal value is ignored; the setter has no other side effect, so the check only
            // avoids reassigning the field.
            if (Equals(value, _startupData))
            {
                return;
            }
            _startupData = value;
        }
    }

    public async Task<bool> LoadStartupData(bool showLoading = true)
    {
        // The indicator is hidden in the finally block, so it disappears whether the request
        // returns, exits early or throws.
        if (showLoading)
        {
            ServiceManager.Current.UserInterfaceService.ShowBusyIndicator(AppStrings.Loading);
        }
        try
        {
            ServiceManager.StopwatchService.RecordEvent("GetStartupData");
            var startupData = await SystemRequests.GetStartupData();
            ServiceManager.StopwatchService.RecordEvent("GetStartupData complete");
            // False is returned only for a null payload; exceptions from the request propagate to
            // the caller.
            if (startupData == null)
            {
                return false;
            }

            // A logged-out user without a role gets an info bar message and a true result, but the
            // payload is not set up.
            if (AppContext.Current.AuthenticationHelper.HasLoggedOutNoRoleUser(startupData))
            {
                AppContext.Current.MainViewModel!.ShowInfoBarMessage(AppStrings.RoleNoAccessErrorMessage);
                return true;
            }

            SetupStartupData(startupData);
        }
        finally
        {
            if (showLoading)
            {
                ServiceManager.Current.UserInterfaceService.HideBusyIndicator();
            }
        }

        return true;
    }

    /// <summary>
    /// Being async void, it returns to its caller before the work completes. A held payload is set
    /// up again; otherwise a fresh one is loaded first.
    /// </summary>
    public async void ProcessStartUpData()
    {
        var startupData = AppContext.Current.StartUpDataHelper.StartupData;
        if (startupData == null)
        {
            var startupDataLoaded = await LoadStartupData();
            if (!startupDataLoaded)
            {
                return;
            }

            OnStartDataReceived?.Invoke();
        }
        else
        {
            SetupStartupData(startupData);
        }

        // Reached on either path unless loading returned false.
        ServiceManager.Current.ExceptionService.AttachUserInfoToException();
    }

    /// <summary>
    /// Order matters: the payload must be attached to the domain context before staff members and
    /// system options are read from it, and the staff member must be set before CaldeTraInit reads it.
    /// </summary>
    private void SetupStartupData(StartupData startupData)
    {
        ServiceManager.StopwatchService.RecordEvent("SetupStartupData");
        startupData.AttachToDomainContext(MellatraDomainContext.Default);
        // First throws if no staff member in the domain context matches the session's login id,
        // which stops setup before any later value is assigned.
        AppContext.Current.StaffMember =
            MellatraDomainContext.Default.CompanyStaffMembers.First(
                sm => sm.LoginId == AppContext.Current.SessionInfo.LoginId);
        AppContext.Current.DefaultMapBounds = startupData.DefaultMapBounds!;
        AppContext.Current.TimeZoneUtcOffset = startupData.TimeZoneUtcOffset;
        AppContext.Current.ReferralReward = startupData.ReferralReward;
        // FirstOrDefault leaves SystemOptions null when the domain context holds none.
        AppContext.Current.SystemOptions = MellatraDomainContext.Default.SystemOptions.FirstOrDefault();
        ApplyBadgeCounts(startupData.BadgeCollection);
        // Stored before CaldeTraInit because that method reads the country code back through
        // StartUpDataHelper.StartupData.
        AppContext.Current.StartUpDataHelper.StartupData = startupData;
        CaldeTraInit();
        OnStartDataReceived?.Invoke();
        ServiceManager.StopwatchService.RecordEvent("SetupStartupData complete");
    }

    private void CaldeTraInit()
    {
        ServiceManager.StopwatchService.RecordEvent("CaldeTraInit");
        var caldeTraService = ServiceManager.CaldeTraService;
        var appContext = AppContext.Current;
        var isCaldeTraEnabled = FeatureToggleHelper.IsFeatureEnabled(Feature.CaldeTra);
        EventLogger.LogEvent($"CaldeTraInit(): enabled:{isCaldeTraEnabled} subType:{appContext?.CompanyInfo?.SubscriptionType} staffMember:{appContext?.StaffMember?.UserName}");
        // When the feature is off, recording is cancelled and no identity or dimensions are set.
        if (!isCaldeTraEnabled)
        {
            caldeTraService.CancelRecording();
        }
        else
        {
            caldeTraService.Init();
            if (appContext?.StaffMember != null)
            {
                var staffMember = appContext.StaffMember;
                caldeTraService.SetUserIdentity(staffMember.Email!);
                var companyInfo = appContext.CompanyInfo;
                if (companyInfo != null)
                {
                    var isAdmin = (staffMember?.RoleId).ToRole() == Role.Admin;
                    var testAssigned =
                        appContext.SessionInfo?.TestsAssigned.FirstOrDefault(t => t.IsAssignedTo("TES-314"));

                    // Missing company size or industry is sent as 0 and a missing country code as
                    // "". testAssigned is null when no session test is assigned to "TES-314".
                    caldeTraService.SetDimensions(
                        companyInfo.Id,
                        companyInfo.CompanySize ?? 0,
                        companyInfo.IndustryId ?? 0,
                        appContext?.StartUpDataHelper?.StartupData?.Country?.Code ?? "",
                        isAdmin,
                        testAssigned);
                }
            }
        }
        ServiceManager.StopwatchService.RecordEvent("CaldeTraInit complete");
    }

    private void ApplyBadgeCounts(BadgeCollection? collection)
    {
        // A null collection resets both badge numbers to 0 instead of keeping the old values.
        ServiceManager.Current.UserInterfaceService.NewJobBadgeNumber = collection?.NewJobBadgeNumber ?? 0;
        ServiceManager.Current.UserInterfaceService.NewEnquiryBadgeNumber = collection?.NewEnquiryBadgeNumber ?? 0;
    }
}
