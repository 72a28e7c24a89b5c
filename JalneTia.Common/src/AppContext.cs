using Microsoft.Extensions.DependencyInjection;
using JalneTia.Common.Application;
using JalneTia.Common.Application.Extensions;
using Mellatra.Core.Application.FeatureAccess.Interfaces;

namespace JalneTia
{
    /// <summary>
    /// The state of the running app: who is signed in, the company's settings and start-up data, the
    /// helpers that run the session, and the service provider that the code resolves services from.
    /// </summary>
    public class AppContext : ICurrentStaffMemberProvider, ICompanyInfoProvider, IViewModelStackProvider
    {
        private static AppContext _current;
        private UserSettings _userSettings;
        private SessionInfo _sessionInfo;
        private string _tempDirectory;

        public static AppContext Current => _current ??= new AppContext();

        /// <summary>
        /// Set by the platform head straight after the MAUI app is built.
        /// </summary>
        public static IServiceProvider ServiceProvider { get; private set; }

        public static T GetService<T>()
        {
            return ServiceProvider.GetService<T>();
        }

        /// <summary>
        /// Resolves a view model from the container; a workspace, when given, becomes its workspace.
        /// </summary>
        public static T GetViewModel<T>(IWorkspace workspace = null) where T : ViewModel
        {
            var viewModel = GetService<T>();
            if (workspace != null)
            {
                viewModel.Workspace = workspace;
            }
            return viewModel;
        }

        /// <summary>
        /// Adds the shared views, view models and services; the platform head adds its own first.
        /// </summary>
        public void SetupServices(IServiceCollection services)
        {
            services.RegisterViews();
            services.RegisterViewModels();
            services.RegisterServices();
        }

        public void SetServiceProvider(IServiceProvider serviceProvider)
        {
            ServiceProvider = serviceProvider;
        }

        #region Session state

        public StaffMemberEntity StaffMember { get; set; }
        public SystemOptionEntity SystemOptions { get; set; }
        /// <summary>
        /// The session of the signed-in login; its id and the login's are kept in the user settings (secure
        /// storage), where the session extension and the location updates read them.
        /// </summary>
        public SessionInfo SessionInfo
        {
            get => _sessionInfo;
            set
            {
                _sessionInfo = value;
                UserSettings.SessionID = value?.SessionId?.ToString() ?? string.Empty;
                UserSettings.LoginID = value?.LoginId.ToString() ?? string.Empty;
            }
        }
        public MainViewModel MainViewModel { get; set; }
        public GeoBounds DefaultMapBounds { get; set; }
        public string ReferralReward { get; set; }
        public Mellatra.SignUpData SignUpData { get; set; }
        public string SignUpDataLanguage { get; set; }
        public bool SchedulerFirstLoad { get; set; } = true;

        /// <summary>
        /// Hours the company's time zone is ahead of UTC; dates in the database are company times.
        /// </summary>
        public double TimeZoneUtcOffset { get; set; }

        /// <summary>
        /// The company of the session, out of the companies the login belongs to.
        /// </summary>
        public Common.Application.Company.Models.CompanyInfo CompanyInfo =>
            SessionInfo?.Companies?.FirstOrDefault(c => c.Id == SessionInfo.CompanyId) ?? SessionInfo?.Companies?.FirstOrDefault();

        public UserSettings UserSettings => _userSettings ??= UserSettings.Load();

        public void ReloadUserSettings()
        {
            _userSettings = UserSettings.Load();
        }

        public List<Connection> Connections => StartUpDataHelper.StartupData?.Connections ?? new List<Connection>();
        public List<ConnectedCompany> ConnectedCompanies => StartUpDataHelper.StartupData?.ConnectedCompanies ?? new List<ConnectedCompany>();

        public bool CanAccessForms => GetService<IFeatureAccessService>().IsFormsAndCertificatesAvailable();
        public bool AreSMSRemindersEnabled => GetService<IFeatureAccessService>().IsSmsAppointmentRemindersEnabled();

        #endregion

        #region Helpers

        public StartUpDataHelper StartUpDataHelper { get; } = new StartUpDataHelper();
        public AuthenticationHelper AuthenticationHelper { get; } = new AuthenticationHelper();
        public SessionTrackerHelper SessionTrackerHelper { get; } = new SessionTrackerHelper();
        public ViewModelStack ViewModelStack { get; } = new ViewModelStack();

        #endregion

        #region Time and files

        public DateTime GetNow()
        {
            return UTCDateTimeToDatabaseDateTime(DateTime.UtcNow);
        }

        public DateTime GetToday()
        {
            return GetNow().Date;
        }

        public DateTime UTCDateTimeToDatabaseDateTime(DateTime utcDateTime)
        {
            return DateTime.SpecifyKind(utcDateTime.AddHours(TimeZoneUtcOffset), DateTimeKind.Unspecified);
        }

        /// <summary>
        /// The app's own folder for temporary files; created on first use.
        /// </summary>
        public string TempDirectory
        {
            get
            {
                _tempDirectory ??= Path.Combine(Path.GetTempPath(), "JalneTia");
                Directory.CreateDirectory(_tempDirectory);
                return _tempDirectory;
            }
        }

        #endregion
    }
}
