/*
 * Edits one billing rate (a work type) in a slide-in detail view and tells the caller whether it
 * was saved. Edit stores the work type and adds a zero-rate row for each active price group that
 * lacks one. It then subscribes to the work type's property changes and returns a task that
 * completes only when DismissView or CompleteExternalDismiss sets the shared completion source.
 * Saving submits the work type's related dirty entities, plus the system options when they are
 * dirty; cancelling reverts that same set. Computed properties such as DefaultButtonEnabled are
 * re-raised by hand when the work type flags behind them change.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Command = Microsoft.Maui.Controls.Command;

namespace JalneTia
{
    public class BillingRateDetailViewModel : ViewModel
    {
        /// <summary>
        /// Completed with true when the edit ends saved and false otherwise; each Edit call creates
        /// a fresh one, and awaiting Edit waits on it until the view is dismissed.
        /// </summary>
        private TaskCompletionSource<bool> _tcs;

        public override bool IsDetailView => true;

        public WorkTypeEntity WorkType { get; private set; }

        public string Title
        {
            get
            {
                return WorkType.IsNew ? AppStrings.NewBillingRate : AppStrings.EditBillingRate;
            }
        }

        /// <summary>
        /// The default button is disabled once this rate is already the default, and for archived
        /// rates, which cannot become the default.
        /// </summary>
        public bool DefaultButtonEnabled => !WorkType.IsDefault && !WorkType.IsArchived;

        public string DefaultButtonText => WorkType.IsDefault ? AppStrings.Default : AppStrings.SetAsDefault;

        /// <summary>
        /// Non-chargeable or archived rates take no per-price-group pricing, so the rate rows are
        /// disabled for them.
        /// </summary>
        public bool DisablePricingLevels => WorkType.IsNonChargeable || WorkType.IsArchived;

        public bool ShowAccountCodes
        {
            get { return AccountingSoftwareManager.ShouldShowProductAccountCodes(); }
        }

        public AccountCodeEntity AccountCode
        {
            get { return WorkType.AccountingCode.GetSelectedAccountCodeEntity(); }
        }

        /// <summary>
        /// Built afresh on each read: a first item with a null value labelled None, then one item
        /// per value in WorkTypeHelper.BillingMinimumValues.
        /// </summary>
        public List<PickListItem<double?>> BillingMinimumPeriods => GetBillingMinimumPeriods();

        public List<PickListItem<double?>> BillingRoundingIntervals => GetBillingRoundingIntervals();

        public FastObservableCollection<WorkTypeRateEntity> WorkTypeRates { get; } =
            new FastObservableCollection<WorkTypeRateEntity>();

        /// <summary>
        /// Read through the app context on each access, so SetDefault, save and revert all act on
        /// the same shared options object.
        /// </summary>
        SystemOptionEntity SystemOptions
        {
            get { return AppContext.Current.SystemOptions; }
        }

        public ICommand SaveCommand { get; }

        public ICommand CancelCommand { get; }

        public ICommand SetDefaultCommand { get; }

        public BillingRateDetailViewModel(IWorkspace workspace) : base(workspace)
        {
            // Save validates first, and a failed validation leaves the view open.
            SaveCommand = new Command(async () => { await Save(); });
            // Cancel dismisses without saving, so pending edits are reverted.
            CancelCommand = new Command(() => DismissView());
            SetDefaultCommand = new Command(() => SetDefault());
        }

        /// <summary>
        /// Throws ArgumentNullException for a null work type. The returned task stays pending until
        /// the view is dismissed, then yields true only if the changes were submitted successfully.
        /// </summary>
        public async Task<bool> Edit(WorkTypeEntity workType)
        {
            WorkType = workType ?? throw new ArgumentNullException(nameof(workType));
            // Adds the missing price-group rows before the view opens, so every active price group
            // has a rate row to edit.
            PopulateWorkTypeRates();

            // Both dismissal paths remove this handler again.
            WorkType.PropertyChanged += OnWorkTypePropertyChanged;

            _tcs = new TaskCompletionSource<bool>();
            OpenView(TransitionAnimation.Slide);

            return await _tcs.Task;
        }

        /// <summary>
        /// Cancel calls this with save false, and Save passes the submit outcome, so a failed
        /// submit also reverts the edits.
        /// </summary>
        public void DismissView(bool save = false)
        {
            if (!save)
            {
                RevertChanges();
            }

            WorkType.PropertyChanged -= OnWorkTypePropertyChanged;

            // TrySetResult ignores a second completion, and the null-conditional covers a dismiss
            // before Edit ever ran.
            _tcs?.TrySetResult(save);
            CloseView(TransitionAnimation.Slide);
        }

        private void RevertChanges()
        {
            // Gathers the dirty entities related to the work type through the WorkTypeId key, adds
            // the shared system options if SetDefault changed them, and reverts them all as one
            // list.
            var dirtyEntities = MellatraDomainContext.Default.GetRelatedDirtyEntities(WorkType, "WorkTypeId")
                .ToList();

            if (SystemOptions.IsDirty)
                dirtyEntities.Add(SystemOptions);

            MellatraDomainContext.Default.RevertEntities(dirtyEntities);
        }

        public void SelectTaxRate()
        {
            // Opens a picker over the active tax rates with the current rate preselected; the
            // callback stores the first selected entity, or null when nothing is selected or it is
            // not a TaxRateEntity.
            var selectableListViewModel = new SelectableListViewModel(Workspace);

            selectableListViewModel.Caption = AppStrings.SalesTaxRate;
            selectableListViewModel.DisplayNameReference = "Description";
            selectableListViewModel.HasAddOption = false;

            var items = MellatraDomainContext.Default.ActiveTaxRates.ToList();
            var selectedItems = new List<Entity> { WorkType.TaxRate };

            selectableListViewModel.SelectItem(items, selectedItems, selectedEntities =>
            {
                WorkType.TaxRate = selectedEntities.FirstOrDefault() as TaxRateEntity;
            });
        }

        public void SelectAccountCode()
        {
            var selectableListViewModel = new SelectableListViewModel(Workspace);

            selectableListViewModel.Caption = AppStrings.AccountingCode;
            selectableListViewModel.DisplayNameReference = "Description";
            selectableListViewModel.HasAddOption = false;

            var items = MellatraDomainContext.Default.CISSalesAccountCodes.ToList();
            // The current code is preselected through AccountCode, which is computed from the work
            // type's stored value, so the callback re-raises AccountCode after storing the new
            // value.
            var selectedItems = new List<Entity> { AccountCode };

            selectableListViewModel.SelectItem(items, selectedItems, selectedEntities =>
            {
                WorkType.AccountingCode = (selectedEntities.FirstOrDefault() as AccountCodeEntity).GetValueFromAccountCode();
                RaisePropertyChanged("AccountCode");
            });
        }

        private async Task Save()
        {
            if (!Validate())
                return;

            DismissView(await DoSave());
        }

        private async Task<bool> DoSave()
        {
            // A non-chargeable rate keeps no price-group rates, so its rows are removed, including
            // any placeholders added on open, before the dirty set is gathered. The removals are
            // then submitted with the rest.
            if (WorkType.IsNonChargeable)
            {
                MellatraDomainContext.Default.WorkTypeRates.RemoveAll(WorkTypeRates);
            }

            var dirtyEntities = MellatraDomainContext.Default.GetRelatedDirtyEntities(WorkType, "WorkTypeId").ToList();

            if (SystemOptions.IsDirty)
                dirtyEntities.Add(SystemOptions);

            // Submits the gathered list in one call. A false result is reported as an update
            // conflict, and Save then dismisses with false, which reverts.
            var isSaved = await MellatraDomainContext.Default.SubmitChanges(dirtyEntities, null);

            if (!isSaved)
            {
                await AlertAsync(string.Format(AppStrings.UpdateConflictError, AppStrings.BillingRate));
            }

            return isSaved;
        }
        private void SetDefault()
        {
            // Changes only the shared system options; DoSave includes dirty system options, so
            // this is saved with the rate or reverted on cancel.
            AppContext.Current.SystemOptions.DefaultWorkTypeId = WorkType.Id;

            RaisePropertyChanged("WorkType");
            RaisePropertyChanged("DefaultButtonEnabled");
            RaisePropertyChanged("DefaultButtonText");
        }

        private void PopulateWorkTypeRates()
        {
            // Selects the active price groups that have no rate row on this work type and builds a
            // new zero-rate row for each. Example: with three active groups and an existing row
            // only for group A, two rows are created.
            var priceGroupEntity = MellatraDomainContext.Default.ActivePriceGroups
                .Where(pl => WorkType.WorkTypeRates.All(wtr => wtr.PriceGroupId != pl.Id))
                .Select(pl => new WorkTypeRateEntity { Id = Guid.NewGuid(), WorkTypeId = WorkType.Id, PriceGroupId = pl.Id, UnitRate = 0 });

            MellatraDomainContext.Default.WorkTypeRates.AddAll(priceGroupEntity);

            // Fills the bound collection from the work type's own rate list after the new rows
            // were added to the context.
            WorkTypeRates.Fill(WorkType.WorkTypeRates);
        }

        /// <summary>
        /// Keeps computed bindings current: toggling non-chargeable re-runs validation, and
        /// archiving changes both the pricing and the default-button state.
        /// </summary>
        private void OnWorkTypePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsNonChargeable")
            {
                RaisePropertyChanged("DisablePricingLevels");
                Validate();
            }

            if (e.PropertyName == "IsArchived")
            {
                RaisePropertyChanged("DisablePricingLevels");
                RaisePropertyChanged("DefaultButtonEnabled");
                RaisePropertyChanged("DefaultButtonText");
            }
        }

        /// <summary>
        /// The list starts with a null item labelled None for no rounding; each WorkTypeHelper
        /// value is labelled as hours and minutes formatted from its hour count.
        /// </summary>
        private List<PickListItem<double?>> GetBillingRoundingIntervals()
        {
            var source = new List<PickListItem<double?>> { new PickListItem<double?>(null, AppStrings.None) };

            source.AddRange(WorkTypeHelper.BillingRoundingValues.Select(value => new PickListItem<double?>(value, value.TotalHoursToHoursAndMinutesDescription())));

            return source;
        }

        private List<PickListItem<double?>> GetBillingMinimumPeriods()
        {
            var source = new List<PickListItem<double?>> { new PickListItem<double?>(null, AppStrings.None) };
            source.AddRange(WorkTypeHelper.BillingMinimumValues.Select(value => new PickListItem<double?>(value, value.TotalHoursToHoursAndMinutesDescription())));

            return source;
        }

        /// <summary>
        /// Validates the work type entity alone; the rate rows are not passed to the validator.
        /// </summary>
        private bool Validate()
        {
            return Validator.Validate(WorkType);
        }

        /// <summary>
        /// Handles a dismissal asked for by something other than this view model, such as
        /// navigating away; a request from the view model itself is always allowed.
        /// </summary>
        protected override bool OnDismissViewRequested(object requestor)
        {
            if (requestor == this)
                return true;

            // With nothing changed the screen closes without saving. Otherwise it saves without
            // waiting for the result; _tcs is completed with the outcome once the save finishes.
            if (WorkType?.IsAddedOrModified != true && SystemOptions?.IsAddedOrModified != true)
            {
                CompleteExternalDismiss(false);
                return true;
            }

            // Invalid changes block the dismissal, so the user can correct them rather than lose
            // them.
            if (!Validate())
                return false;

            CompleteExternalDismiss(true);

            return true;
        }

        /// <summary>
        /// A save that fails or throws reverts what it tried to save, as cancelling does.
        /// </summary>
        private async void CompleteExternalDismiss(bool save)
        {
            var saved = false;
            if (save)
            {
                try
                {
                    // This method is async void, so exceptions from the submit are caught here and
                    // counted as an unsaved result.
                    saved = await DoSave();
                }
                catch (Exception)
                {
                    saved = false;
                }
            }

            // WorkType is null if Edit was never called, and then there is nothing to revert or
            // unsubscribe.
            if (WorkType != null)
            {
                if (save && !saved)
                    RevertChanges();

                WorkType.PropertyChanged -= OnWorkTypePropertyChanged;
            }

            // CloseView is not called here; the true returned from OnDismissViewRequested lets the
            // requested dismissal go on.
            _tcs?.TrySetResult(saved);
        }
    }
}
