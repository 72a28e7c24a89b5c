/*
 * Offers a new user a set of default supplier product lists to import during onboarding.
 * PresentView loads the lists behind a busy indicator. It then either shows them, all pre-enabled,
 * or goes straight to the completion callback when there are none. NextStepAsync imports the ids
 * of the enabled lists, if any, and finishes onboarding with an analytics event and the callback.
 */
namespace JalneTia
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Mellatra.Core.Presentation.UserInterfaces.BusyIndicators.Interfaces;

    public class CompanySuppliersViewModel : ViewModel
    {
        #region Fields

        private readonly IBusyIndicatorService _busyIndicatorService;
        private readonly Action _completionCallback;

        #endregion

        #region Properties

        public FastObservableCollection<DefaultSupplierProductList> DefaultSuppliers { get; } =
            new FastObservableCollection<DefaultSupplierProductList>();

        #endregion

        #region Methods

        public CompanySuppliersViewModel(Action completionCallback)
        {
            _busyIndicatorService = AppContext.GetService<IBusyIndicatorService>();

            // A null callback is rejected here, so the view model cannot be built without a way to
            // leave the step.
            _completionCallback = completionCallback ?? throw new ArgumentNullException(nameof(completionCallback));
        }

        public async Task PresentView()
        {
            await _busyIndicatorService.ShowAsync();

            var defaultSuppliers = await ProductRequests.GetDefaultSupplierProductLists();

            await _busyIndicatorService.HideAsync();

            // An empty result skips the page. A non-empty one marks the session as a brand-new
            // user and enables every supplier, so by default all of them are imported.
            if (defaultSuppliers.Any())
            {
                AppContext.Current.SessionInfo.IsBrandNewUser = true;

                defaultSuppliers.ForEach(supplier =>
                {
                    supplier.IsEnabled = true;
                });

                DefaultSuppliers.Fill(defaultSuppliers);

                Workspace = AppContext.Current.MainViewModel.Workspace;

                PushViewOnToWorkspace();
            }
            else
            {
                _completionCallback?.Invoke();
            }
        }

        public async Task NextStepAsync()
        {
            // With nothing enabled there is nothing to import, so the step counts as valid.
            // Otherwise validity is the import result, and a failed import keeps the user on the
            // page.
            var isValid = !DefaultSuppliers.Any(supplier => supplier.IsEnabled);
            if (!isValid)
            {
                isValid = await SetCompanySuppliers();
            }

            if (isValid)
            {
                SendAnalyticsEvent(new AnalyticsEvent
                {
                    Category = "onboarding_complete"
                });

                _completionCallback?.Invoke();
            }
        }

        #endregion

        #region Private Methods

        private async Task<bool> SetCompanySuppliers()
        {
            await _busyIndicatorService.ShowAsync();

            var isSuccess = await ProductRequests.ImportDefaultSupplierProductLists(DefaultSuppliers.Where(supplier => supplier.IsEnabled).Select(supplier => supplier.Id));

            await _busyIndicatorService.HideAsync();

            return isSuccess;
        }

        #endregion
    }
}
