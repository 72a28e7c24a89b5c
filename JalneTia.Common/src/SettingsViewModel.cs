/*
 * Serves as the root settings menu, where each Navigate method builds or fetches the view model
 * for one settings area and opens it on the current workspace, either directly or through
 * SettingsHelper. Staff member and company info are cached from the shared app context on first
 * read and replaced by Refresh, while OnLoadDefaultData fetches startup data into the default
 * domain context and raises IsLoading around that call. Logout and account deletion are exposed as
 * commands created on first use, and deletion passes two confirmation prompts before the
 * authentication helper is asked to delete the account. Help entry points choose their destination
 * from feature flags and the runtime platform.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.ApplicationModel;
using Mellatra.Core.Application.Navigation.Enumerations;
using JalneTia.Common.Application.Company.Extensions;

namespace JalneTia
{
    /// <summary>
    /// Root settings menu. Each Navigate method opens one settings area on the current workspace.
    /// </summary>
    public class SettingsViewModel : BaseMenuViewModel
    {
        /// <summary>
        /// Resolved once in the constructor and read only by NavigateToHelpAndSupport to choose
        /// which help view to open.
        /// </summary>
        private readonly IFeatureFlagService _featureFlagService;

        private ICommand _logoutCommand;
        private ICommand _deleteAccountCommand;
        private StaffMemberEntity _staffMember;
        private Common.Application.Company.Models.CompanyInfo _companyInfo;
        private bool _isLoading;

        /// <summary>
        /// Built on first read and reused afterwards; the command passes logout to the
        /// authentication helper on the app context.
        /// </summary>
        public ICommand LogoutCommand => this._logoutCommand ?? (this._logoutCommand = new Command(() =>
        {
            AppContext.Current.AuthenticationHelper.LogoutAsync();
        }));

        /// <summary>
        /// Also built on first read; it only calls OnDeleteAccount, where both confirmations and
        /// the delete request happen.
        /// </summary>
        public ICommand DeleteAccountCommand => this._deleteAccountCommand ?? (this._deleteAccountCommand = new Command(() =>
        {
            OnDeleteAccount();
        }));

        /// <summary>
        /// Asks a service resolved from the app context on every read; the result is not stored,
        /// unlike the field set in the constructor.
        /// </summary>
        public bool IsSMSAddOnEnabled => AppContext.GetService<IFeatureFlagService>().IsSMSAddOnEnabled();

        /// <summary>
        /// The delete option is offered only to the account owner of a demo or trial company that
        /// has no connections.
        /// </summary>
        public bool IsDeleteAccountVisible =>
            AppContext.Current.StaffMember.IsAccountOwner &&
            (AppContext.Current.CompanyInfo.IsDemo() || AppContext.Current.CompanyInfo.IsTrial()) &&
            (!AppContext.Current.Connections.Any());

        /// <summary>
        /// The same Settings key that the scheduler and timesheet settings pages report.
        /// </summary>
        public override PageNavigationKey? NavigationKey => PageNavigationKey.Settings;

        public StaffMemberEntity StaffMember
        {
            // Reads the staff member and company info from the app context on first access.
            // Refresh reloads them and raises change notifications.
            get => this._staffMember ?? (this._staffMember = AppContext.Current.StaffMember);
            set => SetProperty(ref this._staffMember, value);
        }

        /// <summary>
        /// Like StaffMember, the context is read only while the field is null, so once a value is
        /// cached, later changes in the context appear only after Refresh assigns them.
        /// </summary>
        public Common.Application.Company.Models.CompanyInfo CompanyInfo
        {
            get => this._companyInfo ?? (this._companyInfo = AppContext.Current.CompanyInfo);
            set => SetProperty(ref this._companyInfo, value);
        }

        /// <summary>
        /// For example, an AppVersion of 2.4 is shown as "Version 2.4".
        /// </summary>
        public string Version => "Version " + ServiceManager.ApplicationInfoService.AppVersion;

        /// <summary>
        /// True only when the options' theme template type, compared as an int, equals the New
        /// member of DocumentTemplateThemeNewType.
        /// </summary>
        public bool IsDocumentThemesSettingEnabled => AppContext.Current.SystemOptions.NewDocumentThemeTemplateType == (int)DocumentTemplateThemeNewType.New;

        /// <summary>
        /// True only while OnLoadDefaultData is waiting on startup data, so a bound indicator can
        /// show the load in progress.
        /// </summary>
        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        public SettingsViewModel(IWorkspace workspace)
            : base(workspace)
        {
            this._featureFlagService = AppContext.GetService<IFeatureFlagService>();
        }

        /// <summary>
        /// The loading flag is cleared after the load completes, returns null or throws.
        /// </summary>
        protected override async void OnLoadDefaultData()
        {
            IsLoading = true;
            try
            {
                await LoadStartupData();
            }
            catch (Exception)
            {
                // The page finishes loading without startup data.
            }
            IsLoading = false;
        }

        public async void Refresh()
        {
            // Assigning through the properties rather than the fields is what raises change
            // notifications for bound views.
            StaffMember = AppContext.Current.StaffMember;
            CompanyInfo = AppContext.Current.CompanyInfo;
        }

        public void ChangeSessionCompany()
        {
            // Demo companies are listed first, then the rest sorted by name.
            var companies = AppContext.Current.SessionInfo.Companies
                .OrderByDescending(c => c.IsDemo())
                .ThenBy(c => c.CompanyName);

            // The same picker instance both collects the choice and performs the session switch
            // inside its callback.
            var selectCompanyViewModel = new SelectCompanyViewModel(Workspace);
            selectCompanyViewModel.BeginSelectCompany(companies, async (companySelected, companyInfo) =>
            {
                // A selection that arrives without company info is handled like a cancel, so the
                // session company stays unchanged.
                if (companySelected && companyInfo != null)
                {
                    await selectCompanyViewModel.ChangeSessionCompany(companyInfo);
                }

                // Goes back to the dashboard even when the picker is cancelled.
                await AppContext.Current.MainViewModel.NavigateToDashboardAfterLogin(true);
            });
        }

        public void NavigateToMyInformationSettingsView()
        {
            var viewModel = new MyInformationSettingsViewModel(Workspace);
            viewModel.LoadAndView();
        }

        public void NavigateToNotificationsView()
        {
            new NotificationSettingsViewModel(Workspace).OpenView(TransitionAnimation.Slide);
        }

        public void NavigateToPrivacyAndSecurityView()
        {
            var viewModel = new PrivacyAndSecuritySettingsViewModel(Workspace);
            viewModel.LoadAndView();
        }

        public void NavigateToLocationSettingsView()
        {
            // This view model comes from the app context instead of being built here, so its
            // workspace must be assigned before OpenView is called.
            var viewModel = AppContext.GetViewModel<LocationSettingsViewModel>();
            viewModel.Workspace = Workspace;
            viewModel.OpenView(TransitionAnimation.Slide);
        }

        public void NavigateToStaffMemberList()
        {
            // Pushed onto the workspace stack, unlike the areas opened through OpenView or
            // LoadAndView.
            new StaffMemberListViewModel(Workspace).PushViewOnToWorkspace(TransitionAnimation.Slide);
        }

        public async void NavigateToHelpAndSupport()
        {
            // Messenger takes precedence over the classic help view. When neither flag is on,
            // nothing happens.
            if (_featureFlagService.IsZendeskMessengerEnabled())
            {
                // Resolved from the app context together with the current workspace, then shown
                // modally.
                var zendeskMessengerViewModel = AppContext.GetViewModel<ZendeskMessengerViewModel>(Workspace);
                await zendeskMessengerViewModel.PresentModalViewAsync();
            }
            else if (_featureFlagService.IsZendeskEnabled())
            {
                // The classic help view receives this page's ScreenName.
                var viewModel = new ZendeskViewModel(Workspace, ScreenName);

                await viewModel.PresentModalViewAsync();
            }
        }

        public void NavigateToHelp()
        {
            // On iOS, help is a prefilled support email opened in the device mail client; other
            // platforms open a help site in the browser. Both branches send the same analytics
            // event.
            if (Device.RuntimePlatform == Device.iOS)
            {
                ServiceManager.DeviceService.DeviceEmailClient.Open(
                    new[] { "support@helpdesk.example" }, 
                    "Mellatra iOS Help",
                    string.Empty);
                SendAnalyticsEvent(new AnalyticsEvent
                {
                    Category = "UserSettings_InAppSettingClicked",
                    Action = "HelpAndSupport",
                    Label = "Navigated to help site"
                });
            }
            else
            {
                // Sent before the browser launch starts, so the event is recorded whatever the
                // launch result is.
                SendAnalyticsEvent(new AnalyticsEvent
                {
                    Category = "UserSettings_InAppSettingClicked",
                    Action = "HelpAndSupport",
                    Label = "Navigated to help site"
                });

                // Freemium companies get their own help page. The launch task is not awaited.
                Launcher.OpenAsync(AppContext.Current.CompanyInfo.IsFreemium() ? SupportHelper.PageLinks.Freemium : "https://help.helpdesk.example/hc");
            }
        }

        public void NavigateToPriceListView()
        {
            var viewModel = new PriceListViewModel(Workspace);
            viewModel.LoadAndView();
        }

        public void NavigateToCompanyInfoSettingsView()
        {
            SettingsHelper.GoToCompanySettings(Workspace);
        }

        public void NavigateToSchedulerSettingsView()
        {
            // The scheduler page reads working-day times from the shared options in its
            // constructor, so it shows the values held when it opens.
            var viewModel = new SchedulerSettingsViewModel(Workspace);
            viewModel.LoadAndView();
        }

        public void NavigateToDocumentThemesView()
        {
            SettingsHelper.GoToDocumentThemes(Workspace);
        }

        public void NavigateToTimesheetSettingsView()
        {
            var viewModel = new TimesheetSettingsViewModel(Workspace);
            viewModel.LoadAndView();
        }

        public async void NavigateToReferralView()
        {
            var viewModel = AppContext.GetViewModel<ReferralViewModel>(Workspace);
            await viewModel.PushViewOnToWorkspaceAsync(TransitionAnimation.Slide);
        }

        public void NavigateToBillingRatesView()
        {
            SettingsHelper.GoToBillingRates(Workspace);
        }

        public void NavigateToQuoteSettingsView()
        {
            var viewModel = new QuoteSettingsViewModel(Workspace);
            viewModel.LoadAndView();
        }

        public void NavigateToInvoiceSettingsView()
        {
            var viewModel = new InvoiceSettingsViewModel(Workspace);
            viewModel.LoadAndView();
        }

        public async void NavigateToKitsSettings()
        {
            // The helper's task is awaited here, but callers get no task back and cannot wait for
            // the navigation to finish.
            await SettingsHelper.GoToKits(Workspace);
        }

        public async void NavigateToIntegrationsSettings()
        {
            await SettingsHelper.GoToIntegrations(Workspace);
        }

        public void NavigateToPaymentMethodsSettings()
        {
            SettingsHelper.GoToInvoicePayments(Workspace);
        }

        public void NavigateToEnquiriesSettings() 
        {
            SettingsHelper.GoToEnquiriesSettings(Workspace);
        }

        public void NavigateToJobSettings()
        {
            SettingsHelper.GoToJobSettings(Workspace);
        }
        
        public async void NavigateToEmailTemplateSettings()
        {
            // The email template page is asked for the workspace presentation style explicitly,
            // where other areas rely on their helper's own choice.
            await SettingsHelper.GoToEmail(Workspace, ViewPresentationStyle.Workspace);
        }

        public void NavigateToPricingLevelsSettings()
        {
            SettingsHelper.GoToPricingLevel(Workspace);
        }

        public void NavigateToBillsPurchasesSettings()
        {
            SettingsHelper.GoToBillsPurchasesSettings(Workspace);
        }

        public void NavigateToTaxSettingsView()
        {
            SettingsHelper.GoToTaxSettings(Workspace);
        }

        public void NavigateToTextMessagesSettingsView()
        {
            SettingsHelper.GoToTextMessagesSettings(Workspace);
        }

        public void NavigateToSubscriptionSettingsView()
        {
            SettingsHelper.GoToSubscriptionSettings(Workspace);
        }

        public void NavigateToWebsiteSettingsView()
        {
            SettingsHelper.GoToWebsiteSettings(Workspace);
        }

        private async void OnDeleteAccount()
        {
            // Deletion needs two confirmations in a row, a yes/no prompt and then typing the word
            // to confirm. Declining either one stops the process.
            var deleteAccountConfirmed = await ConfirmAsync(AppStrings.DeleteAccount, AppStrings.DeleteAccountMessage,
                AppStrings.Cancel, AppStrings.Delete, true);
            if (!deleteAccountConfirmed)
            {
                return;
            }

            // This second prompt is reached only after the first one is accepted.
            var deleteAccountTypeConfirmed = await TypeToConfirm(AppStrings.DeleteAccountConfirmTitle,
                AppStrings.DeleteAccountConfirmMessage, AppStrings.Delete, AppStrings.Cancel, AppStrings.Delete, true);
            if (!deleteAccountTypeConfirmed)
            {
                return;
            }

            // Called only after both prompts succeed; its result decides whether the
            // deleted-account alert appears.
            var deleteAccountSuccess = await AppContext.Current.AuthenticationHelper.DeleteAccount();
            // No message is shown when deletion fails.
            if (deleteAccountSuccess)
            {
                await AlertAsync(AppStrings.AccountDeletedAlertTitle, AppStrings.AccountDeletedAlertMessage);
            }
        }

        /// <summary>
        /// Static because it uses only shared services: it fetches startup data and attaches it to
        /// the default domain context that the settings pages submit through.
        /// </summary>
        private static async Task LoadStartupData()
        {
            var startupData = await SystemRequests.GetStartupData();
            // Nothing is attached when no startup data is returned.
            startupData?.AttachToDomainContext(MellatraDomainContext.Default);
        }
    }
}
