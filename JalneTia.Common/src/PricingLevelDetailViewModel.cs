/*
 * Edits one price group in a modal. The caller shows the modal and then awaits Edit, and
 * DismissView completes that task before the modal closes. Save submits the group with its dirty
 * related entities and, when changed, the system options that hold the default level; cancel
 * reverts that same set.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Command = Microsoft.Maui.Controls.Command;

namespace JalneTia
{
    /// <summary>
    /// Edits one pricing level (price group). Edit completes when the page closes: with the level
    /// when it was saved, with null when it was cancelled.
    /// </summary>
    public class PricingLevelDetailViewModel : ViewModel
    {
        private readonly IDomainContext _domainContext;
        private readonly IPageNavigationService _pageNavigationService;
        /// <summary>
        /// Created by Edit and completed by DismissView; if Edit was never called, DismissView
        /// still closes the page and nobody is told.
        /// </summary>
        private TaskCompletionSource<PriceGroupEntity> _tcs;
        private PriceGroupEntity _priceGroup;

        public PricingLevelDetailViewModel(IDomainContext domainContext, IPageNavigationService pageNavigationService)
        {
            // Without a registered context the app's default one is used.
            _domainContext = domainContext ?? MellatraDomainContext.Default;
            _pageNavigationService = pageNavigationService;
            SaveCommand = new Command(async () => await Save());
            CancelCommand = new Command(() => DismissView(false));
            SetDefaultCommand = new Command(SetDefault);
        }

        public override bool IsDetailView => true;

        public PriceGroupEntity PriceGroup
        {
            get => _priceGroup;
            set => SetProperty(ref _priceGroup, value);
        }

        public string Title => PriceGroup?.IsNew == true ? AppStrings.NewPricingLevel : AppStrings.EditPricingLevel;

        public string DefaultButtonText => PriceGroup?.IsDefault == true ? AppStrings.Default : AppStrings.SetAsDefault;

        public string MoreOptionsHint => AppStrings.PricingLevelMoreOptionsHint;

        public ICommand SaveCommand { get; }
        public ICommand CancelCommand { get; }
        public ICommand SetDefaultCommand { get; }

        public Task<PriceGroupEntity> Edit()
        {
            _tcs = new TaskCompletionSource<PriceGroupEntity>();
            return _tcs.Task;
        }

        public void DismissView(bool save)
        {
            if (!save)
            {
                // Cancelling reverts every unsaved change linked by PriceGroupId, plus a dirty
                // SystemOptions, so a default chosen with SetDefault and then cancelled is undone
                // too.
                var dirty = _domainContext.GetRelatedDirtyEntities(PriceGroup, "PriceGroupId").ToList();
                if (AppContext.Current.SystemOptions.IsDirty)
                    dirty.Add(AppContext.Current.SystemOptions);
                _domainContext.RevertEntities(dirty);
            }

            // Completes the awaited Edit with the group on save or null on cancel; TrySetResult
            // tolerates a second dismiss.
            _tcs?.TrySetResult(save ? PriceGroup : null);
            // IsDetailView returns true in this class, so the page is closed as a modal.
            if (IsDetailView)
                _pageNavigationService.DismissModal(this, TransitionAnimation.Slide);
            else
                _pageNavigationService.NavigateBack(this, TransitionAnimation.Slide);
        }

        private async Task Save()
        {
            // An invalid group keeps the page open and submits nothing.
            if (!Validator.Validate(PriceGroup))
                return;

            var dirty = _domainContext.GetRelatedDirtyEntities(PriceGroup, "PriceGroupId").ToList();
            if (AppContext.Current.SystemOptions.IsDirty)
                dirty.Add(AppContext.Current.SystemOptions);

            // A failed submit keeps the page open with the changes still in place, so the user can
            // retry or cancel.
            if (!await _domainContext.SubmitChanges(dirty))
            {
                await AlertAsync(string.Format(AppStrings.UpdateConflictError, AppStrings.PricingLevel));
                return;
            }

            DismissView(true);
        }

        /// <summary>
        /// Only one level is the default; it is stored on the system options and saved with the
        /// level.
        /// </summary>
        private void SetDefault()
        {
            AppContext.Current.SystemOptions.DefaultPriceGroupId = PriceGroup.Id;
            // Raising IsDefault lets bound rows refresh; the new default lives only in memory
            // until Save submits SystemOptions.
            PriceGroup.RaisePropertyChanged(nameof(PriceGroupEntity.IsDefault));
            RaisePropertyChanged(nameof(DefaultButtonText));
        }
    }
}
