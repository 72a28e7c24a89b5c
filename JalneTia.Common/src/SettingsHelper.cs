/*
 * Opens settings screens in three ways. Some settings open native screens, either as a modal or
 * inside the workspace. Others open an empty-state page with help and web links. Web-only settings
 * first ask the user to confirm, then launch the browser at a settings route, and analytics events
 * record whether the user went. GoToWebSetting keeps one pending completion source in a static
 * field, which is resolved when the main view model raises SettingsUpdated or when a later call
 * replaces it. The Add methods create an entity, add it to the default domain context, then await
 * the editor's answer.
 */
using Microsoft.Extensions.DependencyInjection;
using Mellatra.Core.Application.FeatureAccess.Interfaces;

namespace JalneTia;

public static class SettingsHelper
{
    /// <summary>
    /// Setting names used as the escaped route segment in GoToExternalSetting and as SettingName
    /// and ExternalDestination on the empty-state pages below; several contain spaces, which is why
    /// the route is escaped.
    /// </summary>
    public const string BillingRatesExternalName = "Billing Rates";
    public const string CompanyInfoExternalName = "Company";
    public const string DocumentThemesExternalName = "Document Themes";
    public const string EmailExternalName = "Email";
    public const string EnquiriesExternalName = "Enquiries";
    public const string IntegrationsExternalName = "Integrations";
    public const string InvoicesExternalName = "Invoices";
    public const string JobsExternalName = "Jobs";
    public const string KitsExternalName = "Kits";
    public const string PaymentMethodsExternalName = "Payment Methods";
    public const string PriceListExternalName = "Price List";
    public const string PricingLevelsExternalName = "Pricing Levels";
    public const string BillsPurchasesExternalName = "Bills & Purchases";
    public const string QuotesExternalName = "Quotes";
    public const string SchedulerExternalName = "Scheduler";
    public const string StaffMemberExternalName = "Staff Members";
    public const string SubscriptionExternalName = "Subscription & Billing";
    public const string TaxExternalName = "Tax";
    public const string TimesheetsExternalName = "Timesheets";
    /// <summary>
    /// These two names are used as the SettingName of the text messages and website empty-state
    /// pages.
    /// </summary>
    public const string TextMessagesAnalyticsName = "Text Messages";
    public const string WebsiteAnalyticsName = "Website";

    /// <summary>
    /// Declared async void, so a caller cannot await it and gets control back before any dialog
    /// closes. On iOS it never opens the browser: it only shows the web setting info alert and logs
    /// DidNotNavigateToSetting.
    /// </summary>
    public static async void NavigateToExternalSetting(string settingName, string confirmationText = null)
    {
        if (Device.RuntimePlatform == Device.iOS)
        {
            await ServiceManager.UserInterfaceService.AlertAsync(string.Empty, AppStrings.WebSettingInfo, false);

            SendAnalyticsEvent(new AnalyticsEvent()
                               {
                                   Category = "UserSettings_WebSettingClicked",
                                   Label    = settingName,
                                   Action   = "DidNotNavigateToSetting"
                               });
        }
        else
        {
            // A null or empty prompt falls back to the default continue-to-web text.
            if (string.IsNullOrEmpty(confirmationText))
            {
                confirmationText = AppStrings.ContinueToWeb;
            }

            // OK yields true and leads to the browser; Cancel logs DidNotNavigateToSetting
            // instead.
            var polishIfConfirmedAsync = await ServiceManager.Current.UserInterfaceService.ConfirmAsync(confirmationText, MessageBoxButtons.OKCancel);
            if (polishIfConfirmedAsync)
            {
                // The navigation event is logged before the browser launch here, whereas
                // GoToWebSetting logs it after the launch.
                SendAnalyticsEvent(new AnalyticsEvent()
                                   {
                                       Category = "UserSettings_WebSettingClicked",
                                       Label    = settingName,
                                       Action   = "NavigatedToSetting"
                                   });

                await GoToExternalSetting(settingName);
            }
            else
            {
                SendAnalyticsEvent(new AnalyticsEvent()
                                   {
                                       Category = "UserSettings_WebSettingClicked",
                                       Label    = settingName,
                                       Action   = "DidNotNavigateToSetting"
                                   });
            }
        }
    }

    /// <summary>
    /// Forwards the event's fields to the analytics service in the order category, action, label,
    /// value.
    /// </summary>
    public static void SendAnalyticsEvent(AnalyticsEvent gaEvent)
    {
        ServiceManager.Current.AnalyticsService.SendEvent(gaEvent.Category, gaEvent.Action, gaEvent.Label, gaEvent.Value);
    }

    public static async Task GoToExternalSetting(string settingName)
    {
        // The settings flag is raised before the launch, so it stays set even if opening the
        // browser throws.
        AppContext.Current.UserSettings.ShouldUpdateSettings = true;

        // Escaping turns spaces into %20, so "Payment Methods" gives
        // {WebUrl}#/settings/Payment%20Methods?sourceplatform={ClientType}, with the route carried
        // after the hash.
        string encodedSettingName = Uri.EscapeUriString(settingName);
        await Launcher.OpenAsync(new Uri($"{ConfigurationHelper.WebUrl}#/settings/{encodedSettingName}?sourceplatform={ServiceManager.DeviceService.ClientType}"));
    }

    /// <summary>
    /// Fixed routes need no escaping; only the tab query differs between the preview and customise
    /// methods.
    /// </summary>
    public static async Task GoToExternalWebsitePreview()
    {
        await Launcher.OpenAsync(new Uri($"{ConfigurationHelper.WebUrl}#/website/?tab=preview"));
    }

    public static async Task GoToExternalWebsiteCustomise()
    {
        await Launcher.OpenAsync(new Uri($"{ConfigurationHelper.WebUrl}#/website/?tab=customise"));
    }

    /// <summary>
    /// Shared by every GoToWebSetting call. A second call completes the first caller's source with
    /// false before replacing it.
    /// </summary>
    private static TaskCompletionSource<bool> _tcs;

    /// <summary>
    /// Resolves false when the feature is off, the user cancels, or a later call supersedes this
    /// one. Resolves true only when SettingsUpdated fires after the browser opens. If neither
    /// happens, the returned task stays pending.
    /// </summary>
    public static async Task<bool> GoToWebSetting(string settingName, AnalyticsEvent analyticsEvent, string alternateDisplayName = null)
    {
        // With the web link feature off, the user only sees the reason alert, and the shared
        // source is left untouched.
        if (!AppSettings.IsFeatureEnabled(Feature.LinkToWebSettings))
        {
            await ServiceManager.UserInterfaceService.AlertAsync(string.Empty,
                                                                 string.Format(AppStrings.GoToWebSettingReason, alternateDisplayName ?? settingName),
                                                                 false);
            // Only this path writes the action onto the caller's event object; the other paths
            // pass the action string directly and leave the object unchanged.
            analyticsEvent.Action = "DidNotNavigateToSetting";
            ServiceManager.AnalyticsService.SendEvent(analyticsEvent.Category, analyticsEvent.Action, analyticsEvent.Label, analyticsEvent.Value);
            return false;
        }

        // Order matters: the previous caller's source is completed with false, using TrySetResult
        // so an already completed source does not throw, before this call's source takes its
        // place. Only one caller waits at a time.
        var tcs = new TaskCompletionSource<bool>();
        _tcs?.TrySetResult(false);
        _tcs = tcs;
        // The display name only changes the dialog text; the route is still built from
        // settingName.
        string goWebAppPrompt = string.Format(AppStrings.GoToWebAppPrompt, alternateDisplayName ?? settingName);
        string goWebAppReason = string.Format(AppStrings.GoToWebSettingReason, alternateDisplayName ?? settingName);
        var    userConfirmed  = await ServiceManager.UserInterfaceService.ConfirmAsync(goWebAppPrompt, goWebAppReason, MessageBoxButtons.ContinueCancel);
        if (!userConfirmed)
        {
            ServiceManager.AnalyticsService.SendEvent(analyticsEvent.Category, "DidNotNavigateToSetting", analyticsEvent.Label, analyticsEvent.Value);
            // Another call may have replaced the shared source while this confirm dialog was open;
            // clearing the field only when it still holds this call's source keeps that newer
            // caller's source intact.
            if (_tcs == tcs)
            {
                _tcs = null;
            }
            return false;
        }

        // Each confirmed call adds one subscription, and each run of CompleteSettingsUpdate
        // removes one. If two calls were confirmed, one SettingsUpdated event runs the handler
        // twice: the first run completes the current source, and the second finds the field null.
        AppContext.Current.MainViewModel.SettingsUpdated += CompleteSettingsUpdate;

        await GoToExternalSetting(settingName);
        ServiceManager.AnalyticsService.SendEvent(analyticsEvent.Category, "NavigatedToSetting", analyticsEvent.Label, analyticsEvent.Value);
        // Awaits the local source, not the field, so a superseded call still receives its false
        // result.
        return await tcs.Task;
    }

    /// <summary>
    /// Completes whatever source is current with true, so a superseded caller's leftover
    /// subscription finishes the newest waiting call. The field is cleared and the handler removed
    /// so the next update does not complete it again.
    /// </summary>
    private static void CompleteSettingsUpdate()
    {
        _tcs?.SetResult(true);
        _tcs = null;
        AppContext.Current.MainViewModel.SettingsUpdated -= CompleteSettingsUpdate;
    }

    /// <summary>
    /// Always presents the staff member editor modally. The returned task resolves only when the
    /// view is dismissed, carrying the saved flag and the entity.
    /// </summary>
    public static async Task<(bool StaffMemberWasSaved, StaffMemberEntity StaffMemberEntity)> AddNewStaffMember(string screenName,
                                                                                                                IWorkspace workspace,
                                                                                                                ViewPresentationStyle presentationStyle = ViewPresentationStyle.Workspace)
    {
        var tcs = new TaskCompletionSource<(bool, StaffMemberEntity)>();

        StaffMemberDetailViewModel viewModel = new StaffMemberDetailViewModel()
                                               {
                                                   PresentationStyle = ViewPresentationStyle.Modal
                                               };

        // The handler is attached before the view is presented, so a dismissal cannot happen
        // before the task source exists.
        viewModel.StaffMemberViewDismissed += (staffMemberWasSaved, staffMemberEntity) =>
                                              {
                                                  tcs.SetResult((staffMemberWasSaved, staffMemberEntity));
                                              };
        viewModel.PresentModalView(TransitionAnimation.Slide);

        // The analytics event is sent right after presenting, not after dismissal; a screenName of
        // "Jobs" gives the label "Jobs_AddNewStaffMember".
        ServiceManager.AnalyticsService.SendEvent("AddNewStaffMember", "NavigatedToSetting", screenName + "_AddNewStaffMember", 0);

        return await tcs.Task;
    }

    /// <summary>
    /// Billing rates open as a native list that loads its own data.
    /// </summary>
    public static void GoToBillingRates(IWorkspace workspace)
    {
        BillingRateListViewModel viewModel = new BillingRateListViewModel(workspace);
        viewModel.LoadAndView();
    }

    /// <summary>
    /// The new work type joins the default context before the editor opens. The tuple carries the
    /// item only when saved is true and null otherwise.
    /// </summary>
    public static async Task<(bool, WorkTypeEntity)> AddNewBillingRate(IWorkspace workspace)
    {
        var viewModel = new BillingRateDetailViewModel(workspace);
        var item      = WorkTypeEntity.New();
        MellatraDomainContext.Default.WorkTypes.Add(item);
        bool saved = await viewModel.Edit(item);
        return (saved, saved ? item : null);
    }

    /// <summary>
    /// The view model comes from AppContext rather than being constructed, so the workspace must be
    /// assigned before Edit is called.
    /// </summary>
    public static async Task<(bool, DocumentFormatEntity)> AddNewDocumentTheme(IWorkspace workspace)
    {
        var item = new DocumentFormatEntity();
        MellatraDomainContext.Default.DocumentFormats.Add(item);
        var viewModel = AppContext.GetViewModel<DocumentThemeDetailViewModel>();
        viewModel.Workspace = workspace;
        bool saved = await viewModel.Edit(item);
        return (saved, saved ? item : null);
    }

    public static void GoToDocumentThemes(IWorkspace workspace)
    {
        DocumentThemesViewModel viewModel = new DocumentThemesViewModel(workspace);
        viewModel.LoadAndView();
    }

    /// <summary>
    /// Returns whatever Edit produces; SelectPricingLevel treats a null result as nothing added.
    /// </summary>
    public static async Task<PriceGroupEntity> AddNewPricingLevel(IWorkspace workspace)
    {
        PriceGroupEntity item = new PriceGroupEntity();
        MellatraDomainContext.Default.PriceGroups.Add(item);

        var pageNavigationService = AppContext.ServiceProvider.GetService<IPageNavigationService>();
        var featureFlagService    = AppContext.ServiceProvider.GetService<IFeatureFlagService>();

        // The detail view model gets the domain context and navigation service from the service
        // provider. The feature flag service fetched just above is never passed to it.
        var viewModel = new PricingLevelDetailViewModel(AppContext.ServiceProvider.GetService<IDomainContext>(), pageNavigationService)
                        {
                            PriceGroup = item
                        };

        // IsDetailView picks a modal or in-workspace navigation. The same choice appears in
        // GoToPricingLevel, GoToEmail and GoToJobSettings, but only here is the navigation service
        // called without a null check.
        if (viewModel.IsDetailView)
        {
            pageNavigationService.ShowModal(viewModel, TransitionAnimation.Slide);
        }
        else
        {
            pageNavigationService.NavigateTo(viewModel, workspace, TransitionAnimation.Slide);
        }

        // Edit is awaited only after the view is on screen.
        return await viewModel.Edit();
    }

    /// <summary>
    /// Lists the active price groups with the current one selected; a level added from the list
    /// is chosen at once. Each choice goes to onSelected.
    /// </summary>
    public static void SelectPricingLevel(IWorkspace workspace, PriceGroupEntity priceGroup, Action<PriceGroupEntity> onSelected)
    {
        var viewModel = new SelectPriceGroupViewModel(workspace);
        // A level added from the list is handed to onSelected first. The list is then refreshed
        // with the new level selected; a null result leaves both untouched.
        viewModel.AddButtonPressed = async () =>
        {
            var newLevel = await AddNewPricingLevel(workspace);
            if (newLevel == null)
                return;

            onSelected(newLevel);
            viewModel.Refresh(MellatraDomainContext.Default.ActivePriceGroups, newLevel);
        };

        // The current group is wrapped in a one-element array as the initial selection, and null
        // means nothing is preselected. Only the first chosen entity is used; a null list or an
        // entity of another type calls nothing.
        viewModel.SelectItem(MellatraDomainContext.Default.ActivePriceGroups, priceGroup == null ? null : new[] { priceGroup }, entities =>
        {
            if (entities?.FirstOrDefault() is PriceGroupEntity selected)
                onSelected(selected);
        });
    }

    public static void GoToPricingLevel(IWorkspace workspace)
    {
        // If no navigation service is registered, the null-conditional calls below show nothing.
        var               pageNavigationService = AppContext.ServiceProvider.GetService<IPageNavigationService>();
        PricingLevelListViewModel viewModel     = AppContext.GetViewModel<PricingLevelListViewModel>();
        if (viewModel.IsDetailView)
        {
            pageNavigationService?.ShowModal(viewModel, TransitionAnimation.Slide);
        }
        else
        {
            pageNavigationService?.NavigateTo(viewModel, workspace, TransitionAnimation.Slide);
        }
    }

    /// <summary>
    /// Payment methods are edited on the web. Because GoToInvoicePayments always returns true, this
    /// returns (true, null) and never a new entity.
    /// </summary>
    public static async Task<(bool saved, InvoicePaymentMethodEntity item)> AddNewPaymentMethod(IWorkspace workspace)
    {
        var saved = await GoToInvoicePayments(workspace);
        return (saved, null);
    }

    public static Task<bool> GoToInvoicePayments(IWorkspace workspace)
    {
        // The page has a help link and two links that both target the Payment Methods web setting.
        new SettingEmptyStateViewModel(workspace)
        {
            SettingName = PaymentMethodsExternalName,
            PageTitle   = AppStrings.PaymentMethodsTitle,
            LearnMoreInfo = new()
                            {
                                LinkText           = AppStrings.PaymentMethodsSettingsLearnMoreText,
                                HelpArticleLink    = SupportHelper.PageLinks.PaymentMethods,
                                HelpArticleTitle   = AppStrings.PaymentMethodsSettingsHelpArticleTitle,
                            },
            Links = new()
                    {
                        new()
                        {
                            LinkText            = AppStrings.PaymentMethodsSettingsLinkToWebSettingsText,
                            ExternalDestination = PaymentMethodsExternalName
                        },
                        new()
                        {
                            LinkText            = AppStrings.PaymentMethodsSettingsStripeLinkToWebSettingsText,
                            ExternalDestination = PaymentMethodsExternalName
                        }
                    },
            InfoText = AppStrings.PaymentMethodsSettingsInfoText
        }.ShowSetting();

        // The task is already complete when the page is shown; it does not wait for the page to
        // close.
        return Task.FromResult(true);
    }

    /// <summary>
    /// Kits follow the payment method pattern: the result is (true, null) from the empty-state
    /// page.
    /// </summary>
    public static async Task<(bool, BOMEntity)> AddNewKit(IWorkspace workspace)
    {
        var saved = await GoToKits(workspace);
        return (saved, null);
    }

    public static Task<bool> GoToKits(IWorkspace workspace)
    {
        new SettingEmptyStateViewModel(workspace)
        {
            SettingName = KitsExternalName,
            PageTitle   = AppStrings.KitsTitle,
            LearnMoreInfo = new()
                            {
                                LinkText         = AppStrings.KitsSettingsLearnMoreText,
                                HelpArticleLink  = SupportHelper.PageLinks.Kits,
                                HelpArticleTitle = AppStrings.KitsSettingsHelpArticleTitle,
                            },
            Links = new()
                    {
                        new()
                        {
                            LinkText            = AppStrings.KitsSettingsLinkToWebSettingsText,
                            ExternalDestination = KitsExternalName
                        }
                    },
            InfoText = AppStrings.KitsSettingsInfoText
        }.ShowSetting();

        return Task.FromResult(true);
    }

    /// <summary>
    /// Builds a product with a fresh Guid and both sales and purchase tax set to the company's
    /// default tax rate. The product is returned whatever the editor reports, unlike the billing
    /// rate and theme methods, which return null when not saved.
    /// </summary>
    public static async Task<(bool, ProductEntity)> AddNewPriceListItem(IWorkspace workspace, ProductGroupEntity productGroup = null)
    {
        ProductEntity product = new ProductEntity();
        product.Id = Guid.NewGuid();

        product.TaxRateId         = AppContext.Current.SystemOptions.DefaultTaxRate.Id;
        product.PurchaseTaxRateId = AppContext.Current.SystemOptions.DefaultTaxRate.Id;
        product.PricingMethod     = 1;
        MellatraDomainContext.Default.Products.Add(product);
        // The product group is assigned after the product joins the context; a null group leaves
        // it unassigned.
        product.ProductGroup = productGroup;
        var viewModel = new PriceListItemViewModel(workspace, product);
        var result = await viewModel.ShowDetailView(TransitionAnimation.None);

        return (result, product);
    }

    /// <summary>
    /// The template is loaded before the modal opens. The completed task returns at once and says
    /// nothing about whether a template was saved.
    /// </summary>
    public static Task AddNewEmailTemplate(IWorkspace workspace)
    {
        var               pageNavigationService = AppContext.ServiceProvider.GetService<IPageNavigationService>();
        EmailTemplateDetailViewModel viewModel     = AppContext.GetViewModel<EmailTemplateDetailViewModel>();
        viewModel.Load();
        pageNavigationService.ShowModal(viewModel, TransitionAnimation.Slide);

        return Task.CompletedTask;
    }

    /// <summary>
    /// Returns true as soon as navigation starts, whichever view style was chosen.
    /// </summary>
    public static Task<bool> GoToEmail(IWorkspace workspace, ViewPresentationStyle viewPresentationStyle = ViewPresentationStyle.Workspace)
    {
        var                    pageNavigationService = AppContext.ServiceProvider.GetService<IPageNavigationService>();
        EmailTemplateListViewModel viewModel             = AppContext.GetViewModel<EmailTemplateListViewModel>();
        if (viewModel.IsDetailView)
        {
            pageNavigationService?.ShowModal(viewModel, TransitionAnimation.Slide);
        }
        else
        {
            pageNavigationService?.NavigateTo(viewModel, workspace, TransitionAnimation.Slide);
        }

        return Task.FromResult(true);
    }

    /// <summary>
    /// Every country gets the two base accounting links. The country switch below may append more
    /// before the page is shown.
    /// </summary>
    public static Task<bool> GoToIntegrations(IWorkspace workspace)
    {
        var settings = new SettingEmptyStateViewModel(workspace)
                       {
                           SettingName = IntegrationsExternalName,
                           PageTitle   = AppStrings.AccountingIntegrationTitle,
                           LearnMoreInfo = new()
                                           {
                                               LinkText         = AppStrings.AccountingIntegrationSettingsLearnMoreText,
                                               HelpArticleLink  = SupportHelper.PageLinks.AccountingIntegration,
                                               HelpArticleTitle = AppStrings.AccountingIntegrationSettingsHelpArticleTitle,
                                               DisableZendesk   = true
                                           },
                           InfoText = AppStrings.AccountingIntegrationSettingsInfoText,
                           Links = new()
                                   {
                                       new()
                                       {
                                           LinkText            = AppStrings.AccountingIntegrationSettingsXeroLinkToWebSettingsText,
                                           ExternalDestination = IntegrationsExternalName
                                       },
                                       new()
                                       {
                                           LinkText            = AppStrings.AccountingIntegrationSettingsQuickBooksLinkToWebSettingsText,
                                           ExternalDestination = IntegrationsExternalName
                                       }
                                   }
                       };
        // Australia and New Zealand add two links, while the UK and country id 50 add one. Any
        // other country keeps only the two base links.
        switch (AppContext.Current.SystemOptions.CountryId)
        {
            case CommonCountries.Australia:
            case CommonCountries.NewZealand:
                // AddRange appends after the base links, so the regional links appear last.
                settings.Links.AddRange(new[]
                                        {
                                            new LinkItem
                                            {
                                                LinkText            = AppStrings.AccountingIntegrationSettingsMYOBEssentialsLinkToWebSettingsText,
                                                ExternalDestination = IntegrationsExternalName
                                            },
                                            new LinkItem
                                            {
                                                LinkText            = AppStrings.AccountingIntegrationSettingsMYOBARLinkToWebSettingsText,
                                                ExternalDestination = IntegrationsExternalName
                                            }
                                        });
                break;
            case 50:
            case CommonCountries.UnitedKingdom:
                settings.Links.Add(new LinkItem
                                   {
                                       LinkText            = AppStrings.AccountingIntegrationSettingsSageLinkToWebSettingsText,
                                       ExternalDestination = IntegrationsExternalName
                                   });
                break;
        }

        // The page is shown only after the link list is final.
        settings.ShowSetting();

        return Task.FromResult(true);
    }

    /// <summary>
    /// Enquiries settings are web-only and shown as an empty-state page with one web link.
    /// </summary>
    public static void GoToEnquiriesSettings(IWorkspace workspace)
    {
        new SettingEmptyStateViewModel(workspace)
        {
            SettingName = EnquiriesExternalName,
            PageTitle   = AppStrings.EnquiriesSettingsTitle,
            LearnMoreInfo = new()
                            {
                                LinkText         = AppStrings.EnquiriesSettingsLearnMoreText,
                                HelpArticleLink  = SupportHelper.PageLinks.EnquiriesSettings,
                                HelpArticleTitle = AppStrings.EnquiriesSettingsHelpArticleTitle
                            },
            Links = new()
                    {
                        new()
                        {
                            LinkText            = AppStrings.EnquiriesSettingsLinkToWebSettingsText,
                            ExternalDestination = EnquiriesExternalName
                        }
                    },
            InfoText = AppStrings.EnquiriesSettingsInfoText
        }.ShowSetting();
    }

    /// <summary>
    /// Job settings open natively, using the same modal or workspace choice as the other list
    /// screens.
    /// </summary>
    public static void GoToJobSettings(IWorkspace workspace)
    {
        var          pageNavigationService = AppContext.GetService<IPageNavigationService>();
        JobSettingsViewModel viewModel     = AppContext.GetViewModel<JobSettingsViewModel>();
        if (viewModel.IsDetailView)
        {
            pageNavigationService?.ShowModal(viewModel, TransitionAnimation.Slide);
        }
        else
        {
            pageNavigationService?.NavigateTo(viewModel, workspace, TransitionAnimation.Slide);
        }
    }

    /// <summary>
    /// Bills and purchases settings use the empty-state page with a single link to their web
    /// setting.
    /// </summary>
    public static void GoToBillsPurchasesSettings(IWorkspace workspace)
    {
        new SettingEmptyStateViewModel(workspace)
        {
            SettingName = BillsPurchasesExternalName,
            PageTitle   = AppStrings.BillsAndPurchasesSettingsPageTitle,
            LearnMoreInfo = new()
                            {
                                LinkText         = AppStrings.BillsAndPurchasesSettingsLearnMoreText,
                                HelpArticleLink  = SupportHelper.PageLinks.BillsAndPurchasesSettings,
                                HelpArticleTitle = AppStrings.BillsAndPurchasesSettingsHelpArticleTitle
                            },
            Links = new()
                    {
                        new()
                        {
                            LinkText            = AppStrings.BillsAndPurchasesSettingsLinkToWebSettingsText,
                            ExternalDestination = BillsPurchasesExternalName
                        }
                    },
            InfoText = AppStrings.BillsAndPurchasesSettingsInfoText
        }.ShowSetting();

    }

    /// <summary>
    /// Tax settings use the same single-link empty-state layout.
    /// </summary>
    public static void GoToTaxSettings(IWorkspace workspace)
    {

        new SettingEmptyStateViewModel(workspace)
        {
            SettingName = TaxExternalName,
            PageTitle   = AppStrings.TaxSettingsPageTitle,
            LearnMoreInfo = new()
                            {
                                LinkText         = AppStrings.TaxSettingsLearnMoreText,
                                HelpArticleLink  = SupportHelper.PageLinks.TaxSettings,
                                HelpArticleTitle = AppStrings.TaxSettingsHelpArticleTitle
                            },
            Links = new()
                    {
                        new()
                        {
                            LinkText            = AppStrings.TaxSettingsLinkToWebSettingsText,
                            ExternalDestination = TaxExternalName
                        }
                    },
            InfoText = AppStrings.TaxSettingsInfoText
        }.ShowSetting();

    }

    /// <summary>
    /// As on the integrations page, the help link sets DisableZendesk, unlike the other empty-state
    /// pages.
    /// </summary>
    public static void GoToSubscriptionSettings(IWorkspace workspace)
    {
        new SettingEmptyStateViewModel(workspace)
        {
            SettingName = SubscriptionExternalName,
            PageTitle   = AppStrings.SubscriptionTitle,
            LearnMoreInfo = new()
                            {
                                LinkText = AppStrings.SubscriptionSettingsLearnMoreText,
                                HelpArticleLink = SupportHelper.PageLinks.SubscriptionSettings,
                                HelpArticleTitle = AppStrings.SubscriptionSettingsHelpArticleTitle,
                                DisableZendesk = true
                            },
            Links = new()
                    {
                        new()
                        {
                            LinkText = AppStrings.SubscriptionSettingsLinkToWebSettingsText,
                            ExternalDestination = SubscriptionExternalName
                        }
                    },
            InfoText = AppStrings.SubscriptionSettingsInfoText
        }.ShowSetting();
    }

    /// <summary>
    /// The four conditions cover the four combinations of the two availability checks, so one info
    /// text replaces the empty default. For example, quote reminders available without appointment
    /// reminders selects the no-appointment-reminder text.
    /// </summary>
    public static void GoToTextMessagesSettings(IWorkspace workspace)
    {
        var featureAccessService = AppContext.GetService<IFeatureAccessService>();
        var infoText             = "";
        if (featureAccessService.IsQuoteSmsRemindersAvailable() && featureAccessService.IsSmsAppointmentRemindersAvailable())
        {
            infoText = AppStrings.TextMessagesSettingsInfoText;
        }

        if (featureAccessService.IsQuoteSmsRemindersAvailable() && !featureAccessService.IsSmsAppointmentRemindersAvailable())
        {
            infoText = AppStrings.TextMessagesSettingsInfoTextNoAppointmentReminderEntitlement;
        }

        if (!featureAccessService.IsQuoteSmsRemindersAvailable() && featureAccessService.IsSmsAppointmentRemindersAvailable())
        {
            infoText = AppStrings.TextMessagesSettingsInfoTextNoQuoteInvoiceReminderEntitlement;
        }

        if (!featureAccessService.IsQuoteSmsRemindersAvailable() && !featureAccessService.IsSmsAppointmentRemindersAvailable())
        {
            infoText = AppStrings.TextMessagesSettingsInfoTextNoEntitlement;
        }

        new SettingEmptyStateViewModel(workspace)
        {
            SettingName = TextMessagesAnalyticsName,
            PageTitle   = AppStrings.TextMessagesTitle,
            LearnMoreInfo = new()
                            {
                                LinkText = AppStrings.TextMessagesSettingsLearnMoreText,
                                HelpArticleLink = SupportHelper.PageLinks.TextMessages,
                                HelpArticleTitle = AppStrings.TextMessagesSettingsHelpArticleTitle
                            },
            Links = new()
                    {
                        new()
                        {
                            LinkText = AppStrings.TextMessagesSettingsLinkToWebSettingsText,
                            ExternalDestination = SubscriptionExternalName
                        }
                    },
            InfoText = infoText,
        }.ShowSetting();
    }

    /// <summary>
    /// Website links use DestinationType instead of an external setting name: one opens the
    /// preview, with an eye icon, and one opens the customise page.
    /// </summary>
    public static void GoToWebsiteSettings(IWorkspace workspace)
    {
        new SettingEmptyStateViewModel(workspace)
        {
            SettingName = WebsiteAnalyticsName,
            PageTitle   = AppStrings.WebsiteTitle,
            LearnMoreInfo = new()
                            {
                                LinkText         = AppStrings.WebsiteSettingsLearnMoreText,
                                HelpArticleLink  = SupportHelper.PageLinks.CreateInstantWebsite,
                                HelpArticleTitle = AppStrings.WebsiteSettingsHelpArticleTitle
                            },
            Links = new()
                    {
                        new()
                        {
                            LinkText        = AppStrings.WebsiteSettingsLinkToPreviewText,
                            DestinationType = LinkDestinationType.WebsitePreview,
                            Icon            = ImageSourceHelper.SettingsEnhancedEmptyStateEye
                        },
                        new()
                        {
                            LinkText        = AppStrings.WebsiteSettingsLinkToCustomiseText,
                            DestinationType = LinkDestinationType.WebsiteCustomise
                        }
                    },
            InfoText = AppStrings.WebsiteSettingsInfoText
        }.ShowSetting();
    }

    /// <summary>
    /// Company details open as a native settings screen that loads its own data.
    /// </summary>
    public static void GoToCompanySettings(IWorkspace workspace)
    {
        CompanyInfoSettingsViewModel viewModel = new CompanyInfoSettingsViewModel(workspace);
        viewModel.LoadAndView();
    }
}
