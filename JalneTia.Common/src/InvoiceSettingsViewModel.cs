using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using Mellatra.Core.Application.FeatureAccess.Interfaces;
using Mellatra.Core.Application.Navigation.Enumerations;
using JalneTia.Common.Application.Company.Extensions;

namespace JalneTia
{
    /// <summary>
    /// Edits the invoice options on the shared system options entity, with the same save and cancel
    /// rules as the quote settings: cancel reverts, save submits and closes.
    /// </summary>
    public class InvoiceSettingsViewModel : ViewModel
    {
        private readonly IFeatureAccessService _featureAccessService;
        private SystemOptionEntity _systemOptions = AppContext.Current.SystemOptions;

        public InvoiceSettingsViewModel(IWorkspace workspace) : base(workspace)
        {
            _featureAccessService = AppContext.GetService<IFeatureAccessService>();
            CancelCommand = new Command(async () => await DismissView(false));
            SaveCommand = new Command(Save);
        }

        public override bool IsDetailView => true;

        public override PageNavigationKey? NavigationKey => PageNavigationKey.NativeNavigationPanel;

        public SystemOptionEntity SystemOptions
        {
            get => _systemOptions;
            set => SetProperty(ref _systemOptions, value);
        }

        public IList<DueDateScheduleType> DueDateScheduleTypes => DueDateScheduleType.All;

        public IList<RecurringDayOfMonth> DaysOfTheMonth => RecurringDayOfMonth.All;

        /// <summary>
        /// The day-of-month picker and the days-after field both edit DefaultDueDateOrdinal; which
        /// one shows depends on the schedule type.
        /// </summary>
        public int? DueDatePickerValue
        {
            get => SystemOptions.DefaultDueDateOrdinal;
            set
            {
                SystemOptions.DefaultDueDateOrdinal = value;
                RaisePropertyChanged(nameof(DueDatePickerValue));
            }
        }

        public bool ShowDaysAfterInvoiceDate => SystemOptions.DefaultDueDateScheduleTypeId == DueDateScheduleTypeId.DaysAfterInvoiceDate;

        public string InvoiceSettingsUseScheduleItemsHint => AppStrings.InvoiceSettingsUseScheduleItemsHint;

        public bool IsTimesheetsAvailable => _featureAccessService.IsTimesheetsAvailable();

        public bool ShowPaymentReminderSection => _featureAccessService.IsInvoicePaymentEmailRemindersAvailable();

        /// <summary>
        /// Customers can only mark an invoice as paid when invoices are sent as online links (email
        /// mode 3), as with online quote acceptance.
        /// </summary>
        public bool ShowAllowMarkAsPaid => SystemOptions.EmailMode == 3;

        public bool IsSmsReminderSectionVisible => _featureAccessService.IsInvoicePaymentSmsRemindersAvailable();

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

        public Task DismissView(bool save = false)
        {
            SystemOptions.PropertyChanged -= OnSystemOptionsPropertyChanged;
            if (!save)
            {
                MellatraDomainContext.Default.RevertEntity(SystemOptions);
            }

            return CloseViewAsync(TransitionAnimation.Slide);
        }

        private async void Save()
        {
            if (!Validator.Validate(SystemOptions))
            {
                return;
            }

            var saved = await MellatraDomainContext.Default.SubmitChanges(new[] { SystemOptions }, AppStrings.InvoiceSettingsSavingMessage);

            if (!saved)
            {
                await AlertAsync(string.Format(AppStrings.UpdateConflictError, AppStrings.InvoiceSettingsTitle));
            }

            await DismissView(saved);
        }

        private void OnSystemOptionsPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SystemOptions.DefaultDueDateScheduleTypeId))
            {
                // A new schedule starts from its own default day, e.g. the 1st of the month or the
                // invoice date itself.
                var scheduleType = System.Linq.Enumerable.FirstOrDefault(DueDateScheduleType.All, t => t.Id == SystemOptions.DefaultDueDateScheduleTypeId);
                DueDatePickerValue = scheduleType?.DefaultOrdinalValue;
                RaisePropertyChanged(nameof(ShowDaysAfterInvoiceDate));
            }
        }
    }
}
