/*
 * Shows a page where a user can review and grant email, call and text consent, and records the
 * changes. Init fetches the current consent info. When ShowGDPRConfirmationPage says so, it keeps
 * an untouched copy plus an editable working copy that the checkbox properties read and write;
 * otherwise it moves straight on. GoToNextStepAsync sends the working copy to the server when
 * asked, then runs the completion callback.
 */
namespace JalneTia
{
    using System;
    using System.Threading.Tasks;
    using Mellatra;
    using Mellatra.Core.Presentation.UserInterfaces.BusyIndicators.Interfaces;
    using JalneTia.Common;
    using JalneTia.Common.Framework.Helpers;

    public class ContactPreferencesViewModel : ViewModel
    {
        #region Fields

        private readonly IBusyIndicatorService _busyIndicatorService;

        private Action _completionCallback;
        private GDPRConsentInfo _gDPRConsentInfo;
        private GDPRConsentInfo _originalGDPRConsentInfo;

        private bool _showGDPRWarning;
        public bool ShowGDPRWarning
        {
            get => _showGDPRWarning;
            set
            {
                // Raises the change notification every time, even when the value is the same.
                _showGDPRWarning = value;
                RaisePropertyChanged(nameof(ShowGDPRWarning));
            }
        }

        #endregion

        public ContactPreferencesViewModel(IBusyIndicatorService busyIndicatorService)
        {
            _busyIndicatorService = busyIndicatorService;
        }

        #region Properties

        /// <summary>
        /// Each consent property reads and writes the working copy, so ticking a box leaves
        /// _originalGDPRConsentInfo as it was for the later comparison.
        /// </summary>
        public bool MellatraCanEmailHelp
        {
            get => _gDPRConsentInfo.EmailSalesSuccessConsent;
            set => _gDPRConsentInfo.EmailSalesSuccessConsent = value;
        }

        public bool ShowEmailHelpCheckbox => !MellatraCanEmailHelp;

        public bool MellatraCanEmailProduct
        {
            get => _gDPRConsentInfo.EmailTrialCustProdConsent;
            set => _gDPRConsentInfo.EmailTrialCustProdConsent = value;
        }

        public bool ShowEmailProductCheckbox => !MellatraCanEmailProduct;

        public bool MellatraCanContactNumber
        {
            get => _gDPRConsentInfo.CallConsentValue;
            set => _gDPRConsentInfo.CallConsentValue = value;
        }

        /// <summary>
        /// The call and text boxes are offered only for a consent not yet given, and only when the
        /// consent info holds a phone number to show in the caption.
        /// </summary>
        public bool ShowContactNumberCheckbox => !MellatraCanContactNumber && !string.IsNullOrEmpty(_gDPRConsentInfo.PhoneNumber);

        public string CanCallNumberCaption => string.Format(AppStrings.ICanBeCalledOn, _gDPRConsentInfo.PhoneNumber);

        public bool MellatraCanMessageNumber
        {
            get => _gDPRConsentInfo.SmsConsentValue;
            set => _gDPRConsentInfo.SmsConsentValue = value;
        }

        public bool ShowMessageNumberCheckbox => !MellatraCanMessageNumber && !string.IsNullOrEmpty(_gDPRConsentInfo.PhoneNumber);

        public string CanMessageNumberCaption => string.Format(AppStrings.ICanBeTextedOn, _gDPRConsentInfo.PhoneNumber);

        #endregion

        #region Methods

        public async void Init(Action completionCallback)
        {
            await _busyIndicatorService.ShowAsync();

            _originalGDPRConsentInfo = await SignUpHelper.GetGDPRConsentInfo();

            await _busyIndicatorService.HideAsync();

            ShowGDPRWarning = false;

            _completionCallback = completionCallback;

            Workspace = AppContext.Current.MainViewModel.Workspace;

            if (_originalGDPRConsentInfo.ShowGDPRConfirmationPage())
            {
                // Both fields become fresh copies made with the copy constructor, keeping the
                // working copy separate from the fetched one.
                _originalGDPRConsentInfo = new GDPRConsentInfo(_originalGDPRConsentInfo);
                _gDPRConsentInfo = new GDPRConsentInfo(_originalGDPRConsentInfo);

                PushViewOnToWorkspace();
            }
            else
            {
                // No page is needed, so the step completes without sending any consent update.
                await GoToNextStepAsync(false);
            }
        }

        public async Task GoToNextStepAsync(bool shouldUpdateGdprConsent)
        {
            if (shouldUpdateGdprConsent)
            {
                // If nothing changed, the first tap only shows the warning, and a second tap with
                // the warning showing sends the unchanged consent anyway. A changed consent is
                // sent on the first tap.
                if (_gDPRConsentInfo.Equals(_originalGDPRConsentInfo) && !ShowGDPRWarning)
                {
                    ShowGDPRWarning = true;
                    return;
                }

                await UpdateGDPRConsentInfo();
            }

            _completionCallback?.Invoke();
        }

        public async Task UpdateGDPRConsentInfo()
        {
            await SystemRequests.UpdateGDPRConsentInfo(_gDPRConsentInfo).ConfigureAwait(false);
        }

        #endregion
    }
}
