/*
 * Holds one instance of each platform service for the app, built against the main activity, and
 * exposes them through IServiceManager. The constructor registers the manager as current first,
 * then builds the services. UpdateContext can later rebuild most of them against a new activity.
 * The places and exception services come from the app's service container rather than being
 * constructed here.
 */
using Android.App;
using System;
using JalneTia.Common;
using IExceptionService = Mellatra.Core.IExceptionService;

namespace JalneTia
{
    //This also acts as a central point for instantiated classes during the life of the app (as long as the android process has not been killed)
    public class MonoDroidServiceManager : IServiceManager
    {
        //we need this so we have an activity we can build a dialogs for.

        public MainActivity AppMainActivity;

        #region Service backing fields

        /// <summary>
        /// Most of these are replaced on every UpdateContext call; the location service is set only
        /// in the constructor.
        /// </summary>
        private MonoDroidApplicationInfoService _applicationInfoService;
        private MonoDroidUserInterfaceService _userInterfaceService;
        private MonoDroidDeviceService _deviceService;
        private MonoDroidLocationService _locationService;
        private MonoDroidNotificationsService _notificationsService;
        private MonoDroidMediaService _mediaService;
        private MonoDroidDocumentViewerService _documentViewerService;
        private MonoDroidNavigationService _navigationService;
        private MonoDroidWebBrowserService _webBrowserService;
        private MonoDroidPhoneService _phoneService;
        private MonoDroidPrintService _printService;
        private MonoDroidThreadingService _threadingService;
        private MonoDroidGoogleAnalyticsService _analyticsService;
        private IGooglePlacesService _placesService;
        private MonoDroidMigrationService _migrationService;
        public IExceptionService _exceptionService;
        private MonoDroidStoreInteractionService _storeInteractionService;
        private MonoDroidContactsService _contactsService;

        #endregion

        #region Service accessor properties

        public IApplicationInfoService ApplicationInfoService => _applicationInfoService;
        public IUserInterfaceService UserInterfaceService => _userInterfaceService;
        public IDeviceService DeviceService => _deviceService;
        public ILocationService LocationService => _locationService;
        public INotificationsService NotificationsService => _notificationsService;
        public IMediaService MediaService => _mediaService;
        public IDocumentViewerService DocumentViewerService => _documentViewerService;
        public INavigationService NavigationService => _navigationService;
        public IWebBrowserService WebBrowserService => _webBrowserService;
        public IPhoneService PhoneService => _phoneService;
        public IPrintService PrintService => _printService;
        public IThreadingService ThreadingService => _threadingService;
        public IGoogleAnalyticsService AnalyticsService => _analyticsService;
        public IGooglePlacesService PlacesService => _placesService;
        public IMigrationService MigrationService => _migrationService;
        public IExceptionService ExceptionService => _exceptionService;
        public IStoreInteractionService StoreInteractionService => _storeInteractionService;
        public IContactsService ContactsService => _contactsService;
        /// <summary>
        /// These two are created once by initializers, before the constructor body runs, and
        /// UpdateContext does not rebuild them.
        /// </summary>
        public ICaldeTraService CaldeTraService { get; } = new MonoDroidCaldeTraService();
        public IStopwatchService StopwatchService { get; } = new StopwatchService();

        #endregion

        #region Initialization

        public MonoDroidServiceManager(MainActivity mainActivity)
        {
            AppMainActivity = mainActivity;
            // The services taken from the container (places, exceptions) read the application info and device
            // services through ServiceManager.Current, so this manager is current while it builds them.
            ServiceManager.SetupCurrentServiceManager(this);

            UpdateContext(mainActivity);
            // The location service is built only here, so it persists across later UpdateContext
            // calls.
            UpdateLocationService(mainActivity);
        }

        public void UpdateContext(MainActivity mainActivity)
        {
            // Each call replaces these services with new instances bound to the given activity.
            // State held by the old instances is not carried over, such as the UI service's modal
            // stacks, view pool and badge counts.
            _applicationInfoService = new MonoDroidApplicationInfoService(mainActivity);
            _deviceService = new MonoDroidDeviceService(mainActivity);
            _notificationsService = new MonoDroidNotificationsService(mainActivity);
            _mediaService = new MonoDroidMediaService(mainActivity);
            _documentViewerService = new MonoDroidDocumentViewerService(mainActivity);
            _navigationService = new MonoDroidNavigationService(mainActivity);
            _userInterfaceService = new MonoDroidUserInterfaceService(mainActivity);
            _webBrowserService = new MonoDroidWebBrowserService(mainActivity);
            _phoneService = new MonoDroidPhoneService(mainActivity);
            _printService = new MonoDroidPrintService(mainActivity);
            _threadingService = new MonoDroidThreadingService(mainActivity);
            _analyticsService = new MonoDroidGoogleAnalyticsService(mainActivity);
            // Resolved from the app container instead of being constructed with the activity.
            _placesService = AppContext.GetService<IGooglePlacesService>();
            _migrationService = new MonoDroidMigrationService(mainActivity);
            _exceptionService = AppContext.GetService<IExceptionService>();
            _storeInteractionService = new MonoDroidStoreInteractionService(mainActivity);
            // The contacts service takes no activity.
            _contactsService = new MonoDroidContactsService();
        }

        private void UpdateLocationService(MainActivity mainActivity)
        {
            _locationService = new MonoDroidLocationService(mainActivity);
        }

        #endregion

        public void CheckForStoragePermissions(Action action)
        {
            // Delegates to the current media service, which uses the activity passed to the last
            // UpdateContext.
            _mediaService.CheckForStoragePermissions(action);
        }
    }
}
