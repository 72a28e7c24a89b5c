/*
 * Gives app code one static place to reach each platform service. One IServiceManager is stored,
 * and every static property forwards to the matching member of that instance when read, so setup
 * must run before any property is used.
 */
namespace JalneTia
{
    /// <summary>
    /// Hands out the platform services. The platform head creates its IServiceManager at start and
    /// sets it with SetupCurrentServiceManager; the static members read through Current.
    /// </summary>
    public static class ServiceManager
    {
        /// <summary>
        /// Only SetupCurrentServiceManager can change this, and it stays null until that call.
        /// </summary>
        public static IServiceManager Current { get; private set; }

        /// <summary>
        /// Calling again replaces the stored manager, so later reads of the properties below go to
        /// the new one.
        /// </summary>
        public static void SetupCurrentServiceManager(IServiceManager serviceManager)
        {
            Current = serviceManager;
        }

        /// <summary>
        /// Each property reads Current on every access and caches nothing, so any of them throws
        /// NullReferenceException while Current is null.
        /// </summary>
        public static IApplicationInfoService ApplicationInfoService => Current.ApplicationInfoService;
        public static IUserInterfaceService UserInterfaceService => Current.UserInterfaceService;
        public static IDeviceService DeviceService => Current.DeviceService;
        public static ILocationService LocationService => Current.LocationService;
        public static INotificationsService NotificationsService => Current.NotificationsService;
        public static IMediaService MediaService => Current.MediaService;
        public static IDocumentViewerService DocumentViewerService => Current.DocumentViewerService;
        public static INavigationService NavigationService => Current.NavigationService;
        public static IPhoneService PhoneService => Current.PhoneService;
        public static IPrintService PrintService => Current.PrintService;
        public static IThreadingService ThreadingService => Current.ThreadingService;
        public static IGoogleAnalyticsService AnalyticsService => Current.AnalyticsService;
        public static IGooglePlacesService PlacesService => Current.PlacesService;
        public static ICaldeTraService CaldeTraService => Current.CaldeTraService;
        public static IExceptionService ExceptionService => Current.ExceptionService;
        public static IStopwatchService StopwatchService => Current.StopwatchService;
        public static IStoreInteractionService StoreInteractionService => Current.StoreInteractionService;
        public static IContactsService ContactsService => Current.ContactsService;
    }
}
