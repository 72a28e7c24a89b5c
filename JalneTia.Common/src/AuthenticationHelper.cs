/*
 * Drives sign-in, session extension, logout, device reauthorisation and account deletion. State
 * lives on the shared AppContext.Current object, and calls go back through
 * AppContext.Current.AuthenticationHelper rather than through this instance. The login entry
 * points choose between a manual login screen and a silent session extension. They then pass the
 * outcome to a callback, which starts startup-data processing when dashboard data should load.
 * Logout and account deletion both end in ClearInAppUserSettings, which nulls SessionInfo so
 * IsLoggedIn turns false, and then go on to PreLogin unless the caller supplies its own
 * continuation. Background extension and device reauthorisation refresh the session or device
 * cookies without the login screen.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using JalneTia.Common.Application.Cookies.Interfaces;
using JalneTia.Common.Infrastructure.Network.Exceptions;
using JalneTia.Common.Presentation.UserInterfaces;
using JalneTia.Common.Presentation.UserInterfaces.Interfaces;
using Mellatra.Core.Infrastructure.SecureStorage;
using Mellatra.Core.Infrastructure.SharedPreferences.Interfaces;

namespace JalneTia
{
    public class AuthenticationHelper
    {
        /// <summary>
        /// Both a session and a staff member must be present; ClearInAppUserSettings nulls
        /// SessionInfo, so this returns false after logout or account deletion.
        /// </summary>
        public bool IsLoggedIn()
        {
            return AppContext.Current.SessionInfo != null && AppContext.Current.StaffMember != null;
        }

        /// <summary>
        /// Forces a fresh manual login after the session has lapsed, returning early when the
        /// tracker already reports an expired session or no one is logged in.
        /// </summary>
        public void LoginForExpiredSession()
        {
            if (AppContext.Current.SessionTrackerHelper.IsSessionExpired || !AppContext.Current.AuthenticationHelper.IsLoggedIn())
            {
                return;
            }

            // The outgoing LoginId is recorded on the tracker, and the session cookie is cleared
            // so the stale session id is not sent with the next login request.
            AppContext.Current.SessionTrackerHelper.PreviousLoginId = AppContext.Current.SessionInfo?.LoginId;
            var cookieService = AppContext.GetService<ICookieService>();
            cookieService.ClearSessionIdCookie();
            // Passing true makes Login skip ExtendSession and go straight to the login screen; the
            // callback starts startup-data processing only when the login reports that dashboard
            // data should load.
            AppContext.Current.AuthenticationHelper.Login(true, AppContext.Current.SessionInfo.CompanyId, (bool shouldLoadDashboardData) =>
            {
                if (!shouldLoadDashboardData)
                {
                    return;
                }

                // The handler is subscribed before ProcessStartUpData so
                // FinishedStartDataProcessing is attached before the data-received event can be
                // raised.
                AppContext.Current.StartUpDataHelper.OnStartDataReceived += AppContext.Current.MainViewModel.FinishedStartDataProcessing;
                AppContext.Current.StartUpDataHelper.ProcessStartUpData();
            });
        }

        /// <summary>
        /// Opens the change-password flow with the reset prompt; the view model receives the
        /// callback and decides when to run it.
        /// </summary>
        public void ChangePassword(Action callback)
        {
            var viewModel = new ChangePasswordViewModel();
            viewModel.BeginChangePassword(AppStrings.StaffMemberResetNewPasswordDialogPrompt, callback);
        }

        /// <summary>
        /// Ordinary login: isSessionExpired false lets Login try a silent session extension first
        /// when a LoginID is stored and no PIN is set.
        /// </summary>
        public void Login()
        {
            AppContext.Current.AuthenticationHelper.Login(false, null, (bool shouldLoadDashboardData) =>
            {
                if (!shouldLoadDashboardData)
                {
                    return;
                }

                AppContext.Current.StartUpDataHelper.OnStartDataReceived += AppContext.Current.MainViewModel.FinishedStartDataProcessing;
                AppContext.Current.StartUpDataHelper.ProcessStartUpData();
            });
        }

        /// <summary>
        /// Awaitable form of Login(); the await covers the manual-login screen but not a silent
        /// extension, which LoginAsync starts without awaiting.
        /// </summary>
        public async Task LoginAsync()
        {
            await AppContext.Current.AuthenticationHelper.LoginAsync(false, null, (bool shouldLoadDashboardData) =>
            {
                if (!shouldLoadDashboardData)
                {
                    return;
                }

                AppContext.Current.StartUpDataHelper.OnStartDataReceived += AppContext.Current.MainViewModel.FinishedStartDataProcessing;
                AppContext.Current.StartUpDataHelper.ProcessStartUpData();
            });
        }

        /// <summary>
        /// HandleBeforeLogin always runs first. Example: not expired, PIN off and LoginID "abc"
        /// leads to ExtendSession; an expired session, PIN on or an empty LoginID leads to
        /// ManualLogin instead.
        /// </summary>
        public void Login(bool isSessionExpired, Guid? companyId, Action<bool> callback)
        {
            AppContext.Current.SessionTrackerHelper.HandleBeforeLogin(isSessionExpired);

            if (isSessionExpired || AppContext.Current.UserSettings.IsPinEnabled || string.IsNullOrEmpty(AppContext.Current.UserSettings.LoginID))
            {
                ManualLogin(callback);
                return;
            }

            ExtendSession(callback);
        }

        /// <summary>
        /// Same routing as Login, but the manual branch is awaited; ExtendSession is async void, so
        /// this task can complete before the extension finishes.
        /// </summary>
        public async Task LoginAsync(bool isSessionExpired, Guid? companyId, Action<bool> callback)
        {
            AppContext.Current.SessionTrackerHelper.HandleBeforeLogin(isSessionExpired);

            if (isSessionExpired || AppContext.Current.UserSettings.IsPinEnabled || string.IsNullOrEmpty(AppContext.Current.UserSettings.LoginID))
            {
                await ManualLoginAsync(callback);
            }
            else
            {
                ExtendSession(callback);
            }
        }

        /// <summary>
        /// With no stored LoginID the pre-login view is shown; otherwise a normal Login is
        /// attempted.
        /// </summary>
        public void PreLogin()
        {
            if (string.IsNullOrEmpty(AppContext.Current.UserSettings.LoginID))
            {
                AppContext.GetViewModel<PreLoginViewModel>().BeginShowingPreLoginView();
            }
            else
            {
                AppContext.Current.AuthenticationHelper.Login();
            }
        }

        /// <summary>
        /// Async void so the synchronous Login can start it. Actioned returns without calling the
        /// callback or HandleAfterLogin; FailedSessionExpired reports false and then runs
        /// HandleAfterLogin; any other result falls back to ManualLogin, which reports true later.
        /// </summary>
        private async void ExtendSession(Action<bool> callback)
        {
            var extendSessionResult = await AppContext.GetViewModel<StartUpLoadingViewModel>().ExtendSessionAsync();

            if (extendSessionResult == ExtendSessionResult.Actioned)
            {
                return;
            }

            bool expired = extendSessionResult == ExtendSessionResult.FailedSessionExpired;

            if (expired)
            {
                // False tells the callback not to load dashboard data, while HandleAfterLogin
                // still runs on this path.
                callback?.Invoke(false);
                AppContext.Current.SessionTrackerHelper.HandleAfterLogin();
            }
            else
            {
                ManualLogin(callback);
            }
        }

        /// <summary>
        /// The callback gets true only when the login view model runs its completion, and
        /// HandleAfterLogin runs after it, so startup-data processing has already begun by then.
        /// </summary>
        public void ManualLogin(Action<bool> callback)
        {
            AppContext.GetViewModel<LoginViewModel>().BeginLogin(() =>
            {
                callback?.Invoke(true);
                AppContext.Current.SessionTrackerHelper.HandleAfterLogin();
            });
        }
        /// <summary>
        /// Same completion order as ManualLogin, but the caller can await BeginLoginAsync.
        /// </summary>
        public async Task ManualLoginAsync(Action<bool> callback)
        {
            await AppContext.GetViewModel<LoginViewModel>().BeginLoginAsync(() =>
            {
                callback?.Invoke(true);
                AppContext.Current.SessionTrackerHelper.HandleAfterLogin();
            });
        }

        public async Task LogoutAsync(bool fullscreenLoader = false, Action action = null)
        {
            var modalService = AppContext.GetService<IModalService>();
            // The modal stack is copied to an array first so the loop does not enumerate the live
            // stack while pages are removed; a missing application, page or navigation yields an
            // empty array.
            var modals = Microsoft.Maui.Controls.Application.Current?.MainPage?.Navigation?.ModalStack?.ToArray() ?? Array.Empty<Microsoft.Maui.Controls.Page>();

            foreach (var modal in modals)
            {
                // Each modal is dismissed without animation before the busy indicator appears.
                await modalService.DismissAsync(modal.Navigation, false);
            }

            // fullscreenLoader true suppresses both showing and hiding the busy indicator, so the
            // two stay paired.
            if (!fullscreenLoader)
            {
                ServiceManager.Current.UserInterfaceService.ShowBusyIndicator(AppStrings.LoggingOut);
            }

            // The server logout is awaited before the language reset and local clearing; an
            // exception here ends the method before local state is cleared.
            await SystemRequests.Logout();
            LanguageHelper.SetLanguage(ServiceManager.DeviceService.CurrentDeviceLanguage);

            if (!fullscreenLoader)
            {
                ServiceManager.Current.UserInterfaceService.HideBusyIndicator();
            }

            ServiceManager.Current.ExceptionService.DetachUserInfoFromException();

            // Local state is wiped only after the server call, and PreLogin or the supplied action
            // runs last, so it sees a logged-out app.
            ClearInAppUserSettings();

            if (action == null)
            {
                AppContext.Current.AuthenticationHelper.PreLogin();
            }
            else
            {
                action.Invoke();
            }
        }

        /// <summary>
        /// Local-only logout with no server request, modal dismissal or language reset;
        /// DeleteAccount calls it after the server reports success.
        /// </summary>
        public void ClearUserSessionActivity(Action callback = null)
        {
            ServiceManager.Current.ExceptionService.DetachUserInfoFromException();

            ClearInAppUserSettings();

            if (callback == null)
            {
                AppContext.Current.AuthenticationHelper.PreLogin();
            }
            else
            {
                callback?.Invoke();
            }
        }

        /// <summary>
        /// First throws if startupData has no staff member with the session's LoginId. RoleId 1
        /// schedules logout on the main thread without awaiting it, so callers get true before
        /// logout finishes.
        /// </summary>
        public bool HasLoggedOutNoRoleUser(StartupData startupData)
        {
            var myInformation = startupData.StaffMembers.First(s => s.LoginId == AppContext.Current.SessionInfo.LoginId);

            if (myInformation.RoleId == 1) //no role
            {
                ServiceManager.Current.ThreadingService.InvokeOnMainThread(() => AppContext.Current.AuthenticationHelper.LogoutAsync());
                return true;
            }

            return false;
        }

        /// <summary>
        /// Refreshes the session without UI, suspending the inactivity timer while the stored
        /// SessionID and LoginID are exchanged for a new session.
        /// </summary>
        public async Task ExtendSessionInBackground()
        {
            var cookieService = AppContext.GetService<ICookieService>();
            var secureStorageService = AppContext.GetService<ISecureStorageService>();

            AppContext.Current.SessionTrackerHelper.IsTimerSuspended = true;

            var sessionId = await secureStorageService.GetAsync("SessionID");
            var loginId = await secureStorageService.GetAsync("LoginID");

            // Missing identifiers are reported through ExceptionHelper and no request is made.
            if (string.IsNullOrEmpty(sessionId) || string.IsNullOrEmpty(loginId))
            {
                ExceptionHelper.HandleException(new SessionIdentifierException("SessionId or LoginId is not set on ExtendSessionInBackground", sessionId, loginId));
                return;
            }

            LoginWithStartupData loginWithStartupData = null;

            try
            {
                (loginWithStartupData, _) = await LoginRequests.LoginWithSessionId(sessionId, loginId);
            }
            catch (Exception exception)
            {
                // Errors other than MellatraWebException are reported here, and
                // loginWithStartupData stays null, so the failure branch below runs.
                if (exception is not MellatraWebException)
                {
                    //MellatraWebException's have already been shown to the user
                    ExceptionHelper.HandleException(exception);
                }
            }

            // Success needs both a response and an authenticated session; the new SessionInfo
            // replaces the old one and the inactivity timer restarts.
            if (loginWithStartupData != null && loginWithStartupData.SessionInfo.IsAuthenticated)
            {
                AppContext.Current.SessionInfo = loginWithStartupData.SessionInfo;
                AppContext.Current.SessionTrackerHelper.ResetInActivityTimer();
            }
            else
            {
                cookieService.ClearSessionIdCookie();
                //Attempt to set the same session cookie so when authentication succeeds next, the previous cookie is still sent to the server.
                var sessionId2 = AppContext.Current.SessionInfo.SessionId.ToString();
                cookieService.SetSessionIdCookie(sessionId2);
            }

            // The timer resumes after either outcome of the request.
            AppContext.Current.SessionTrackerHelper.IsTimerSuspended = false;
        }

        /// <summary>
        /// Resets everything tied to the signed-in user: domain data, location updates, startup and
        /// sign-up data, session and device cookies, the time-zone offset, system options,
        /// SessionInfo and the UserPreferences shared preferences. Afterwards IsLoggedIn is false.
        /// </summary>
        public void ClearInAppUserSettings()
        {
            var cookieService = AppContext.GetService<ICookieService>();
            var sharedPreferencesService = AppContext.GetService<ISharedPreferencesService>();

            MellatraDomainContext.Default.Clear();
            AppContext.Current.MainViewModel.StopLocationUpdates();
            AppContext.Current.StartUpDataHelper.StartupData = null;

            //Very important to clear this effectively signalling the user is logging out. We reestablish when signing in.
            AppContext.Current.SignUpData = null;
            AppContext.Current.SignUpDataLanguage = null;

            cookieService.ClearSessionIdCookie();
            AppContext.Current.TimeZoneUtcOffset = 0;
            AppContext.Current.SystemOptions = null;
            AppContext.Current.SessionInfo = null;
            sharedPreferencesService.RemoveAll("UserPreferences");
            cookieService.ClearDeviceIdCookie();
        }

        /// <summary>
        /// Async void wrapper that lets the retry in ReauthoriseDeviceAsync restart the flow
        /// without awaiting it.
        /// </summary>
        public async void ReauthoriseDevice()
        {
            await ReauthoriseDeviceAsync();
        }
        public async Task ReauthoriseDeviceAsync()
        {
            // The verification view is modal and AllowBack is false, so it cannot be backed out
            // of.
            var view = new DeviceVerificationViewModel(null,
                                                       (lwsd) =>
                                                       {
                                                           // A null result still dismisses the modal but leaves
                                                           // startup data and the device cookie unchanged; a
                                                           // non-null result stores both.
                                                           if (lwsd != null)
                                                           {
                                                               AppContext.Current.StartUpDataHelper.StartupData = lwsd.StartupData;
                                                               var cookieService = AppContext.GetService<ICookieService>();
                                                               cookieService.SetDeviceIdCookie(lwsd.SessionInfo.DeviceId.ToString());
                                                           }
                                                           ServiceManager.Current.UserInterfaceService.DismissModalView(this, TransitionAnimation.Slide);
                                                       })
            {
                AllowBack = false,
                PresentationStyle = ViewPresentationStyle.Modal
            };

            // Success returns with the modal still open, and the completion callback above handles
            // the rest; only a failed code request prompts the user.
            var response = await view.RequestVerificationCode();
            if (!response.Success)
            {
                var confirm = await ServiceManager.Current.UserInterfaceService.ConfirmAsync("", "Server error", "Logout", "Try again");
                // A true answer restarts the whole flow through ReauthoriseDevice and a false
                // answer logs out on the main thread; neither call is awaited.
                if (confirm)
                {
                    ReauthoriseDevice();
                }
                else
                {
                    ServiceManager.Current.ThreadingService.InvokeOnMainThread(() => AppContext.Current.AuthenticationHelper.LogoutAsync());
                }
            }
        }

        /// <summary>
        /// A failed server request returns false and keeps the session. Success resets the language
        /// to the device language and clears local state, which ends in PreLogin.
        /// </summary>
        public async Task<bool> DeleteAccount()
        {
            ServiceManager.Current.UserInterfaceService.ShowBusyIndicator(AppStrings.DeletingAccount);

            var result = await SystemRequests.DeleteAccount();

            ServiceManager.Current.UserInterfaceService.HideBusyIndicator();

            if (!result)
            {
                return false;
            }

            LanguageHelper.SetLanguage(ServiceManager.DeviceService.CurrentDeviceLanguage);
            ClearUserSessionActivity();
            return true;
        }
    }
}
