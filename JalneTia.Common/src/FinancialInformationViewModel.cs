/*
 * Edits a customer's or supplier's financial terms on a pushed page. These are price group, due
 * date schedule, tax method, document format, CIS and domestic reverse charge settings. Edit loads
 * a FinancialInformation snapshot. Setters keep the due date fields and CIS visibility consistent.
 * The price group and document format buttons open pickers that write their choice back into
 * properties. SaveFinancialInformation validates the view model, pops the view and passes the
 * edited values to the callback.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows.Input;

using Microsoft.Maui.Controls;

namespace JalneTia
{
    /// <summary>
    /// The class is tied to FinancialInformationValidator.Validate through CustomValidator.
    /// SaveFinancialInformation calls Validator.Validate(this) before saving.
    /// </summary>
    [CustomValidator(typeof(FinancialInformationValidator), nameof(FinancialInformationValidator.Validate))]
    public class FinancialInformationViewModel : ViewModel
    {
        private readonly FinancialInformationCallback _saveCallback;
        /// <summary>
        /// Kept in a field so the picker's add handler can refresh the list it belongs to.
        /// SelectDocumentFormat replaces it on each call.
        /// </summary>
        private SelectableListViewModel _documentFormatViewModel;

        /// <summary>
        /// Set once in the constructor. Customer versus Supplier decides whether pricing level and
        /// CIS editing appear, which CIS caption is used and whether the CIS rate shows.
        /// </summary>
        private readonly FinancialInformationType _finInfoType;

        private bool _canUpdate;
        private PriceGroupEntity _priceGroup;
        private DueDateScheduleType _dueDateScheduleType;
        private RecurringDayOfMonth _recurringDayOfMonth;
        private DocumentFormatEntity _documentFormat;
        private TaxCalculationMethod _taxCalculationMethod;
        private int? _dueDateOrdinal;
        private bool _isCisEnabled;
        private YesNoOptions _contractorCisEnabled;
        private decimal? _subContractorCisRate;

        private bool _showDomesticReverseChargedEntry;
        private bool _canEditDomesticReverseChargedEntry;
        private YesNoOptions _drcEnabled;

        public bool CanUpdate
        {
            get => _canUpdate;
            set => SetProperty(ref _canUpdate, value);
        }

        /// <summary>
        /// True only for the two month-based schedules. With no schedule, both this and
        /// IsDueDateVisible are false.
        /// </summary>
        public bool IsDayOfMonthVisible => DueDateScheduleType?.Id == DueDateScheduleTypeId.DateOfFollowingMonth
            || DueDateScheduleType?.Id == DueDateScheduleTypeId.DateOfCurrentMonth;

        public bool IsDueDateVisible => DueDateScheduleType?.Id == DueDateScheduleTypeId.DaysAfterInvoiceDate;

        /// <summary>
        /// The section shows when it can be edited or when CIS is already enabled, so a read-only
        /// enabled state still appears.
        /// </summary>
        public bool ShowCisSection => CanEditCisSection || IsCisEnabled;

        /// <summary>
        /// Requires both a customer screen and permission from AccountingSoftwareManager to update
        /// contact CIS.
        /// </summary>
        public bool CanEditCisSection => AccountingSoftwareManager.CanUpdateContactCIS() && _finInfoType == FinancialInformationType.Customer;

        public PriceGroupEntity PriceGroup
        {
            get => _priceGroup;
            set => SetProperty(ref _priceGroup, value);
        }

        public bool IsPricingLevelVisible => _finInfoType == FinancialInformationType.Customer;

        public DueDateScheduleType DueDateScheduleType
        {
            get => _dueDateScheduleType;
            set
            {
                // An unchanged value returns here, so nothing is cleared.
                if (!SetProperty(ref _dueDateScheduleType, value))
                    return;

                // Only one due date detail is kept. DaysAfterInvoiceDate clears the day of month,
                // and any other schedule, including null, clears the ordinal. For example,
                // switching to DateOfFollowingMonth sets DueDateOrdinal to null.
                if (_dueDateScheduleType?.Id == DueDateScheduleTypeId.DaysAfterInvoiceDate)
                    RecurringDayOfMonth = null;

                else
                    DueDateOrdinal = null;

                RaisePropertyChanged(nameof(IsDayOfMonthVisible));
                RaisePropertyChanged(nameof(IsDueDateVisible));
            }
        }

        public RecurringDayOfMonth RecurringDayOfMonth
        {
            get => _recurringDayOfMonth;
            set => SetProperty(ref _recurringDayOfMonth, value);
        }

        public DocumentFormatEntity DocumentFormat
        {
            get => _documentFormat;
            set => SetProperty(ref _documentFormat, value);
        }

        public TaxCalculationMethod TaxCalculationMethod
        {
            get => _taxCalculationMethod;
            set => SetProperty(ref _taxCalculationMethod, value);
        }

        public IList<RecurringDayOfMonth> DaysOfMonth { get; } = RecurringDayOfMonth.All;
        public IList<DueDateScheduleType> DueDateScheduleTypes { get; } = DueDateScheduleType.All;
        public IList<TaxCalculationMethod> TaxCalculationMethods { get; } = TaxCalculationMethod.All;

        public int? DueDateOrdinal
        {
            get => _dueDateOrdinal;
            set => SetProperty(ref _dueDateOrdinal, value);
        }

        public bool IsCisEnabled
        {
            get => _isCisEnabled;
            set
            {
                if (!SetProperty(ref _isCisEnabled, value))
                    return;

                // Both derived flags depend on IsCisEnabled, so they are raised only when it
                // really changes.
                RaisePropertyChanged(nameof(ShowCisSection));
                RaisePropertyChanged(nameof(ShowCisRate));
            }
        }

        public string CisEnabledCaption => _finInfoType == FinancialInformationType.Customer ? AppStrings.ContractorCISEnabled : AppStrings.SubContractorCISEnabled;

        public YesNoOptions ContractorCisEnabled
        {
            get => _contractorCisEnabled;
            set => SetProperty(ref _contractorCisEnabled, value);
        }

        public IList<YesNoOptions> YesNoOptionsList { get; } = YesNoOptions.Basic;

        /// <summary>
        /// Appears only on supplier screens and only while the CIS section is shown.
        /// </summary>
        public bool ShowCisRate => ShowCisSection && _finInfoType == FinancialInformationType.Supplier;

        public decimal? SubContractorCisRate
        {
            get => _subContractorCisRate;
            set => SetProperty(ref _subContractorCisRate, value);
        }

        public bool ShowDomesticReverseChargedEntry
        {
            get => _showDomesticReverseChargedEntry;
            set => SetProperty(ref _showDomesticReverseChargedEntry, value);
        }

        public bool CanEditDomesticReverseChargedEntry
        {
            get => _canEditDomesticReverseChargedEntry;
            set => SetProperty(ref _canEditDomesticReverseChargedEntry, value);
        }

        public YesNoOptions DrcEnabled
        {
            get => _drcEnabled;
            set => SetProperty(ref _drcEnabled, value);
        }

        /// <summary>
        /// Built from the enum name, giving "CustomerDetail" or "SupplierDetail".
        /// </summary>
        public string ParentScreenName => _finInfoType + "Detail";

        public ICommand SaveCommand { get; }

        public ICommand PricingLevelCommand { get; }

        public ICommand DocumentFormatCommand { get; }

        public FinancialInformationViewModel(IWorkspace workspace, FinancialInformationType finInfoType, FinancialInformationCallback saveCallback)
            : base(workspace)
        {
            _finInfoType = finInfoType;
            _saveCallback = saveCallback;
            SaveCommand = new Command(SaveFinancialInformation);
            PricingLevelCommand = new Command(SelectPricingLevel);
            DocumentFormatCommand = new Command(SelectDocumentFormat);
        }

        private void SaveFinancialInformation()
        {
            // When validation fails the page stays open and the callback is not called.
            if (!Validator.Validate(this))
                return;

            PopViewFromWorkspace(TransitionAnimation.Slide);
            _saveCallback?.Invoke(PriceGroup, DueDateScheduleType, RecurringDayOfMonth, DueDateOrdinal, TaxCalculationMethod,
                DocumentFormat, ContractorCisEnabled, DrcEnabled);
        }

        private void SelectPricingLevel()
        {
            var viewModel = new SelectPriceGroupViewModel(Workspace, false);
            // A new level from the add flow becomes the selection and the picker list is reloaded.
            // A null result leaves both unchanged.
            viewModel.AddButtonPressed = async () =>
            {
                var newLevel = await SettingsHelper.AddNewPricingLevel(Workspace);

                if (newLevel == null)
                    return;

                PriceGroup = newLevel;
                viewModel.Refresh(MellatraDomainContext.Default.ActivePriceGroups, PriceGroup);
            };

            // With no current price group, the picker gets null instead of a one-item array. Its
            // result callback takes the first selected entity, or null.
            var priceGroups = PriceGroup == null ? null : new[] { PriceGroup };
            viewModel.SelectItem(MellatraDomainContext.Default.ActivePriceGroups, priceGroups, entities => PriceGroup = entities?.FirstOrDefault() as PriceGroupEntity);
        }

        private void SelectDocumentFormat()
        {
            _documentFormatViewModel = new SelectableListViewModel(Workspace)
            {
                Caption = AppStrings.DocumentFormat,
                DisplayNameReference = nameof(DocumentFormatEntity.Description),
                HasAddOption = AppContext.Current.StaffMember.Role.CanAccessSettings,
                AddButtonPressed = async () =>
                {
                    // The list is reloaded only when a theme was actually created; the current
                    // selection is left as it is.
                    var (createdNewEntity, _) = await SettingsHelper.AddNewDocumentTheme(Workspace);

                    if (createdNewEntity)
                        _documentFormatViewModel.Refresh(MellatraDomainContext.Default.ActiveDocumentFormats);
                }
            };

            // The list still holds one element when DocumentFormat is null.
            var documentFormats = new List<Entity> { DocumentFormat };
            _documentFormatViewModel.SelectItem(MellatraDomainContext.Default.ActiveDocumentFormats, documentFormats, selectedEntities => DocumentFormat = (DocumentFormatEntity)selectedEntities.FirstOrDefault());
        }

        /// <summary>
        /// SubContractorCisRate is set before the view is pushed and the rest after.
        /// DueDateScheduleType is assigned before RecurringDayOfMonth and DueDateOrdinal, so any
        /// clearing in its setter happens first and the snapshot's values still load. IsCisEnabled
        /// is assigned afterwards so its derived flags are raised.
        /// </summary>
        public void Edit(bool canUpdate, FinancialInformation finInfo, bool isCisEnabled, bool showDrcEntry, bool canEditDrcEntry)
        {
            SubContractorCisRate = finInfo.SubContractorCisRate;

            PushViewOnToWorkspace(TransitionAnimation.Slide);

            CanUpdate = canUpdate;
            PriceGroup = finInfo.PriceGroup;
            DueDateScheduleType = finInfo.DueDateScheduleType;
            RecurringDayOfMonth = finInfo.RecurringDayOfMonth;
            DueDateOrdinal = finInfo.DueDateOrdinal;
            TaxCalculationMethod = finInfo.TaxCalculationMethod;
            DocumentFormat = finInfo.DocumentFormat;
            ContractorCisEnabled = finInfo.ContractorCisEnabled;
            DrcEnabled = finInfo.DrcEnabled;

            IsCisEnabled = isCisEnabled;

            ShowDomesticReverseChargedEntry = showDrcEntry;
            CanEditDomesticReverseChargedEntry = canEditDrcEntry;
        }
    }
}
