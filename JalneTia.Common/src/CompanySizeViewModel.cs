/*
 * Drives an onboarding step that asks how many people are in the company and, when there is more
 * than one, which size mode applies. Init either skips straight to the completion callback, or
 * seeds CompanySize and IsMyselfAndOthers from the stored company profile and pushes the view onto
 * the main workspace. The commands switch between the just-me and myself-and-others paths and pick
 * a size mode. NextStepCommand validates, sends the values through SetAdditionalData, updates the
 * local profile and then calls the stored callback.
 */
namespace JalneTia
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Microsoft.Maui.Controls;
    using JalneTia.Common;

    public class CompanySizeViewModel : ViewModel
    {
        #region Fields

        private Action _completionCallback;

        private bool _isMyselfAndOthers;
        private CompanySizeModeEnum? _companySizeModeEnum;
        private string _companySizeModeMessage;

        #endregion

        #region Properties

        [ValueRequired]
        [Number(1, 9999)]
        [Description(typeof(AppStrings), nameof(AppStrings.CompanySize))]
        public string CompanySize { get; set; }

        public string HowManyInCompanyText
        {
            get
            {
                // A null SystemOptions gives a null company name, which string.Format renders as
                // empty text.
                return string.Format(AppStrings.HowManyInCompany, AppContext.Current.StartUpDataHelper.StartupData.SystemOptions?.CompanyName);
            }
        }

        public bool IsMyselfAndOthers
        {
            get => _isMyselfAndOthers;
            set
            {
                SetProperty(ref _isMyselfAndOthers, value, nameof(IsMyselfAndOthers));
            }
        }

        [ValueRequired]
        public CompanySizeModeEnum? CompanySizeMode
        {
            get => _companySizeModeEnum;
            set
            {
                SetProperty(ref _companySizeModeEnum, value, nameof(CompanySizeMode));
            }
        }

        public string CompanySizeModeMessage
        {
            get => _companySizeModeMessage;
            private set
            {
                SetProperty(ref _companySizeModeMessage, value, nameof(CompanySizeModeMessage));
            }
        }

        /// <summary>
        /// Each read of a command property builds a new Command instance. Switching to just me also
        /// clears any earlier size-mode error.
        /// </summary>
        public ICommand JustMeCommand
        {
            get
            {
                return new Command(() =>
                {
                    IsMyselfAndOthers = false;
                    CompanySizeModeMessage = null;
                });
            }
        }

        public ICommand MyselfAndOthersCommand
        {
            get
            {
                return new Command(() => { IsMyselfAndOthers = true; });
            }
        }

        public ICommand OnePersonCommand
        {
            get
            {
                return new Command(() =>
                {
                    SetCompanySizeMode(false);
                });
            }
        }

        public ICommand TwoPlusPeopleCommand
        {
            get
            {
                return new Command(() =>
                {
                    SetCompanySizeMode(true);
                });
            }
        }

        public ICommand NextStepCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await UpdateCompanyDetails().ConfigureAwait(false);
                });
            }
        }

        #endregion

        #region Methods

        public CompanySizeViewModel()
        {
        }

        public void Init(Action completionCallback)
        {
            var companyProfile = AppContext.Current.StartUpDataHelper.StartupData.CompanyProfile;
            // When the profile needs no more data, the callback runs at once, no view is shown and
            // _completionCallback stays unset.
            if (!companyProfile.ShouldCompleteData())
            {
                completionCallback?.Invoke();
                return;
            }

            _completionCallback = completionCallback;

            // Seeds the form from the profile. A stored size of 5 gives "5" and the
            // myself-and-others path, 1 gives "1" and just me, and 0 or a missing value gives an
            // empty field and just me.
            int companySize = companyProfile?.CompanySize ?? 0;
            CompanySize = companySize > 0 ? companySize.ToString() : string.Empty;
            IsMyselfAndOthers = companySize > 1;

            PresentView();
        }

        #endregion

        #region Private Methods

        private void PresentView()
        {
            Workspace = AppContext.Current.MainViewModel.Workspace;

            PushViewOnToWorkspace();
        }

        /// <summary>
        /// Clears the error text first so that a fresh choice hides an earlier
        /// CompanySizeModeRequired message. The mode itself comes from the profile's
        /// CalcCompanySizeMode with the two-plus flag.
        /// </summary>
        private void SetCompanySizeMode(bool twoPlusOnTools)
        {
            CompanySizeModeMessage = null;

            var companyProfile = AppContext.Current.StartUpDataHelper.StartupData.CompanyProfile;
            CompanySizeMode = companyProfile.CalcCompanySizeMode(twoPlusOnTools);
        }

        /// <summary>
        /// Validates, saves remotely, then updates the local profile. The completion callback runs
        /// only when every one of these steps succeeds.
        /// </summary>
        private async Task UpdateCompanyDetails()
        {
            // On the just-me path, the size and mode are forced to "1" and SoleTrader before
            // validation, so the required and range attributes are met without user input.
            if (!IsMyselfAndOthers)
            {
                CompanySize = "1";
                CompanySizeMode = CompanySizeModeEnum.SoleTrader;
            }

            List<ValidationResult> validationResults = Validator.ValidateWithReasons(this);
            if (validationResults?.Count > 0)
            {
                // Only a missing size mode gets a message here. Other failures, such as a size
                // outside 1 to 9999, return without setting CompanySizeModeMessage.
                if (validationResults.Any(r => r.MemberNames.Contains(nameof(CompanySizeMode))))
                {
                    CompanySizeModeMessage = AppStrings.CompanySizeModeRequired;
                }

                return;
            }

            try
            {
                ServiceManager.Current.UserInterfaceService.ShowBusyIndicator();

                // If CompanySize does not parse as an int, nothing is saved and the callback is
                // not called, though the busy indicator is still hidden.
                if (int.TryParse(CompanySize, out int companySize))
                {
                    var companyProfile = AppContext.Current.StartUpDataHelper.StartupData.CompanyProfile;
                    var companySizeMode = CompanySizeMode.GetValueOrDefault();
                    // The remote save gets the raw string and the enum as an int. On failure the
                    // local profile is left unchanged.
                    var isSuccess = await SetAdditionalData(companySize: CompanySize, companySizeMode: (int)companySizeMode);
                    if (!isSuccess)
                    {
                        return;
                    }

                    companyProfile.UpdateCompanyProfile(companySize, companySizeMode);

                    EndLoadingAnalytics();

                    _completionCallback?.Invoke();
                }
            }
            finally
            {
                // Runs on every exit from the try block, including the early return after a failed
                // save.
                ServiceManager.Current.UserInterfaceService.HideBusyIndicator();
            }
        }

        #endregion
    }
}
