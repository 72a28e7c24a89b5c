/*
 * Builds the app's dependency-injection graph on a Microsoft.Extensions.DependencyInjection
 * service collection through three extension methods: one for the root views, one for view models,
 * and one that binds interfaces to implementations for services, repositories, data sources and
 * providers. Nothing is resolved here. Each call only adds a descriptor, so all three methods must
 * run before the service provider is built; a type whose dependencies were never registered fails
 * only when it is first resolved. The main contract is lifetimes: singletons are built once and
 * shared, transients are rebuilt on every resolution, and several factory lambdas return objects
 * read from AppContext.Current or static instances at resolution time.
 */
using GoogleApi.Extensions;
using Microsoft.Extensions.DependencyInjection;
using Mindscape.Raygun4Net;
using PhoneNumbers;
using Mellatra.Core.Application.Attachments;
using Mellatra.Core.Application.Attachments.GenericFiles;
using Mellatra.Core.Application.Attachments.GenericFiles.Interfaces;
using Mellatra.Core.Application.Attachments.Images;
using Mellatra.Core.Application.Attachments.Images.Interfaces;
using Mellatra.Core.Application.Attachments.Interfaces;
using Mellatra.Core.Application.Authentication.Interfaces;
using Mellatra.Core.Application.Badges;
using Mellatra.Core.Application.Badges.Interfaces;
using Mellatra.Core.Application.Bills.Interfaces;
using Mellatra.Core.Application.CommonPasswords.Interfaces;
using Mellatra.Core.Application.FeatureAccess.Interfaces;
using Mellatra.Core.Application.Files.LocalStorage.Interfaces;
using Mellatra.Core.Application.Freemium.Interfaces;
using Mellatra.Core.Application.GeoLocation;
using Mellatra.Core.Application.Jobs.Interfaces;
using Mellatra.Core.Application.Loggers.Interfaces;
using Mellatra.Core.Application.Messaging;
using Mellatra.Core.Application.Messaging.Interfaces;
using Mellatra.Core.Application.Migration.Interfaces;
using Mellatra.Core.Application.Migration.Steps.Interfaces;
using Mellatra.Core.Application.Navigation.Interfaces;
using Mellatra.Core.Application.Notes.Interfaces;
using Mellatra.Core.Application.Payments;
using Mellatra.Core.Application.Payments.Interfaces;
using Mellatra.Core.Application.Sales;
using Mellatra.Core.Application.Sessions.Interfaces;
using Mellatra.Core.Application.StaffMembers.Interfaces;
using Mellatra.Core.Application.SystemOptions;
using Mellatra.Core.Application.SystemOptions.Interfaces;
using Mellatra.Core.Application.Tasks.Interfaces;
using Mellatra.Core.Data.Common.Interfaces;
using Mellatra.Core.Data.Repositories.Jobs;
using Mellatra.Core.Data.Repositories.Jobs.DataSources.Interfaces;
using Mellatra.Core.Data.Repositories.Jobs.Interfaces;
using Mellatra.Core.Data.Repositories.Notes.DataSources;
using Mellatra.Core.Data.Repositories.Notes.DataSources.Interfaces;
using Mellatra.Core.Data.Repositories.Notes.Interfaces;
using Mellatra.Core.Data.Repositories.Settings.DataSources.Interfaces;
using Mellatra.Core.Data.Repositories.Settings.Interfaces;
using Mellatra.Core.Data.Repositories.StaffMembers.DataSources.Interfaces;
using Mellatra.Core.Data.Repositories.StaffMembers.Interfaces;
using Mellatra.Core.Data.Repositories.Tasks.DataSources.Interfaces;
using Mellatra.Core.Data.Repositories.Tasks.Interfaces;
using Mellatra.Core.Data.SystemOptions.DataSources.Interfaces;
using Mellatra.Core.Data.SystemOptions.Interfaces;
using Mellatra.Core.Infrastructure.Analytics;
using Mellatra.Core.Infrastructure.Applications.Interfaces;
using Mellatra.Core.Infrastructure.Browser.Interfaces;
using Mellatra.Core.Infrastructure.Camera.Interfaces;
using Mellatra.Core.Infrastructure.Configurations.Interfaces;
using Mellatra.Core.Infrastructure.Devices.Interfaces;
using Mellatra.Core.Infrastructure.Files;
using Mellatra.Core.Infrastructure.Files.Interfaces;
using Mellatra.Core.Infrastructure.GeoLocation;
using Mellatra.Core.Infrastructure.Loggers.Interfaces;
using Mellatra.Core.Infrastructure.Mappings.Places.Interfaces;
using Mellatra.Core.Infrastructure.Network.Interfaces;
using Mellatra.Core.Infrastructure.PhoneNumbers.Interfaces;
using Mellatra.Core.Infrastructure.SecureStorage;
using Mellatra.Core.Infrastructure.SharedPreferences.Interfaces;
using Mellatra.Core.Infrastructure.Lifecycle.Interfaces;
using Mellatra.Core.Presentation.Network.Interfaces;
using Mellatra.Core.Presentation.Payments.Interfaces;
using Mellatra.Core.Presentation.UserInterfaces.LocalNotifications;
using Mellatra.Core.Data.Repositories.Settings;
using Mellatra.Core.Data.Repositories.Notes;
using Mellatra.Core.Infrastructure.Lifecycle;
using JalneTia.Common.Application.Authentication;
using JalneTia.Common.Application.Bills;
using JalneTia.Common.Application.Cookies.Interfaces;
using JalneTia.Common.Application.Cookies;
using JalneTia.Common.Application.Email.Interfaces;
using JalneTia.Common.Application.Email;
using JalneTia.Common.Application.FeatureAccess;
using JalneTia.Common.Application.Freemium;
using JalneTia.Common.Application.Language.Interfaces;
using JalneTia.Common.Application.Language;
using JalneTia.Common.Application.Notes;
using JalneTia.Common.Application.StaffMembers;
using JalneTia.Common.Application.TextAssistant.Interfaces;
using JalneTia.Common.Application.TextAssistant;
using JalneTia.Common.Application.Utilities.Signature;
using JalneTia.Common.Data.Repositories.Jobs.DataSource;
using JalneTia.Common.Data.Repositories.Notes.DataSources;
using JalneTia.Common.Data.Repositories.Settings;
using JalneTia.Common.Data.Repositories.StaffMembers.DataSource;
using JalneTia.Common.Data.Repositories.SystemOptions;
using JalneTia.Common.Data.Repositories.Tasks.DataSources;
using JalneTia.Common.Domain.Common;
using JalneTia.Common.Domain.Sessions;
using JalneTia.Common.Infrastructure.Camera;
using JalneTia.Common.Infrastructure.Clipboard;
using JalneTia.Common.Infrastructure.Clipboard.Interfaces;
using JalneTia.Common.Infrastructure.Mappings.Places;
using JalneTia.Common.Infrastructure.Network;
using JalneTia.Common.Infrastructure.PhoneNumbers;
using JalneTia.Common.Infrastructure.SecureStorage;
using JalneTia.Common.Models;
using JalneTia.Common.Pages.Main;
using JalneTia.Common.Presentation.Network;
using JalneTia.Common.Presentation.Payments;
using JalneTia.Common.Services.Settings;
using JalneTia.Common.Services.FilePicker;
using JalneTia.Common.Services.Jobs;
using System.Diagnostics.Metrics;

namespace JalneTia.Common.Application.Extensions
{
    /// <summary>
    /// Holds only stateless extension methods, so the three calls may run in any order against the
    /// same collection. Only their combined result matters when the provider is built.
    /// </summary>
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Registers the two root UI objects. Both are singletons, so the container returns the
        /// same view and application instance every time they are requested.
        /// </summary>
        public static void RegisterViews(this IServiceCollection services)
        {
            // As a singleton, the first resolution creates this view and the container keeps it
            // for its own lifetime. Any state the view holds survives across every request for it.
            services.AddSingleton<MainMauiView>();
            services.AddSingleton<MainApplication>();
        }

        /// <summary>
        /// Registers view models. Only the main view model is shared; every other one is transient,
        /// so each resolution gets a fresh instance with no state carried over from the last page
        /// that used that type.
        /// </summary>
        public static void RegisterViewModels(this IServiceCollection services)
        {
            // This is the only singleton view model. It matches the singleton MainMauiView above,
            // so the main view model outlives any single navigation.
            services.AddSingleton<MainMauiViewModel>();
            // From here to the next blank line, the container builds each type itself by choosing
            // a constructor and resolving its parameters. Any parameter type it cannot resolve
            // makes resolution throw at that point, not at registration.
            services.AddTransient<AccountCreatedWithOptionsViewModel>();
            services.AddTransient<ChangeMobileNumberViewModel>();
            services.AddTransient<CompanySizeViewModel>();
            services.AddTransient<CompanyTrialSourceViewModel>();
            services.AddTransient<ContactPreferencesViewModel>();
            services.AddTransient<DocumentThemeDetailViewModel>();
            services.AddTransient<EmailDialogViewModel>();
            services.AddTransient<EmailTemplateDetailViewModel>();
            services.AddTransient<EmailTemplateListViewModel>();
            services.AddTransient<FreemiumToTrialPromotionalViewModel>();
            services.AddTransient<GraphicalActionSheetViewModel>();
            services.AddTransient<JobSettingsViewModel>();
            services.AddTransient<LocationSettingsViewModel>();
            services.AddTransient<LoginViewModel>();
            services.AddTransient<MoreViewModel>();
            services.AddTransient<NoteAttachmentViewModel>();
            services.AddTransient<PreLoginViewModel>();
            services.AddTransient<PricingLevelDetailViewModel>();
            services.AddTransient<PricingLevelListViewModel>();
            services.AddTransient<QuickCameraPhotosNoteDetailViewModel>();
            services.AddTransient<QuickFilesNoteDetailViewModel>();
            services.AddTransient<QuickTextNoteDetailViewModel>();
            services.AddTransient<QuickPickPhotosNoteDetailViewModel>();
            services.AddTransient<ReferralViewModel>();
            services.AddTransient<SalesViewModel>();
            services.AddTransient<SignaturePadViewModel>();
            services.AddTransient<TimesheetEntryDetailViewModel>();
            services.AddTransient<ToDoListViewModel>();
            services.AddTransient<ToDoDetailViewModel>();
            services.AddTransient<WorkshopViewModel>();
            services.AddTransient<ZendeskViewModel>();
            services.AddTransient<ZendeskMessengerViewModel>();
            services.AddTransient<LogsDirectoryViewModel>();
            services.AddTransient<StartUpLoadingViewModel>();

            // In this group, factory lambdas call the constructors directly and pass null! for
            // every argument, so the container resolves none of their parameters. The lambdas run
            // on every resolution, so each request still gets a new object. The null-forgiving
            // operator only silences nullable warnings at compile time; the constructors really
            // receive null.
            services.AddTransient(_ => new ConnectionsListViewModel(null!));
            services.AddTransient(_ => new CustomerListViewModel(null!));
            services.AddTransient(_ => new EnquiryListViewModel(null!));
            services.AddTransient(_ => new EstimateListViewModel(null!));
            // This constructor and the SchedulerViewModel one below each take two arguments, and
            // both arguments are given as null!.
            services.AddTransient(_ => new FreemiumSchedulerViewModel(null!, null!));
            services.AddTransient(_ => new InvoiceListViewModel(null!));
            services.AddTransient(_ => new JobListViewModel(null!));
            services.AddTransient(_ => new PurchasesListViewModel(null!));
            services.AddTransient(_ => new SchedulerViewModel(null!, null!));
            services.AddTransient(_ => new SettingsViewModel(null!));
            services.AddTransient(_ => new SupplierListViewModel(null!));
            services.AddTransient(_ => new TimesheetsViewModel(null!));

            // Flyout, map and payment view models go back to container-built transients, so their
            // constructor dependencies are resolved from the registrations in RegisterServices.
            services.AddTransient<CustomerFlyoutViewModel>();
            services.AddTransient<EstimateFlyoutViewModel>();
            services.AddTransient<InvoiceFlyoutViewModel>();
            services.AddTransient<JobFlyoutViewModel>();
            services.AddTransient<MapJobListViewModel>();
            services.AddTransient<MapStaffMemberListViewModel>();
            services.AddTransient<MapV2ViewModel>();
            services.AddTransient<PurchaseFlyoutViewModel>();
            services.AddTransient<SupplierFlyoutViewModel>();
            services.AddTransient<TimesheetFlyoutViewModel>();
            services.AddTransient<WebPaymentViewModel>();

            // Also container-built and transient, like the group above.
            services.AddTransient<NewJobTaskDetailViewModel>();
        }

        /// <summary>
        /// Binds service interfaces to implementations. Lifetime is chosen per line: AddSingleton
        /// shares one instance, AddTransient builds a new one per resolution, and lambda overloads
        /// decide at resolution time what to return. A singleton that takes a transient dependency
        /// keeps that one transient instance for the singleton's whole lifetime.
        /// </summary>
        public static void RegisterServices(this IServiceCollection services)
        {
            // Delegates to the GoogleApi library's own registration helper, passing true, before
            // the app's own bindings are added.
            services.AddGoogleApiClients(true);

            // Registered as a concrete class with no interface, so consumers must request
            // StartUpEventHelper itself.
            services.AddTransient<StartUpEventHelper>();
            services.AddTransient<IDeepLinkHandler, DeepLinkHandler>();
            // A singleton, so one notification handler receives every notification for the
            // container's lifetime, and any state it keeps is shared.
            services.AddSingleton<INotificationHandler, NotificationHandler>();
            // Both page helpers are named with full namespaces so they resolve to the JalneTia
            // presentation types.
            services.AddTransient<JalneTia.Common.Presentation.UserInterfaces.Interfaces.INavigationPageCreator, JalneTia.Common.Presentation.UserInterfaces.NavigationPageCreator>();
            // The JalneTia.Common.Presentation.UserInterfaces namespace is not imported, so the
            // full name is the only way to reach this implementation.
            services.AddTransient<JalneTia.Common.Presentation.UserInterfaces.Interfaces.IPageManager, JalneTia.Common.Presentation.UserInterfaces.PageManager>();

            // The factory runs on the first resolution and the container caches its result. It
            // returns libphonenumber's shared PhoneNumberUtil instance, which is built around the
            // library's bundled phone metadata.
            services.AddSingleton(_ => PhoneNumberUtil.GetInstance());
            // A transient wrapper; each resolution gets a new PhoneNumberUtilities, and any
            // PhoneNumberUtil it takes is the single shared one registered above.
            services.AddTransient<IPhoneNumberUtilities, PhoneNumberUtilities>();
            // The interface comes from the Mellatra core namespace and the implementation from
            // JalneTia. The fully qualified names pin down exactly which pair is bound.
            services.AddTransient<Mellatra.Core.Application.PhoneNumbers.IPhoneNumberService, JalneTia.Common.Application.PhoneNumbers.PhoneNumberService>();

            // Transient, so each consumer gets its own SecureStorageService wrapper.
            services.AddTransient<ISecureStorageService, SecureStorageService>();

            // JalneTia.Common.Infrastructure.Analytics is not imported, while the Mellatra
            // analytics namespace is, so the full name is required to bind this implementation.
            services.AddTransient<IAnalytics, JalneTia.Common.Infrastructure.Analytics.Analytics>();
            services.AddTransient<IAppSettings, AppSettings>();
            services.AddTransient<IAttachmentConfigurationService, AttachmentConfigurationService>();
            services.AddTransient<IAttachmentProcessingService, AttachmentProcessingService>();
            // One BadgeService is shared app-wide, so badge state held inside it is seen by every
            // consumer.
            services.AddSingleton<IBadgeService, BadgeService>();
            services.AddTransient<IBillOcrService, BillOcrService>();
            // Transient, so each consumer gets its own BillPdfFilePickParams object.
            services.AddTransient<JalneTia.Common.Application.Bills.Interfaces.IBillPdfFilePickParams, BillPdfFilePickParams>();
            // Several registrations here and below use full namespaces because both the Mellatra
            // and JalneTia namespaces are imported, and that spelling fixes which implementation
            // is bound.
            services.AddTransient<IBrowserService, Mellatra.Core.Infrastructure.Browser.BrowserService>();
            services.AddTransient<ICameraService, CameraService>();
            services.AddTransient<JalneTia.Common.Infrastructure.Clipboard.Interfaces.IClipboardService, ClipboardService>();
            // Only the Interfaces namespace of CommonPasswords is imported, so the implementation
            // needs its full name.
            services.AddTransient<ICommonPasswordsService, Mellatra.Core.Application.CommonPasswords.CommonPasswordsService>();
            services.AddTransient<ICookieService, CookieService>();
            services.AddTransient<IAppConfigurationProvider, AppConfigurationProvider>();
            services.AddTransient<IEmailService, EmailService>();
            services.AddTransient<IFeatureAccessService, FeatureAccessService>();
            // The lambda reads AppContext.Current on every resolution, so a consumer built after
            // the session changes sees the new entitlements; objects already holding an earlier
            // instance keep it. The null-conditional makes the factory return null when
            // SessionInfo is null instead of throwing.
            services.AddTransient<IFeatureEntitlementProvider>(_ => AppContext.Current.SessionInfo?.FeatureEntitlements);
            services.AddTransient<IFeatureFlagService, FeatureFlagService>();
            services.AddTransient<IFileConfiguration, FileConfiguration>();
            services.AddTransient<IFilePickerService, FilePickerService>();
            services.AddTransient<IFileService, FileService>();
            services.AddTransient<IFreemiumService, FreemiumService>();
            services.AddTransient<IGenericFileProcessingService, GenericFileProcessingService>();
            services.AddTransient<IGeoLocationClient, GeoLocationClient>();
            services.AddTransient<IGeoLocationService, GeoLocationService>();
            // The Mellatra core implementation is bound here by full name, while the service on
            // the next line comes from the imported JalneTia mappings namespace.
            services.AddTransient<IGooglePlacesClient, Mellatra.Core.Infrastructure.Mappings.Places.GooglePlacesClient>();
            services.AddTransient<IGooglePlacesService, GooglePlacesService>();
            services.AddTransient<IJobNoteLegacyDataSource, JobNoteLegacyDataSource>();
            services.AddTransient<IJobApiDataSource, JobApiDataSource>();
            services.AddTransient<IJobLegacyDataSource, JobLegacyDataSource>();
            services.AddTransient<IJobRepository, JobRepository>();
            services.AddTransient<IJobService, Mellatra.Core.Application.Jobs.JobService>();
            // A singleton, so one job timer notification service lives for the container's
            // lifetime. The JalneTia presentation namespace is not imported, so the full name is
            // needed.
            services.AddSingleton<IJobTimerLocalNotificationService, JalneTia.Common.Presentation.UserInterfaces.JobTimerLocalNotificationService>();
            // Both the interface and the implementation are spelled in full, which binds this
            // exact pair from JalneTia.Common.Services.Jobs.
            services.AddTransient<JalneTia.Common.Services.Jobs.IJobTaskService, JalneTia.Common.Services.Jobs.JobTaskService>();
            services.AddTransient<ILanguageHelper, LanguageHelperWrapper>();
            // A singleton, so every consumer that resolves ILifecycleService gets the same
            // LifecycleService instance.
            services.AddSingleton<ILifecycleService, LifecycleService>();
            services.AddTransient<ILocalFileStorageService, Mellatra.Core.Application.Files.LocalStorage.LocalFileStorageService>();
            services.AddTransient<IImageProcessingService, ImageProcessingService>();
            services.AddTransient<IImageResolverService, ImageResolverService>();
            // The main navigation service is a singleton, while IPageNavigationService further
            // down is transient. Navigation state kept in the main service is therefore shared,
            // and the page service is new per consumer.
            services.AddSingleton<IMainNavigationService, MainNavigationService>();
            // JalneTia.Common.Application.Map is not imported, so both map registrations name the
            // interface and the implementation in full.
            services.AddTransient<JalneTia.Common.Application.Map.Interfaces.IMapService, JalneTia.Common.Application.Map.MapService>();
            services.AddTransient<JalneTia.Common.Application.Map.Interfaces.IMapPinService, JalneTia.Common.Application.Map.MapPinService>();
            services.AddTransient<IMessagingService, MessagingService>();
            services.AddTransient<INetworkService, NetworkService>();

            // Note registrations run from the factory for legacy data sources up to the core
            // NoteService. Every one of them is transient, so each resolution builds a new chain
            // down to its data sources.
            services.AddTransient<INoteLegacyDataSourceFactory, NoteLegacyDataSourceFactory>();
            services.AddTransient<INoteAttachmentPipeline, NoteAttachmentPipeline>();
            services.AddTransient<INoteManager, NoteManager>();
            services.AddTransient<INoteRepository, NoteRepository>();
            services.AddTransient<INoteService, Mellatra.Core.Application.Notes.NoteService>();
            services.AddTransient<IObjectMapper, ObjectMapper>();
            services.AddTransient<IPageNavigationService, PageNavigationService>();
            services.AddTransient<IPaymentOptionViewService, PaymentOptionViewService>();
            services.AddTransient<IPaymentService, PaymentService>();
            services.AddTransient<ITextAssistantService, TextAssistantService>();
            services.AddTransient<IRolePermissionService, RolePermissionService>();
            services.AddTransient<IRouteService, RouteService>();
            services.AddTransient<ISalesService, SalesService>();
            // The referral namespaces are not imported, which is why both types carry full names.
            services.AddTransient<JalneTia.Common.Application.Referrals.Interfaces.IReferralDataProvider, JalneTia.Common.Application.Referrals.ReferralDataProvider>();
            services.AddTransient<IRegisterDeviceService, RegisterDeviceService>();

            // From here to the end, registrations are mostly transient, with a few lambdas that
            // expose existing objects rather than creating new ones.
            services.AddTransient<ISessionProvider, SessionProvider>();
            services.AddTransient<ISharedPreferencesService, Mellatra.Core.Infrastructure.SharedPreferences.SharedPreferencesService>();
            services.AddTransient<JalneTia.Common.Application.Utilities.Signature.Interfaces.ISignatureCaptureService, SignatureCaptureService>();
            services.AddTransient<IStaffMemberApiDataSource, StaffMemberApiDataSource>();
            services.AddTransient<IStaffMemberLegacyDataSource, StaffMemberLegacyDataSource>();
            // The staff member repository and service come from Mellatra core by full name, and
            // the two data sources above come from the imported JalneTia DataSource namespace.
            services.AddTransient<IStaffMemberRepository, Mellatra.Core.Data.Repositories.StaffMembers.StaffMemberRepository>();
            services.AddTransient<IStaffMemberService, Mellatra.Core.Application.StaffMembers.StaffMemberService>();
            services.AddTransient<ISettingsProvider, Mellatra.Core.Infrastructure.Configurations.SettingsProvider>();
            services.AddTransient<ISupportService, SupportService>();
            services.AddTransient<ISystemDirectoryService, SystemDirectoryService>();
            services.AddTransient<ISystemOptionsLegacyDataSource, SystemOptionsLegacyDataSource>();
            services.AddTransient<ISystemOptionsRepository, Mellatra.Core.Data.SystemOptions.SystemOptionsRepository>();
            services.AddTransient<ISystemOptionsService, SystemOptionsService>();
            services.AddTransient<ITaskApiDataSource, Mellatra.Core.Data.Repositories.Tasks.DataSources.TaskApiDataSource>();
            services.AddTransient<ITaskLegacyDataSource, TaskLegacyDataSource>();
            services.AddTransient<ITaskRepository, Mellatra.Core.Data.Repositories.Tasks.TaskRepository>();
            services.AddTransient<ITaskService, Mellatra.Core.Application.Tasks.TaskService>();
            // Returns the UserSettings object held by AppContext.Current at resolution time, so
            // the container never builds a device id provider of its own.
            services.AddTransient<IMellatraDeviceIdProvider>(_ => AppContext.Current.UserSettings);
            // The registration is transient, but the lambda always returns UserActionLog.Instance.
            // Every consumer therefore shares that one object.
            services.AddTransient<IUserActionLog>(_ => UserActionLog.Instance);
            // AppContext.Current is handed out for three interfaces: this one,
            // ICompanyInfoProvider and IViewModelStackProvider. All three resolve to whatever
            // object is current at that moment, not to a separate instance each.
            services.AddTransient<ICurrentStaffMemberProvider>(_ => AppContext.Current);
            services.AddTransient<IStaffProvider, StaffProvider>();
            services.AddTransient<ICompanyInfoProvider>(_ => AppContext.Current);
            // Unlike the entitlements lambda, this one has no null-conditional. It returns
            // SessionInfo as it is, including null when no session is set.
            services.AddTransient<ISessionInfoProvider>(_ => AppContext.Current.SessionInfo);
            // Evaluated on each resolution. StartUpDataHelper must be non-null by then, because
            // the lambda dereferences it to read StartupData.
            services.AddTransient<IStartupDataProvider>(_ => AppContext.Current.StartUpDataHelper.StartupData);
            services.AddTransient<IViewModelStackProvider>(_ => AppContext.Current);
            services.AddTransient<IApplicationInformationService, Mellatra.Core.Infrastructure.Applications.ApplicationInformationService>();
            // One cookie store is shared for the container's lifetime, so cookies placed in it by
            // one consumer are visible to every other consumer of ICookieStorage.
            services.AddSingleton<ICookieStorage, Mellatra.Core.Infrastructure.Network.CookieStorage>();
            services.AddTransient<IDeviceInfoService, Mellatra.Core.Infrastructure.Devices.DeviceInfoService>();
            services.AddTransient<IAppServiceClientFacade, AppServiceClientFacade>();
            services.AddTransient<ILogService, Mellatra.Core.Application.Loggers.LogService>();
            services.AddTransient<IMemoryLogClient, Mellatra.Core.Infrastructure.Loggers.Clients.MemoryLogClient>();
            services.AddTransient<IPersistentLogClient, Mellatra.Core.Infrastructure.Loggers.Clients.PersistentLogClient>();
            services.AddTransient<INetworkUtilities, Mellatra.Core.Infrastructure.Network.NetworkUtilities>();
            services.AddTransient<INetworkClient, Mellatra.Core.Infrastructure.Network.NetworkClient>();
            // A singleton. Every consumer of INetworkErrorHandler reports to the same handler
            // instance.
            services.AddSingleton<INetworkErrorHandler, NetworkErrorHandler>();
            services.AddTransient<IUserAgentService, Mellatra.Core.Infrastructure.Devices.UserAgentService>();
            // The three tax rate registrations cover service, repository and legacy data source.
            // All are transient.
            services.AddTransient<ITaxRateSettingsService, TaxRateSettingsService>();
            services.AddTransient<ITaxRateSettingRepository, TaxRateSettingRepository>();
            services.AddTransient<ITaxRateSettingLegacyDataSource, TaxRateSettingLegacyDataSource>();
            // The settings migration service and its step services are all transient, so each
            // resolution of the migration service gets newly built steps.
            services.AddTransient<ISettingsMigrationService, Mellatra.Core.Application.Migration.SettingsMigrationService>();
            services.AddTransient<ICleanUpSensitiveDataFromSharedPreferences, Mellatra.Core.Application.Migration.Steps.CleanUpSensitiveDataFromSharedPreferences>();
            // This migration step is the only one of the three whose implementation comes from an
            // imported namespace rather than a full Mellatra name.
            services.AddTransient<IMigrateSecureStorage, MigrateSecureStorage>();
            services.AddTransient<IMigrateIsPinEnabled, Mellatra.Core.Application.Migration.Steps.MigrateIsPinEnabled>();
        }
    }
}
