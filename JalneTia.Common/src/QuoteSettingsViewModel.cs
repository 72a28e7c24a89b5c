/*
 * Edits the company's quote settings directly on the shared SystemOptions entity, then saves or
 * reverts it. LoadAndView subscribes to the entity's PropertyChanged before opening. DismissView
 * unsubscribes and, unless saving, reverts the entity, so every exit needs to go through
 * DismissView. The property handler keeps online accept and decline in step, and asks for
 * confirmation before reminders are turned off. The CustomValidator attribute ties
 * QuoteSettingsValidator.Validate to this type, which Save validates.
 */
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using System.Windows.Input;
using JalneTia.Common.ResourcesExtension;
using Mellatra.Core.Application.Navigation.Enumerations;
using Mellatra.Core.Application.FeatureAccess.Interfaces;
using JalneTia.Common.Application.Company.Extensions;

namespace JalneTia
{
    [CustomValidator(typeof(QuoteSettingsValidator), nameof(QuoteSettingsValidator.Validate))]
    public class QuoteSettingsViewModel : ViewModel
    {
        private readonly IFeatureAccessService _featureAccessService;
        private SystemOptionEntity _systemOptions = AppContext.Current.SystemOptions;

        public QuoteSettingsViewModel(IWorkspace workspace) : base(workspace)
        {
            _featureAccessService = AppContext.GetService<IFeatureAccessService>();
            CancelCommand = new Command(() => DismissView(false));
            SaveCommand = new Command(Save);
        }

        public override bool IsDetailView => true;

        public override PageNavigationKey? NavigationKey => PageNavigationKey.NativeNavigationPanel;

        public SystemOptionEntity SystemOptions
        {
            get => _systemOptions;
            set => SetProperty(ref _systemOptions, value);
        }

        /// <summary>
        /// Customer actions apply only when quotes are emailed as a link and online acceptance is
        /// available.
        /// </summary>
        public bool ShowCustomerActions =>
            SystemOptions.EmailMode == (int)EmailModeType.LinkOnly
            && _featureAccessService.IsOnlineQuoteAcceptanceAvailable();

        public bool ShowQuoteReminderSection => _featureAccessService.IsQuoteAndInvoiceRemindersAvailable();

        public bool EnableCustomerCanDeclineQuotes => SystemOptions.AllowCustomerToAcceptEstimateOnline;

        public bool IsSmsReminderSectionVisible => _featureAccessService.IsQuoteAndInvoiceSmsRemindersAvailable();

        /// <summary>
        /// SMS reminders can be switched on only when the section is visible, SMS is enabled and
        /// the company isn't on a trial.
        /// </summary>
        public bool AreSmsRemindersAllowedToBeEnabled =>
            IsSmsReminderSectionVisible &&
            SystemOptions.SMSEnabled &&
            !AppContext.Current.CompanyInfo.IsTrial();

        public ICommand CancelCommand { get; }
        public ICommand SaveCommand { get; }

        public void LoadAndView()
        {
            SystemOptions.PropertyChanged += OnSystemOptionsPropertyChanged;
            OpenView(TransitionAnimation.Slide);
        }

        public void DismissView(bool save = false)
        {
            // Unsubscribing before the revert stops property changes raised while reverting from
            // reaching the handler and its prompts.
            SystemOptions.PropertyChanged -= OnSystemOptionsPropertyChanged;
            if (!save)
            {
                MellatraDomainContext.Default.RevertEntity(SystemOptions);
            }

            CloseView(TransitionAnimation.Slide);
        }

        /// <summary>
        /// Invalid settings keep the page open. A failed submit shows a conflict alert, then
        /// dismisses with save false. Once validation passes, the page closes either way: a
        /// successful submit keeps the changes, a failed one has its edits reverted.
        /// </summary>
        private async void Save()
        {
            if (!Validator.Validate(this))
            {
                return;
            }

            var saved = await MellatraDomainContext.Default.SubmitChanges(new[] { SystemOptions }, AppStrings.QuoteSettingsSavingMessage);

            if (!saved)
            {
                await AlertAsync(string.Format(AppStrings.UpdateConflictError, AppStrings.QuoteSettingsTitle));
            }

            DismissView(saved);
        }

        public async void OnSystemOptionsPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Online decline is forced to match online accept. Both the view model's
            // EnableCustomerCanDeclineQuotes and the entity's decline property raise changes, so
            // bound controls refresh.
            if (e.PropertyName == nameof(SystemOptions.AllowCustomerToAcceptEstimateOnline))
            {
                RaisePropertyChanged(nameof(EnableCustomerCanDeclineQuotes));
                SystemOptions.AllowCustomerToDeclineEstimateOnline = SystemOptions.AllowCustomerToAcceptEstimateOnline;
                SystemOptions.RaisePropertyChanged(nameof(SystemOptions.AllowCustomerToDeclineEstimateOnline));
            }

            // Only switching reminders off asks for confirmation; if the user doesn't confirm, the
            // flag is set back to true. That reset raises this handler again, but with the value
            // true the condition is false, so no second prompt appears.
            if (e.PropertyName == nameof(SystemOptions.EstimateRemindersEnabled)
                && !SystemOptions.EstimateRemindersEnabled)
            {
                if (!await ConfirmAsync(
                        AppStrings.QuoteSettingsRemindersAlertTitle,
                        AppStrings.QuoteSettingsRemindersAlertMessage,
                        AppStrings.No,
                        AppStrings.Yes,
                        false
                    ))
                {
                    SystemOptions.EstimateRemindersEnabled = true;
                }
            }

            // SMS reminders follow the same rule: switching them off asks for confirmation, and
            // the reset to true doesn't prompt again.
            if (e.PropertyName == nameof(SystemOptions.EstimateRemindersSMSEnabled)
                && !SystemOptions.EstimateRemindersSMSEnabled)
            {
                if (!await ConfirmAsync(
                         AppStrings.QuoteSettingsSMSRemindersAlertTitle,
                         AppStrings.QuoteSettingsSMSRemindersAlertMessage,
                         AppStrings.No,
                         AppStrings.Yes,
                         false
                     ))
                {
                    SystemOptions.EstimateRemindersSMSEnabled = true;
                }
            }
        }
    }
}
