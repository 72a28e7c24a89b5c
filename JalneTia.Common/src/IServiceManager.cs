/*
 * Single access point for eighteen services: app info, UI, device, location, notifications, media,
 * document viewer, navigation, phone, print, threading, analytics, places, CaldeTra, exceptions,
 * stopwatch, store interaction and contacts. Each one is a get-only property typed by its
 * interface.
 */
using Mellatra.Core;

namespace JalneTia
{
  public interface IServiceManager
    {
        IApplicationInfoService ApplicationInfoService { get; }
        IUserInterfaceService UserInterfaceService { get; }
        IDeviceService DeviceService { get; }
        ILocationService LocationService { get; }
        INotificationsService NotificationsService { get; }
        IMediaService MediaService { get; }
        IDocumentViewerService DocumentViewerService { get; }
        INavigationService NavigationService { get; }
        IPhoneService PhoneService { get; }
        IPrintService PrintService { get; }
        IThreadingService ThreadingService { get; }
        /// <summary>
        /// The analytics and places properties are named AnalyticsService and PlacesService, not
        /// after their interface types.
        /// </summary>
        IGoogleAnalyticsService AnalyticsService { get; }
        IGooglePlacesService PlacesService { get; }
        ICaldeTraService CaldeTraService { get; }
        IExceptionService ExceptionService { get; }
        IStopwatchService StopwatchService { get; }
        IStoreInteractionService StoreInteractionService { get; }
        IContactsService ContactsService { get; }
    }
}
