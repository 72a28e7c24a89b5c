/*
 * Android application entry point for the MAUI app. CreateMauiApp builds the app from the shared
 * MauiProgram builder, adding native effects, control handlers or compatibility renderers, and
 * platform services, and then gives the built service provider to AppContext. OnCreate publishes
 * the instance through Current. Helpers also save and read a staff member id in a conf file under
 * ApplicationData, and refresh the location service's authorization and mode.
 */
using System.IO;
using Android.App;
using JalneTia.Common.Application.Exceptions;
using JalneTia.Common.Pages.Common.Controls.HybridWebView;
using JalneTia.Common.Pages.Main;
using JalneTia.Common.Presentation.Components.Map;
using JalneTia.Common.Presentation.DrawingView;
using JalneTia.Common.Presentation.UserInterfaces.Interfaces;
using JalneTia.Framework.Controls.Handlers;
using JalneTia.Presentation.LocalNotifications;
using JalneTia.Presentation.UserInterfaces.Interfaces;
using Mellatra.Core;
using Mellatra.Core.Application.Attachments.Images.Interfaces;
using Mellatra.Core.Application.Migration.Steps.Interfaces;
using Mellatra.Core.Infrastructure.AccessPermissions.Interfaces;
using Mellatra.Core.Infrastructure.AppAttestation;
using Mellatra.Core.Infrastructure.Devices.Interfaces;
using Mellatra.Core.Infrastructure.Exceptions.Extensions;
using Mellatra.Core.Infrastructure.FilePickers.Interfaces;
using Mellatra.Core.Infrastructure.Images.Interfaces;
using Mellatra.Core.Infrastructure.Network.Interfaces;
using Mellatra.Core.Infrastructure.SecureStorage;
using Mellatra.Core.Presentation.UserInterfaces.ActionSheets.Interfaces;
using Mellatra.Core.Presentation.UserInterfaces.BusyIndicators.Interfaces;
using Mellatra.Core.Presentation.UserInterfaces.Dialogs.Interfaces;
using Mellatra.Core.Presentation.UserInterfaces.LocalNotifications;
using Mellatra.Core.Presentation.UserInterfaces.Toasts.Interfaces;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Compatibility.Hosting;
using HybridWebView = JalneTia.Common.Pages.Common.Controls.HybridWebView.HybridWebView;
using IExceptionService = Mellatra.Core.IExceptionService;

namespace JalneTia;

[Application(Debuggable = false)]
public class App : MauiApplication
{
    /// <summary>
    /// Null until OnCreate runs, so code reading it earlier gets null.
    /// </summary>
    public static App Current { get; private set; } = null;
    public const string GoogleMapsApiKey = "YOUR_GOOGLE_MAPS_API_KEY";
    private readonly string _logTag = "Application";

    /// <summary>
    /// The Android runtime uses this JNI handle constructor when it creates the managed application
    /// object.
    /// </summary>
    protected App(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
    {
    }

    /// <summary>
    /// The service provider is handed to AppContext only after Build, so AppContext services are
    /// not resolvable while the builder is still being configured.
    /// </summary>
    protected override MauiApp CreateMauiApp()
    {
        var currentAssembly = System.Reflection.Assembly.GetExecutingAssembly();

        // The effects callback is passed into the shared builder factory, which decides when to
        // apply it.
        var builder = MauiProgram.CreateMauiAppBuilder(SetupNativeEffects);
        builder.SetConfiguration(currentAssembly).SetupExceptionClient();

        builder.ConfigureMauiHandlers(SetupNativeRenderers);
        SetupDependencyServices(builder.Services);

        var mauiApp = builder.Build();
        AppContext.Current.SetServiceProvider(mauiApp.Services);

        return mauiApp;
    }

    /// <summary>
    /// Each line pairs a cross-platform effect type with its Android implementation.
    /// </summary>
    private static void SetupNativeEffects(IEffectsBuilder effects)
    {
        effects.Add<ClearEntry, ClearEntryEffect>();
        effects.Add<LifecycleEffect, LifecyclePlatformEffect>();
        effects.Add<NoUnderlineEffect, NoUnderlinePlatformEffect>();
    }

    /// <summary>
    /// Controls listed with AddCompatibilityRenderer use the legacy renderer path; the rest use
    /// MAUI handlers.
    /// </summary>
    private static void SetupNativeRenderers(IMauiHandlersCollection collection)
    {
        collection.AddCompatibilityRenderer(typeof(BorderlessDatePicker), typeof(BorderlessDatePickerRenderer));
        collection.AddHandler<BorderlessEntry, BorderlessEntryHandler>();
        collection.AddHandler<BorderlessNumericEntry, BorderlessNumericEntryHandler>();
        collection.AddHandler<BorderlessPicker, BorderlessPickerHandler>();
        collection.AddCompatibilityRenderer(typeof(BorderlessTimePicker), typeof(BorderlessTimePickerRenderer));
        collection.AddHandler<CompactButton, CompactButtonHandler>();
        collection.AddHandler<FlyoutPage, CustomFlyoutHandler>();
        collection.AddHandler<HybridWebView, HybridWebViewHandler>();
        collection.AddHandler<Label, CustomLabelHandler>();
        collection.AddHandler<ListViewSegmentedControl, ListViewSegmentedControlHandler>();
        collection.AddHandler<MapComponent, CustomMapHandler>();
        collection.AddHandler<MapPin, CustomMapPinHandler>();
        collection.AddHandler<NativeContentPage, NativeContentPageHandler>();
        collection.AddHandler<NavigationPage, NavigationPageHandler>();
        collection.AddHandler<SortableListView, SortableListViewRenderer>();
        collection.AddHandler<TintableImage, TintableImageHandler>();
        collection.AddHandler<WorkshopView, WorkshopViewHandler>();

        collection.AddCompatibilityRenderer(typeof(CustomWebView), typeof(CustomWebViewRenderer));
        collection.AddCompatibilityRenderer(typeof(FloatingActionButtonWrapper), typeof(FloatingActionButtonWrapperRenderer));
    }

    public override void OnCreate()
    {
        base.OnCreate();

        Current = this;
    }

    private void SetupDependencyServices(IServiceCollection serviceCollection)
    {
        // Native services are added before the shared ones. Where AppContext later registers the
        // same service type, the container resolves that later registration when one instance is
        // requested.
        AddNativeServices(serviceCollection);
        AppContext.Current.SetupServices(serviceCollection);
    }

    private static void AddNativeServices(IServiceCollection services)
    {
        // A singleton factory runs on first resolution, so these two entries keep whatever
        // MainActivity.Instance was at that moment.
        services.AddSingleton((IServiceProvider _) => MainActivity.Instance);
        services.AddSingleton<Android.Content.Context>((IServiceProvider _) => MainActivity.Instance);
        services.AddTransient<IAccessPermissionManager, MonoDroidAccessPermissionManager>();
        services.AddTransient<IActionSheetService, ActionSheetService>();
        services.AddTransient<IAppAttestationService, MonoDroidFirebaseAppCheckTokenService>();
        services.AddSingleton<IBusyIndicatorService, MonoDroidBusyIndicatorService>();
        services.AddTransient<IDocumentViewerService, MonoDroidDocumentViewerService>();
        services.AddTransient<IDrawingViewService, DrawingViewService>();
        services.AddSingleton<IGoogleAnalyticsService, MonoDroidGoogleAnalyticsService>();
        services.AddTransient<IImagePickerService, ImagePickerService>();
        services.AddSingleton<IKeyboardService, MonoDroidKeyboardService>();
        services.AddSingleton<ILocalNotificationService, LocalNotificationService>();
        services.AddTransient<INavigationService, MonoDroidNavigationService>();
        services.AddTransient<INetworkClientHandlerFactory, NetworkClientHandlerFactory>();
        services.AddTransient<IThreadingService, MonoDroidThreadingService>();
        services.AddTransient<IImageRotationService, ImageRotationService>();
        services.AddTransient<IImageFormatConverterService, ImageFormatConverterService>();
        // These factories read ServiceManager.Current on every resolution. The result is null when
        // ServiceManager.Current is null or its service is not the MonoDroid type.
        services.AddTransient<IApplicationInfoService, MonoDroidApplicationInfoService>((IServiceProvider _) => ServiceManager.Current?.ApplicationInfoService as MonoDroidApplicationInfoService);
        services.AddTransient<IDeviceService, MonoDroidDeviceService>((IServiceProvider _) => ServiceManager.Current?.DeviceService as MonoDroidDeviceService);
        services.AddTransient<IDialogService, DialogService>();
        services.AddSingleton<IExceptionService, ExceptionService>();
        services.AddTransient<IImageUtilityService, ImageUtilityService>();
        services.AddTransient<IScreenService, ScreenService>();
        services.AddTransient<IToastService, ToastService>();
        services.AddTransient<IUserInterfaceService, MonoDroidUserInterfaceService>((IServiceProvider _) => ServiceManager.Current?.UserInterfaceService as MonoDroidUserInterfaceService);
        services.AddTransient<ILegacySecureStorageService, LegacySecureStorageService>();
        services.AddTransient<IModalService, MonoDroidModalService>();
        services.AddTransient<IMediaService, MonoDroidMediaService>();
        services.AddTransient<IWorkspaceNavigationService, MonoDroidWorkspaceNavigationService>();
        services.AddSingleton<IPageQueueService, PageQueueService>();
        services.AddTransient<IUnifyPlatformBucket, UnifyPlatformBucket>();
    }

    /// <summary>
    /// OpenOrCreate does not truncate the file. A Guid is always written as 36 characters, so each
    /// write fully overwrites the id stored before it.
    /// </summary>
    public void SaveStaffMemberLoginIdToConf(Guid staffMemberId)
    {
        var path = GetConfFilePath();
        using FileStream fs = File.Open(path, FileMode.OpenOrCreate, FileAccess.Write);
        using StreamWriter writer = new StreamWriter(fs);
        writer.Write(staffMemberId);
    }

    /// <summary>
    /// File.OpenText throws if the conf file was never saved, and Guid.Parse throws on empty or
    /// malformed text.
    /// </summary>
    public Guid GetStaffMemberLoginIdFromConf()
    {
        var path = GetConfFilePath();
        string id = string.Empty;

        using (StreamReader sr = File.OpenText(path))
        {
            id = sr.ReadToEnd();
        }

        return Guid.Parse(id);
    }

    private static string GetConfFilePath()
    {
        // The file sits in the app's ApplicationData folder under a fixed name, shared by the save
        // and read methods.
        return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "mellatraStaffMember.conf");
    }

    public void UpdateLocationServiceTrackingMethod()
    {
        // The as cast yields null for any other location service type, and then both calls are
        // skipped. Authorization is refreshed before the mode is updated.
        var locationService = ServiceManager.Current.LocationService as MonoDroidLocationService;
        locationService?.RefreshLocationAuthorization();
        locationService?.UpdateLocationServiceMode();
    }
}
