/*
 * Routes a newly created account into a setup flow chosen by the company's stored problem option:
 * quote template, invoice template or job company details. When the option matches none of these,
 * it shows this options view instead. Init reads the stored option and starts the matching flow
 * directly, skipping that flow's completed page. Choosing an option through SignUpOptionCommand
 * first saves it to the server and to the cached company profile, then loads the same flow without
 * skipping. The completion callback given to Init is handed to each flow's view model, so Init
 * must run before the command is used or those view models receive null.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Microsoft.Maui.Controls;

namespace JalneTia
{
    public class AccountCreatedWithOptionsViewModel : ViewModel
    {
        /// <summary>
        /// Set by Init and passed to the template or job view model that LoadOption constructs.
        /// </summary>
        private Action _completionCallback;

        public AccountCreatedWithOptionsViewModel()
        {
        }

        public void PresentView()
        {
            Workspace = AppContext.Current.MainViewModel.Workspace;
            PushViewOnToWorkspace(TransitionAnimation.None);
        }

        public void Init(Action completionCallback)
        {
            _completionCallback = completionCallback;
            // A null stored option is read as 0 and goes through the same switch as any other
            // value.
            LoadOption(AppContext.Current.StartUpDataHelper.StartupData.CompanyProfile.ProblemOptionId ?? 0, true);
        }

        public ICommand SignUpOptionCommand =>
            new Command<string>(async signUpOption =>
            {
                // A string that does not parse leaves option at 0, which is still saved and then
                // loaded.
                int.TryParse(signUpOption, out var option);

                var success = await UpdateCompanyDetails(option);
                // On a failed save the user stays on this view and no flow starts.
                if (success)
                {
                    LoadOption(option, false);
                }
            });

        private void LoadOption(int problemId, bool skipCompletedPage)
        {
            switch ((ProblemToSolve)problemId)
            {
                case ProblemToSolve.Quote:
                    var createTemplateQuoteViewModel = new CreateTemplateViewModel(TemplateTypes.Quote, _completionCallback);
                    GoToCreateTemplateView(createTemplateQuoteViewModel, skipCompletedPage);
                    break;

                case ProblemToSolve.Invoice:
                    var createTemplateInvoiceViewModel = new CreateTemplateViewModel(TemplateTypes.Invoice, _completionCallback);
                    GoToCreateTemplateView(createTemplateInvoiceViewModel, skipCompletedPage);
                    break;

                case ProblemToSolve.Job:
                    GoToJobCreationView(skipCompletedPage);
                    break;

                // Any value that is not Quote, Invoice or Job falls through to presenting this
                // options view.
                default:
                    PresentView();
                    break;
            }
        }

        public void GoToCreateTemplateView(CreateTemplateViewModel templateViewModel, bool skipCompletedPage)
        {
            // With skipCompletedPage the template flow starts at once through
            // BeginCreatingTemplate; otherwise its own view is presented first. A null view model
            // does nothing in either branch.
            if (skipCompletedPage)
            {
                templateViewModel?.BeginCreatingTemplate();
                return;
            }

            templateViewModel?.PresentView();
        }

        public void GoToJobCreationView(bool skipCompletedPage)
        {
            var viewModel = new JobCompanyDetailsViewModel(_completionCallback);
            // The details flow also starts directly when IsIndustryIdEmpty returns false for the
            // first session company's industry id, which is null if there is no company; otherwise
            // its view is presented first.
            if (skipCompletedPage || !viewModel.IsIndustryIdEmpty(AppContext.Current.SessionInfo.Companies.FirstOrDefault()?.IndustryId))
            {
                viewModel.BeginFillingJobCompanyDetails();
                return;
            }

            viewModel.PresentView();
        }

        /// <summary>
        /// The busy indicator covers the whole save and is hidden in finally, even if
        /// SetAdditionalData throws. Only the problem id argument is filled in. The cached profile
        /// is updated and analytics loading ended only after a successful result.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> UpdateCompanyDetails(int problemOptionId)
        {
            try
            {
                ServiceManager.Current.UserInterfaceService.ShowBusyIndicator();
                int? problemId = problemOptionId;
                var success = await SetAdditionalData(null, problemId, null, null, null, null, null, null);
                if (!success)
                {
                    return false;
                }

                AppContext.Current.StartUpDataHelper.StartupData.CompanyProfile.ProblemOptionId = problemOptionId;
                EndLoadingAnalytics();
                return true;
            }
            finally
            {
                ServiceManager.Current.UserInterfaceService.HideBusyIndicator();
            }
        }
    }
}
