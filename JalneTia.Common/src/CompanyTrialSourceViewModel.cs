/*
 * Collects how a trial company heard about the product and a contact phone number, with a consent
 * choice for being called or texted. Init finds the session's company and skips to the completion
 * callback when nothing is missing. Otherwise it loads the sorted trial sources and the GDPR
 * consent info, preselects the stored source and phone, and pushes the view. GoToNextStepAsync
 * validates the form, treating a bare dialling code as no number. On success, UpdateCompanyDetails
 * saves remotely and copies the trimmed phone into CompanyInfo and the current staff member.
 */
namespace JalneTia
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading.Tasks;
    using Mellatra.Core.Presentation.UserInterfaces.BusyIndicators.Interfaces;
    using JalneTia.Common;
    using JalneTia.Common.Application.Company.Extensions;
    using JalneTia.Common.Application.Company.Models;
    using JalneTia.Common.Framework.Helpers;

    public class CompanyTrialSourceViewModel : ViewModel
    {
        #region Fields

        private readonly IBusyIndicatorService _busyIndicatorService;

        private string _phone;
        private TrialSource _trialSource;
        private Action _completionCallback;
        private bool _mellatraCanContactNumber;
        private bool _isGdprEnabled;

        #endregion

        #region Properties

        [PhoneNumber]
        public string Phone
        {
            get => _phone;
            set
            {
                SetProperty(ref _phone, value, nameof(Phone));
            }
        }

        [ValueRequired]
        [Description(typeof(AppStrings), nameof(AppStrings.GenericFieldDescription))]
        public TrialSource TrialSource
        {
            get => _trialSource;
            set
            {
                SetProperty(ref _trialSource, value, nameof(TrialSource));
            }
        }

        public bool MellatraCanContactNumber
        {
            get => _mellatraCanContactNumber;
            set
            {
                SetProperty(ref _mellatraCanContactNumber, value, nameof(MellatraCanContactNumber));
            }
        }

        public CompanyInfo CompanyInfo { get; private set; }

        public List<TrialSource> TrialSourceList { get; private set; } = new List<TrialSource>();

        /// <summary>
        /// Reads the phone stored on the company, not the edited Phone. It reflects whether the
        /// company had a number when the page opened or after the last save.
        /// </summary>
        public bool PhoneNumberNotEntered => string.IsNullOrWhiteSpace(CompanyInfo.PhoneNumber);
        public bool TrialSourceNotEntered { get; private set; }

        public bool IsGdprEnabled
        {
            get => _isGdprEnabled;
            set
            {
                SetProperty(ref _isGdprEnabled, value, nameof(IsGdprEnabled));
            }
        }

        public bool IsGdprEnabledOrIsSmsDataChargeWarningDisplayed => IsGdprEnabled || IsSmsDataChargeWarningDisplayed;

        public bool IsSmsDataChargeWarningDisplayed => AppContext.Current.SystemOptions.CountryId == 121;

        #endregion

        #region Methods

        public CompanyTrialSourceViewModel(IBusyIndicatorService busyIndicatorService)
        {
            _busyIndicatorService = busyIndicatorService;
        }

        public async void Init(Action completionCallback)
        {
            var sessionInfo = AppContext.Current.SessionInfo;
            CompanyInfo = sessionInfo.Companies?.FirstOrDefault(userCompany => sessionInfo.CompanyId == userCompany.Id);
            if (!CompanyInfo.ShouldCompleteSourceAndPhone())
            {
                completionCallback?.Invoke();
                return;
            }

            _completionCallback = completionCallback;

            await GetTrialSourceList();

            await _busyIndicatorService.ShowAsync();

            var consentInfo = await SignUpHelper.GetGDPRConsentInfo();

            await _busyIndicatorService.HideAsync();

            // Missing consent info is treated as GDPR not enabled.
            IsGdprEnabled = consentInfo?.IsGdprOptIn ?? false;

            TrialSource = TrialSourceList.SingleOrDefault(tsi => tsi.Id == CompanyInfo?.SourceId);
            // Source ids 0 and 99 are handled the same as no source at all.
            TrialSourceNotEntered = TrialSource == null || TrialSource.Id == 0 || TrialSource.Id == 99;

            Phone = CompanyInfo?.PhoneNumber;

            Workspace = AppContext.Current.MainViewModel.Workspace;

            PresentView();
        }

        public async Task GoToNextStepAsync()
        {
            // _phone is changed directly below, bypassing SetProperty, so the bound value can be
            // restored if validation fails.
            var originalPhone = _phone;

            var phoneNumbers = (await SignUpHelper.GetSignUpData())?.SignupCountries?.FirstOrDefault(c => c.Code == AppContext.Current.StartUpDataHelper.StartupData.Country.Code)?.PhoneCode;
            // A phone holding only the country's dialling code counts as empty: with code 44,
            // "+44" clears _phone. On success it stays cleared, so null is sent as the phone.
            if (Phone == $"+{phoneNumbers}")
            {
                _phone = null;
            }

            var validationErrors = Validator.ValidateWithReasons(this);
            var phoneNumberNotValid = validationErrors?.FirstOrDefault(r => r.MemberNames.Contains(nameof(Phone)));

            // Ticking the contact consent with no phone adds a required-value error for Phone to
            // ValidationErrors.
            if (MellatraCanContactNumber && string.IsNullOrEmpty(Phone))
            {
                ValidationErrors.Add(new ValidationResult { ErrorMessage = string.Format(AppStrings.ValueRequiredErrorMessage, AppStrings.PhoneNumber), MemberNames = new[] { nameof(Phone) } });
            }

            // Because && binds tighter than ||, the step stops when the phone is invalid and the
            // company had no stored number, or when ValidationErrors holds anything other than
            // that phone error. An invalid phone alone does not stop a company that already had a
            // number.
            if (phoneNumberNotValid != null && PhoneNumberNotEntered || ValidationErrors.Any(r => r != phoneNumberNotValid))
            {
                _phone = originalPhone;
                return;
            }

            var isSuccess = await UpdateCompanyDetails();

            if (isSuccess)
            {
                _completionCallback?.Invoke();
            }
        }

        #endregion

        #region Private Methods

        private void PresentView()
        {
            Workspace = AppContext.Current.MainViewModel.Workspace;

            PushViewOnToWorkspace();
        }

        private async Task GetTrialSourceList()
        {
            var signUpData = await SignUpHelper.GetSignUpData();
            if (signUpData == null || !signUpData.TrialSources.Any())
            {
                return;
            }

            TrialSourceList.AddRange(signUpData.TrialSources.OrderBy(t => t.SortOrder));
        }

        private async Task<bool> UpdateCompanyDetails()
        {
            try
            {
                ServiceManager.Current.UserInterfaceService.ShowBusyIndicator();

                string phone = Phone?.Trim();

                // At most one consent flag is sent as true and the other as null. With GDPR
                // enabled and the box ticked, canCallNumber is true. With GDPR off, the SMS
                // warning shown and the box ticked, canMessageNumber is true. An unticked box
                // sends both as null.
                bool? canCallNumber = IsGdprEnabled && MellatraCanContactNumber ? MellatraCanContactNumber : null;
                bool? canMessageNumber = !IsGdprEnabled && IsSmsDataChargeWarningDisplayed && MellatraCanContactNumber ? MellatraCanContactNumber : null;

                // A missing trial source is sent as id 0. A failed save returns false before any
                // local copy is changed, and the finally block still hides the busy indicator.
                bool isSuccess = await SetAdditionalData(phone: phone, trialSourceId: TrialSource?.Id ?? 0, mellatraCanContactNumber: canCallNumber, smsConsent: canMessageNumber);
                if (!isSuccess)
                {
                    return false;
                }

                UpdateStaffMember(phone);

                CompanyInfo.PhoneNumber = phone;

                EndLoadingAnalytics();

                return true;
            }
            finally
            {
                ServiceManager.Current.UserInterfaceService.HideBusyIndicator();
            }
        }

        /// <summary>
        /// Keeps the staff member's phone in step with the saved company phone. Nothing happens
        /// when there is no staff member.
        /// </summary>
        private void UpdateStaffMember(string phone)
        {
            var staffMember = AppContext.Current.StaffMember;
            if (staffMember != null)
            {
                staffMember.Phone = phone;
            }
        }

        #endregion
    }
}
