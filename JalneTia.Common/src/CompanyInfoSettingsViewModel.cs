/*
 * Screen model that edits the app-wide SystemOptionEntity from AppContext.Current in place until
 * it is saved or reverted. Currency and time zone lists are fetched with SystemRequests and
 * attached to MellatraDomainContext.Default. They are then offered through a
 * SelectableListViewModel, whose callback writes the choice onto the options. Save validates,
 * submits only when dirty, renews the session and closes; Cancel reverts the entity and closes. A
 * loading flag for each list makes taps ignored while that list is being fetched.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using Mellatra.Core.Application.FeatureAccess.Interfaces;
using Mellatra.Core.Application.Navigation.Enumerations;

namespace JalneTia
{
    /// <summary>
    /// Edits the company name, number, currency, time zone and delivery address on the shared
    /// system options; cancel reverts them, save submits them.
    /// </summary>
    public class CompanyInfoSettingsViewModel : ViewModel
    {
        private readonly IFeatureAccessService _featureAccessService;
        /// <summary>
        /// Read once when the model is built; later replacements of
        /// AppContext.Current.SystemOptions are not seen unless SystemOptions is set.
        /// </summary>
        private SystemOptionEntity _systemOptions = AppContext.Current.SystemOptions;
        private bool _isCurrencyLoading;
        private bool _isTimeZoneLoading;

        public CompanyInfoSettingsViewModel(IWorkspace workspace) : base(workspace)
        {
            // Resolved once; ShouldShowCompanyDeliveryAddress asks the service again on each read.
            _featureAccessService = AppContext.GetService<IFeatureAccessService>();
            CancelCommand = new Command(DismissView);
            SaveCommand = new Command(Save);
            CurrencyTappedCommand = new Command(SelectCurrency);
            TimeZoneTappedCommand = new Command(SelectTimeZone);
        }

        public override bool IsDetailView => true;

        public override PageNavigationKey? NavigationKey => PageNavigationKey.NativeNavigationPanel;

        public SystemOptionEntity SystemOptions
        {
            get => _systemOptions;
            set => SetProperty(ref _systemOptions, value);
        }

        public string CompanyTaxNumberLabel => AppStrings.CompanyInfoTaxNumber;

        /// <summary>
        /// The delivery address is only printed on purchase orders.
        /// </summary>
        public bool ShouldShowCompanyDeliveryAddress => _featureAccessService.IsPurchaseOrdersAvailable();

        /// <summary>
        /// Only LoadCurrencies sets this: true for the length of the request. SelectCurrency
        /// returns early while it is true.
        /// </summary>
        public bool IsCurrencyLoading
        {
            get => _isCurrencyLoading;
            private set => SetProperty(ref _isCurrencyLoading, value);
        }

        public bool IsTimeZoneLoading
        {
            get => _isTimeZoneLoading;
            private set => SetProperty(ref _isTimeZoneLoading, value);
        }

        public ICommand CancelCommand { get; }
        public ICommand SaveCommand { get; }
        public ICommand CurrencyTappedCommand { get; }
        public ICommand TimeZoneTappedCommand { get; }

        /// <summary>
        /// The options show their currency and time zone only once these are attached, so both
        /// lists are loaded as the screen opens.
        /// </summary>
        public async void LoadAndView()
        {
            // The view opens before loading, and both lists are fetched concurrently rather than
            // one after the other.
            OpenView(TransitionAnimation.Slide);
            await Task.WhenAll(LoadCurrencies(), LoadTimeZones());
            // These notifications make bindings re-read the currency and time zone once the lists
            // are attached.
            SystemOptions.RaisePropertyChanged(nameof(SystemOptionEntity.SystemCurrency));
            SystemOptions.RaisePropertyChanged(nameof(SystemOptionEntity.SystemTimeZone));
        }

        public void DismissView()
        {
            // Reverting first discards any in-place edits, so the shared options do not keep
            // unsaved changes after the view closes.
            MellatraDomainContext.Default.RevertEntity(SystemOptions);
            CloseView(TransitionAnimation.Slide);
        }

        private async void Save()
        {
            // A failed validation leaves the view open with the edits still in place.
            if (!Validator.Validate(SystemOptions))
            {
                return;
            }

            // Unchanged options skip the submit. A submit that returns false keeps the view open,
            // so the edits can be retried or cancelled.
            if (SystemOptions.IsDirty && !await MellatraDomainContext.Default.SubmitChanges(new Entity[] { SystemOptions }, AppStrings.CompanyInfoSavingMessage))
            {
                return;
            }

            // The session's company list names the company (the Settings header), so it is renewed with the saved name.
            await AppContext.Current.AuthenticationHelper.ExtendSessionInBackground();
            // The view closes only after the session renewal has been awaited.
            CloseView(TransitionAnimation.Slide);
        }

        /// <summary>
        /// The lists come from the server and are attached to the domain context, because the
        /// options can only point at attached entities.
        /// </summary>
        private async void SelectCurrency()
        {
            if (IsCurrencyLoading)
                return;

            // Each tap fetches the list again, even after LoadAndView has loaded it. A null result
            // means the request failed, and no list is shown.
            var attached = await LoadCurrencies();
            if (attached == null)
                return;

            SelectItem(AppStrings.CompanyInfoCurrency, attached, SystemOptions.SystemCurrency,
                selected => SystemOptions.SystemCurrency = (SystemCurrencyEntity)selected);
        }

        private async void SelectTimeZone()
        {
            if (IsTimeZoneLoading)
                return;

            var attached = await LoadTimeZones();
            if (attached == null)
                return;

            SelectItem(AppStrings.CompanyInfoTimeZone, attached, SystemOptions.SystemTimeZone,
                selected => SystemOptions.SystemTimeZone = (SystemTimeZoneEntity)selected);
        }

        private async Task<List<SystemCurrencyEntity>> LoadCurrencies()
        {
            IsCurrencyLoading = true;
            var currencies = await SystemRequests.GetSystemCurrencies();
            IsCurrencyLoading = false;
            // The attached entities are returned, not the raw response, so whatever is selected
            // belongs to the domain context.
            return currencies == null ? null : MellatraDomainContext.Default.SystemCurrencies.AttachAll(currencies);
        }

        private async Task<List<SystemTimeZoneEntity>> LoadTimeZones()
        {
            IsTimeZoneLoading = true;
            var timeZones = await SystemRequests.GetSystemTimeZones();
            IsTimeZoneLoading = false;
            return timeZones == null ? null : MellatraDomainContext.Default.SystemTimeZones.AttachAll(timeZones);
        }

        private void SelectItem(string caption, IEnumerable<Entity> items, Entity current, System.Action<Entity> onSelected)
        {
            // The current value goes in as a one-element array, or null when unset, so the list
            // can mark it. Only the first non-null selection reaches onSelected; a null or empty
            // result leaves the option unchanged.
            new SelectableListViewModel(Workspace)
            {
                // DisplayNameReference names the property the list shows for each currency or time
                // zone.
                Caption = caption,
                DisplayNameReference = "Description"
            }.SelectItem(items, current == null ? null : new[] { current }, selected =>
            {
                var item = selected?.FirstOrDefault();
                if (item != null)
                    onSelected(item);
            });
        }
    }
}
