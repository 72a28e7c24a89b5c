/*
 * Builds the settings screen as a list of sections made of tappable rows, each described by a
 * SettingsItem with an icon, title, accessory type, click action and a CanView predicate. The
 * application section is always shown. The account section is only built for non-freemium
 * companies when the LinkToWebSettings feature is on, and it is only added if at least one of its
 * rows is visible. Each rebuild evaluates every predicate once, keeps the visible rows, sorts them
 * by SortIndex and refills the bound Sections collection. Rebuilds happen on every OnAppearing and
 * whenever MainViewModel raises SettingsUpdated; that subscription is made in the constructor and
 * removed in OnDispose.
 */
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Mellatra.Core.Application.FeatureAccess.Interfaces;
using JalneTia.Common.Application.Company.Extensions;
using JalneTia.Common.Views.Common.Controls.Modern;

namespace JalneTia;

public partial class SettingsView : MauiView<SettingsViewModel>
{
    /// <summary>
    /// Value for RightAccessoryType on rows that open a screen inside the app.
    /// </summary>
    public const string DisclosureType = "Disclosure";
    /// <summary>
    /// Value for RightAccessoryType on rows that lead outside the app; the Help and Document Themes
    /// rows switch to it when their in-app screen is unavailable.
    /// </summary>
    public const string ExternalLinkType = "ExternalLink";
    /// <summary>
    /// Bound list of sections, refilled in place by SetupSections rather than replaced, so the
    /// binding keeps pointing at the same instance.
    /// </summary>
    public FastObservableCollection<Models.SettingsSection> Sections { get; } = [];
    private readonly IFeatureAccessService _featureAccessService;
    private readonly IFeatureFlagService _featureFlagService;
    /// <summary>
    /// Keeps LoadDefaultData to the first appearance, while Refresh and the section rebuild still
    /// run on every appearance.
    /// </summary>
    private bool _isLoaded = false;
    private ICommand _closeCommand;

    /// <summary>
    /// Created on first access and reused after that; it only forwards to GoBack.
    /// </summary>
    public ICommand CloseCommand => _closeCommand ??= new RelayCommand(GoBack);

    public SettingsView(SettingsViewModel viewModel) : base(viewModel)
    {
        // Both services are resolved once here and used later by CanView predicates and by
        // IsZendeskAvailable.
        _featureAccessService = AppContext.GetService<IFeatureAccessService>();
        _featureFlagService = AppContext.GetService<IFeatureFlagService>();
        // BindingContext is set before InitializeComponent, so bindings created by the XAML
        // already have the view model as their source.
        BindingContext = viewModel;

        InitializeComponent();
        // This event holds a reference to the view until OnDispose removes the handler; a missing
        // unsubscribe would keep rebuilding sections for a view that is gone.
        AppContext.Current.MainViewModel.SettingsUpdated += OnSettingsUpdated;
    }

    protected override void OnAppearing()
    {
        // The order here is Refresh, then SetupSections, then the one-time load. View-model state
        // that predicates read, such as IsDocumentThemesSettingEnabled and IsSMSAddOnEnabled, is
        // therefore read after the refresh.
        base.OnAppearing();
        ViewModel.Refresh();
        SetupSections();
        if (_isLoaded)
        {
            return;
        }
        // The flag is set before LoadDefaultData is called, so a second appearance returns early
        // even if that call is still in progress.
        _isLoaded = true;
        ViewModel.LoadDefaultData();
    }

    /// <summary>
    /// Evaluated on every access rather than cached, so each rebuild sees the current company info.
    /// </summary>
    private bool IsFreemium => AppContext.Current.CompanyInfo.IsFreemium();

    /// <summary>
    /// The role service is resolved on every call, and the method is used directly as a CanView
    /// predicate, so the permission is re-checked on each rebuild.
    /// </summary>
    private bool CanAccessStaffSettings()
    {
        var rolePermissionService = AppContext.GetService<IRolePermissionService>();
        return rolePermissionService.CanAccessStaffSettings();
    }

    /// <summary>
    /// This check gates most of the account rows, either alone or combined with a feature check.
    /// </summary>
    private bool CanAccessSettings()
    {
        var rolePermissionService = AppContext.GetService<IRolePermissionService>();
        return rolePermissionService.CanAccessSettings();
    }

    /// <summary>
    /// The application section is always added, even when filtering leaves it empty. The account
    /// section is skipped when it is null or has no visible rows. For example, for a freemium
    /// company SetupAccountSettingsSection returns null, so Sections ends up holding only the
    /// application section.
    /// </summary>
    private void SetupSections()
    {
        var appSettingsSection = SetupApplicationSettingsSection();
        var accountSettingsSection = SetupAccountSettingsSection();
        var allSections = new List<Models.SettingsSection> { appSettingsSection };
        if (accountSettingsSection != null && accountSettingsSection.Any())
        {
            allSections.Add(accountSettingsSection);
        }
        Sections.Fill(allSections);
    }

    private Models.SettingsSection SetupApplicationSettingsSection()
    {
        // Rows are declared in full, then filtered by CanView and sorted by SortIndex at the end
        // of the method.
        var section = new Models.SettingsSection(AppStrings.AppSettingsTitle);
        var settings = new[]
        {
            new Models.SettingsItem
            {
                // Indexes here are fixed numbers. The debug row uses 100 so that it sorts after
                // every other row.
                SortIndex = 0,
                LeftAccessory = ImageSourceHelper.SettingsMyInfo,
                Title = AppStrings.MyInformationTitle,
                RightAccessoryType = DisclosureType,
                ClickAction = ViewModel.NavigateToMyInformationSettingsView,
                AutomatedId = "MyInformation"
            },
            new Models.SettingsItem
            {
                SortIndex = 1,
                LeftAccessory = ImageSourceHelper.SettingsNotifications,
                Title = AppStrings.NotificationSettingsTitle,
                RightAccessoryType = DisclosureType,
                ClickAction = ViewModel.NavigateToNotificationsView,
                CanView = () => LanguageHelper.FeatureAvailableForLanguages(),
                AutomatedId = "Notifications"
            },
            new Models.SettingsItem
            {
                SortIndex = 2,
                LeftAccessory = ImageSourceHelper.SettingsLocation,
                Title = AppStrings.LocationSettingsTitle,
                RightAccessoryType = DisclosureType,
                ClickAction = ViewModel.NavigateToLocationSettingsView,
                CanView = () => !IsFreemium,
                AutomatedId = "LocationSettings"
            },
            new Models.SettingsItem
            {
                SortIndex = 3,
                LeftAccessory = ImageSourceHelper.SettingsSecurity,
                Title = AppStrings.PrivacyAndSecuritySettingsTitle,
                RightAccessoryType = DisclosureType,
                ClickAction = ViewModel.NavigateToPrivacyAndSecurityView,
                CanView = () => !IsFreemium,
                AutomatedId = "Security"
            },
            new Models.SettingsItem
            {
                SortIndex = 4,
                LeftAccessory = ImageSourceHelper.SettingsCompanyInfo,
                Title = AppStrings.ChangeAccountTitle,
                RightAccessoryType = DisclosureType,
                ClickAction = ViewModel.ChangeSessionCompany,
                CanView = () => !IsFreemium && AppContext.Current.SessionInfo.Companies.Length > 1,
                AutomatedId = "ChangeAccount"
            },
            new Models.SettingsItem
            {
                SortIndex = 5,
                LeftAccessory = ImageSourceHelper.SettingsHelp,
                Title = AppStrings.HelpAndSupport,
                RightAccessoryType = IsZendeskAvailable() ? DisclosureType : ExternalLinkType,
                ClickAction = IsZendeskAvailable() ? ViewModel.NavigateToHelpAndSupport : ViewModel.NavigateToHelp,
                AutomatedId = "Help"
            },
            new Models.SettingsItem
            {
                SortIndex = 100,
                LeftAccessory = ImageSourceHelper.SettingsStaff,
                Title = "Debug",
                RightAccessoryType = DisclosureType,
                ClickAction = ShowDebugInfo,
                CanView = () => ConfigurationHelper.IsDebug
            }
        };
        // Visibility is decided once per rebuild. A change in role, flags or company data shows up
        // only after the next OnAppearing or SettingsUpdated. The earlier IsZendeskAvailable calls
        // in the Help row are also evaluated only while this array is built.
        section.Fill(settings.Where(item => item.CanView()).OrderBy(item => item.SortIndex));
        return section;
    }

    private bool IsZendeskAvailable()
    {
        // Either Zendesk flag is enough. When it is true, the Help row uses the in-app
        // NavigateToHelpAndSupport with a disclosure accessory; otherwise it uses NavigateToHelp
        // with an external-link accessory.
        return _featureFlagService.IsZendeskEnabled() || _featureFlagService.IsZendeskMessengerEnabled();
    }

    private Models.SettingsSection SetupAccountSettingsSection()
    {
        // Returning null here tells SetupSections to leave the account section out completely.
        if (IsFreemium || !AppSettings.IsFeatureEnabled(Feature.LinkToWebSettings))
        {
            return null;
        }
        // The first row takes sortIndex as 0, and each later row uses ++sortIndex, which gives 1,
        // 2, 3 and so on in declaration order. Display order therefore follows the array order,
        // and a row inserted in the middle renumbers the rows after it on its own.
        var sortIndex = 0;
        var section = new Models.SettingsSection(AppStrings.AccountConfigTitle);
        var settings = new[]
        {
            new Models.SettingsItem
            {
                // No increment here, so the staff row gets 0 while the billing rate row that
                // follows gets 1.
                SortIndex = sortIndex,
                LeftAccessory = ImageSourceHelper.SettingsStaff,
                Title = AppStrings.StaffMemberTitle,
                RightAccessoryType = DisclosureType,
                CanView = CanAccessStaffSettings,
                ClickAction = ViewModel.NavigateToStaffMemberList,
                AutomatedId = "Staff"
            },
            new Models.SettingsItem
            {
                SortIndex = ++sortIndex,
                LeftAccessory = ImageSourceHelper.SettingsBills,
                Title = AppStrings.BillingRateTitle,
                RightAccessoryType = DisclosureType,
                ClickAction = ViewModel.NavigateToBillingRatesView,
                CanView = CanAccessSettings,
                AutomatedId = "BillingRates"
            },
            new Models.SettingsItem
            {
                SortIndex = ++sortIndex,
                LeftAccessory = ImageSourceHelper.SettingsPriceList,
                Title = AppStrings.PriceListTitle,
                RightAccessoryType = DisclosureType,
                ClickAction = ViewModel.NavigateToPriceListView,
                CanView = CanAccessSettings,
                AutomatedId = "PriceListItems"
            },
            new Models.SettingsItem
            {
                SortIndex = ++sortIndex,
                LeftAccessory = ImageSourceHelper.SettingsCompanyInfo,
                Title = AppStrings.CompanyInfoTitle,
                RightAccessoryType = DisclosureType,
                ClickAction = ViewModel.NavigateToCompanyInfoSettingsView,
                CanView = CanAccessSettings,
                AutomatedId = "CompanyInfo"
            },
            new Models.SettingsItem
            {
                SortIndex = ++sortIndex,
                LeftAccessory = ImageSourceHelper.SettingsDocument,
                Title = AppStrings.DocumentThemesTitle,
                RightAccessoryType = ViewModel.IsDocumentThemesSettingEnabled ? DisclosureType : ExternalLinkType,
                ClickAction = ViewModel.IsDocumentThemesSettingEnabled ? ViewModel.NavigateToDocumentThemesView : () =>
                {
                    // Used when the document themes setting is disabled. The row then shows the
                    // external-link accessory and hands a named setting to SettingsHelper instead
                    // of navigating in-app.
                    SettingsHelper.NavigateToExternalSetting("Document Themes");
                },
                CanView = CanAccessSettings,
                AutomatedId = "DocumentThemes"
            },
            new Models.SettingsItem
            {
                SortIndex = ++sortIndex,
                LeftAccessory = ImageSourceHelper.SettingsEmail,
                Title = AppStrings.EmailTitle,
                RightAccessoryType = DisclosureType,
                ClickAction = ViewModel.NavigateToEmailTemplateSettings,
                CanView = CanAccessSettings,
                AutomatedId = "Email"
            },
            new Models.SettingsItem
            {
                SortIndex = ++sortIndex,
                LeftAccessory = ImageSourceHelper.SettingsEnquiries,
                Title = AppStrings.EnquiriesTitle,
                RightAccessoryType = DisclosureType,
                ClickAction = ViewModel.NavigateToEnquiriesSettings,
                CanView = () => CanAccessSettings() && _featureAccessService.CanAccessEnquiries(),
                AutomatedId = "Enquiries"
            },
            new Models.SettingsItem()
            {
                SortIndex = ++sortIndex,
                LeftAccessory = ImageSourceHelper.SettingsIntegrations,
                Title = AppStrings.IntegrationsTitle,
                RightAccessoryType = DisclosureType,
                ClickAction = ViewModel.NavigateToIntegrationsSettings,
                CanView = () => CanAccessSettings() && LanguageHelper.FeatureAvailableForLanguages(),
                AutomatedId = "Integrations"
            },
            new Models.SettingsItem
            {
                SortIndex = ++sortIndex,
                LeftAccessory = ImageSourceHelper.SettingsInvoices,
                Title = AppStrings.InvoicesTitle,
                RightAccessoryType = DisclosureType,
                ClickAction = ViewModel.NavigateToInvoiceSettingsView,
                CanView = CanAccessSettings,
                AutomatedId = "Invoices"
            },
            new Models.SettingsItem
            {
                SortIndex = ++sortIndex,
                LeftAccessory = ImageSourceHelper.SettingsJobs,
                Title = AppStrings.JobsTitle,
                RightAccessoryType = DisclosureType,
                ClickAction = () =>
                {
                    // A row's action is either a method group or a lambda. ListView_OnItemTapped
                    // invokes both kinds in the same way.
                    ViewModel.NavigateToJobSettings();
                },
                CanView = CanAccessSettings,
                AutomatedId = "Jobs"
            },
            new Models.SettingsItem
            {
                SortIndex = ++sortIndex,
                LeftAccessory = ImageSourceHelper.SettingsKits,
                Title = AppStrings.KitsTitle,
                RightAccessoryType = DisclosureType,
                ClickAction = ViewModel.NavigateToKitsSettings,
                CanView = () => CanAccessSettings() && _featureAccessService.IsKitsAvailable(),
                AutomatedId = "Kits"
            },
            new Models.SettingsItem
            {
                SortIndex = ++sortIndex,
                LeftAccessory = ImageSourceHelper.SettingsPaymentMethods,
                Title = AppStrings.PaymentMethodsTitle,
                RightAccessoryType = DisclosureType,
                ClickAction = ViewModel.NavigateToPaymentMethodsSettings,
                CanView = () => CanAccessSettings() && AppContext.Current.SystemOptions.ArePaymentsAvailable(),
                AutomatedId = "PaymentMethods"
            },
            new Models.SettingsItem
            {
                SortIndex = ++sortIndex,
                LeftAccessory = ImageSourceHelper.SettingsPricingLevels,
                Title = AppStrings.PricingLevelsTitle,
                RightAccessoryType = DisclosureType,
                ClickAction = ViewModel.NavigateToPricingLevelsSettings,
                CanView = CanAccessSettings,
                AutomatedId = "PricingLevels"
            },
            new Models.SettingsItem
            {
                SortIndex = ++sortIndex,
                LeftAccessory = ImageSourceHelper.SettingsBillsPurchases,
                Title = AppStrings.BillsAndPurchases,
                RightAccessoryType = DisclosureType,
                ClickAction = ViewModel.NavigateToBillsPurchasesSettings,
                CanView = () => CanAccessSettings() && (_featureAccessService.CanAccessCostsAndBills() || _featureAccessService.CanAccessPurchaseOrders()),
                AutomatedId = "BillsAndPurchases"
            },
            new Models.SettingsItem
            {
                SortIndex = ++sortIndex,
                LeftAccessory = ImageSourceHelper.SettingsQuotes,
                Title = AppStrings.QuotesTitle,
                RightAccessoryType = DisclosureType,
                ClickAction = ViewModel.NavigateToQuoteSettingsView,
                CanView = CanAccessSettings,
                AutomatedId = "Quotes"
            },
            new Models.SettingsItem
            {
                SortIndex = ++sortIndex,
                LeftAccessory = ImageSourceHelper.SettingsScheduler,
                Title = AppStrings.SchedulerTitle,
                RightAccessoryType = DisclosureType,
                ClickAction = ViewModel.NavigateToSchedulerSettingsView,
                CanView = CanAccessSettings,
                AutomatedId = "Scheduler"
            },
            new Models.SettingsItem
            {
                SortIndex = ++sortIndex,
                LeftAccessory = ImageSourceHelper.SettingsTax,
                Title = AppStrings.TaxTitle,
                RightAccessoryType = DisclosureType,
                ClickAction = ViewModel.NavigateToTaxSettingsView,
                CanView = CanAccessSettings,
                AutomatedId = "Tax"
            },
            new Models.SettingsItem
            {
                SortIndex = ++sortIndex,
                LeftAccessory = ImageSourceHelper.SettingsTextMessages,
                Title = AppStrings.TextMessagesTitle,
                RightAccessoryType = DisclosureType,
                ClickAction = ViewModel.NavigateToTextMessagesSettingsView,
                CanView = () => !AppContext.Current.CompanyInfo.IsDemo() && ViewModel.IsSMSAddOnEnabled && !AppContext.Current.CompanyInfo.IsPaymentCollectedByPartner() && AppContext.Current.StaffMember.Role.CanAccessPlanAndBilling,
                AutomatedId = "SMS"
            },
            new Models.SettingsItem
            {
                SortIndex = ++sortIndex,
                LeftAccessory = ImageSourceHelper.SettingsTimesheets,
                Title = AppStrings.TimesheetsTitle,
                RightAccessoryType = DisclosureType,
                ClickAction = ViewModel.NavigateToTimesheetSettingsView,
                CanView = () => CanAccessSettings() && _featureAccessService.IsTimesheetsAvailable(),
                AutomatedId = "Timesheets"
            },
            new Models.SettingsItem
            {
                SortIndex = ++sortIndex,
                LeftAccessory = ImageSourceHelper.SettingsReferral,
                Title = AppStrings.ReferralSettingsTitle,
                RightAccessoryType = DisclosureType,
                ClickAction = ViewModel.NavigateToReferralView,
                CanView = _featureAccessService.IsReferralsAvailable,
                AutomatedId = "Referral"
            },
            new Models.SettingsItem
            {
                SortIndex = ++sortIndex,
                LeftAccessory = ImageSourceHelper.SettingsSubscription,
                Title = AppStrings.SubscriptionTitle,
                RightAccessoryType = DisclosureType,
                ClickAction = ViewModel.NavigateToSubscriptionSettingsView,
                CanView = () => ServiceManager.DeviceService.ClientType != ClientType.IOS &&
                    !AppContext.Current.CompanyInfo.IsDemo() && !AppContext.Current.CompanyInfo.IsPaymentCollectedByPartner() &&
                    AppContext.Current.StaffMember.Role.CanAccessPlanAndBilling,
                AutomatedId = "Subscription"
            },
             new Models.SettingsItem()
            {
                SortIndex = ++sortIndex,
                LeftAccessory = ImageSourceHelper.SettingsWebsite,
                Title = AppStrings.WebsiteTitle,
                RightAccessoryType = DisclosureType,
                ClickAction = ViewModel.NavigateToWebsiteSettingsView,
                CanView = () => _featureFlagService.IsWebsiteEnabled() && AppContext.Current.StaffMember.Role.CanAccessPlanAndBilling,
                AutomatedId = "Website"
             }
        };
        // Same filter-then-sort step as the application section. An empty result is still
        // returned, and SetupSections then drops it.
        section.Fill(settings.Where(item => item.CanView()).OrderBy(item => item.SortIndex));
        return section;
    }

    private void ShowDebugInfo()
    {
        // Opens a debug view that shares the current workspace. It can only be reached through the
        // debug row, which is visible only when ConfigurationHelper.IsDebug is true.
        new DebugInfoViewModel()
        {
            Workspace= ViewModel.Workspace
        }.OpenView(TransitionAnimation.Slide);
    }

    public void ListView_OnItemTapped(object sender, ItemTappedEventArgs e)
    {
        ((ListView)sender).SelectedItem = null;
        // The cast assumes every list item is a SettingsItem. A row whose ClickAction is null does
        // nothing when tapped.
        var item = (Models.SettingsItem)e.Item;
        item.ClickAction?.Invoke();
    }

    public void NavBarTapped(object sender, EventArgs e)
    {
        // Scrolls the list so that its header ends at the bottom of the visible area, with
        // animation.
        ListView.ScrollTo(ListView.Header, ScrollToPosition.End, true);
    }

    private void OnSettingsUpdated()
    {
        // Rebuilds both sections so that rows whose visibility depends on changed settings appear
        // or disappear while the view stays open.
        SetupSections();
    }

    protected override void OnDispose()
    {
        // Removes the handler added in the constructor.
        base.OnDispose();
        AppContext.Current.MainViewModel.SettingsUpdated -= OnSettingsUpdated;
    }

    private void GoBack()
    {
        // The CloseCommand route; it ignores the bool that NavigateBack returns.
        ViewModel.NavigateBack();
    }

    protected override bool OnBackButtonPressed()
    {
        // The returned bool is passed back to MAUI, where true means the back press was handled
        // and the default back navigation is suppressed.
        return ViewModel.NavigateBack();
    }
}
