/*
 * Base for the purchase order and supplier invoice screens. Subclasses supply creation, loading,
 * related removal and the foreign key name, and the base validates, submits or reverts the
 * resulting related set. An optional list shared with the caller is kept in step: new purchases go
 * to the front, while missing or deleted ones are removed. The Saved, Cancelled, Deleted and
 * ValidationFailed events tell the caller the outcome.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace JalneTia
{
    /// <summary>
    /// Shared detail screen for a purchase (purchase order or supplier invoice): loads it, saves it
    /// with everything related through ForeignKeyPropertyName as one unit, cancels and deletes.
    /// </summary>
    public abstract class PurchaseDetailViewModel : ViewModel
    {
        private Entity _purchase;
        /// <summary>
        /// The caller's list, which may be null; AddNew, Edit, Cancel and Delete keep it matching
        /// the purchase.
        /// </summary>
        protected readonly FastObservableCollection<Entity> PurchaseList;
        protected readonly Entity Parent;

        public event EventHandler Saved;
        public event EventHandler Cancelled;
        public event EventHandler Deleted;
        public event EventHandler ValidationFailed;

        protected PurchaseDetailViewModel(IWorkspace workspace, FastObservableCollection<Entity> list, Entity parent) : base(workspace)
        {
            PurchaseList = list;
            Parent = parent;
        }

        public Entity Purchase
        {
            get => _purchase;
            protected set => SetProperty(ref _purchase, value);
        }

        /// <summary>
        /// These switches let subclasses choose whether to animate, whether to clear the workspace
        /// before opening, and whether to close after Save.
        /// </summary>
        public virtual bool UseTransitionAnimations => true;

        public virtual bool ClearWorkspaceBeforePushingView => false;

        public virtual bool PopViewFromWorkspaceWhenDone => true;

        public override bool IsDetailView => true;

        public TaxCalculationMethod[] TaxCalculationMethods => TaxCalculationMethod.All;

        protected abstract string ForeignKeyPropertyName { get; }

        protected abstract Task<Entity> CreateNew();

        /// <summary>
        /// Loads the purchase's detail into the domain context; false when it no longer exists.
        /// </summary>
        protected abstract Task<bool> LoadDetail(Entity purchase);

        protected abstract void RemoveRelatedEntities();

        public async Task AddNew()
        {
            var purchase = await CreateNew();
            // A null from CreateNew opens nothing.
            if (purchase == null)
                return;

            // The Contains check keeps a purchase that is already listed from being added twice.
            if (PurchaseList != null && !PurchaseList.Contains(purchase))
                PurchaseList.Insert(0, purchase);
            Open(purchase);
        }

        public async Task Edit(Entity purchase, bool getPurchaseDetail = true)
        {
            if (getPurchaseDetail)
            {
                ShowBusyIndicator();
                var found = await LoadDetail(purchase);
                HideBusyIndicator();
                if (!found)
                {
                    // A purchase that no longer exists is dropped from the list and reported, and
                    // no page opens.
                    PurchaseList?.Remove(purchase);
                    await AlertAsync(string.Format(AppStrings.ObjectDeletedError, purchase is PurchaseOrderEntity ? AppStrings.PurchaseOrderTitle : AppStrings.SupplierInvoiceDetails));
                    return;
                }
            }

            Open(purchase);
            EndLoadingAnalytics();
        }

        private void Open(Entity purchase)
        {
            Purchase = purchase;
            RaisePurchaseChanged();
            // If the workspace does not clear its views, the purchase is set but its page is not
            // shown.
            if (ClearWorkspaceBeforePushingView && !Workspace.ClearViews(this))
                return;
            PushViewOnToWorkspace(UseTransitionAnimations ? TransitionAnimation.Slide : TransitionAnimation.None);
        }

        protected virtual void RaisePurchaseChanged()
        {
        }

        protected IEnumerable<Entity> GetEntitiesToSave()
        {
            return MellatraDomainContext.Default.GetRelatedDirtyEntities(Purchase, ForeignKeyPropertyName);
        }

        protected virtual bool DoValidation(bool silent)
        {
            // ToList gathers the set once, and All stops at the first invalid entity, so the
            // entities after it are not validated; deleted entities are skipped.
            var valid = GetEntitiesToSave().Where(e => e.EntityState != EntityState.Deleted).ToList().All(e => Validator.Validate(e, silent));
            if (!valid && !silent)
                ValidationFailed?.Invoke(this, EventArgs.Empty);
            return valid;
        }

        protected async Task<bool> DoSave(bool close)
        {
            var result = await MellatraDomainContext.Default.SubmitChanges(GetEntitiesToSave(), null);
            if (result && close)
                CloseView(UseTransitionAnimations ? TransitionAnimation.Slide : TransitionAnimation.None);
            // Saved is raised whether or not the submit succeeded.
            RaiseSaved();
            return result;
        }

        protected void RaiseSaved() => Saved?.Invoke(this, EventArgs.Empty);

        public async void Save()
        {
            if (DoValidation(false) && await DoSave(PopViewFromWorkspaceWhenDone))
                ShowInfoBar(AppStrings.SaveComplete);
        }

        protected async Task<bool> SaveWithoutClosing()
        {
            return DoValidation(false) && await DoSave(false);
        }

        public virtual void Cancel()
        {
            // A new, never-saved purchase is removed from the list, and its page closes even when
            // PopViewFromWorkspaceWhenDone is false.
            var isAdd = Purchase.EntityState == EntityState.Added;
            if (isAdd)
                PurchaseList?.Remove(Purchase);

            MellatraDomainContext.Default.RevertEntities(GetEntitiesToSave());
            if (PopViewFromWorkspaceWhenDone || isAdd)
                CloseView(TransitionAnimation.Slide);
            Cancelled?.Invoke(this, EventArgs.Empty);
        }

        public async void Delete()
        {
            if (!await ConfirmAsync(AppStrings.Delete, AppStrings.ConfirmDeleteMessage, AppStrings.Cancel, AppStrings.Delete, true))
                return;

            // Whatever RemoveRelatedEntities changes joins the related set that DoSave submits.
            // The list entry is removed before the submit, and Deleted is raised only if the
            // submit succeeds.
            RemoveRelatedEntities();
            PurchaseList?.Remove(Purchase);
            if (await DoSave(true))
                Deleted?.Invoke(this, EventArgs.Empty);
        }

        public async Task<IEnumerable> SearchForSupplier(string searchText)
        {
            return await SearchRequests.SearchForSupplier(searchText);
        }

        protected void ShowSupplier(SupplierEntity supplier)
        {
            if (supplier == null)
                return;
            new SupplierDetailViewModel(CurrentWorkspace, new FastObservableCollection<SupplierEntity>()).Edit(supplier);
        }

        protected override bool OnCanDismissView()
        {
            // Leaving is allowed with no purchase, with no pending changes, or with changes that
            // pass silent validation.
            return Purchase == null || !GetEntitiesToSave().Any() || DoValidation(true);
        }

        /// <summary>
        /// Leaving by another route saves valid changes without waiting.
        /// </summary>
        protected override bool OnDismissViewRequested(object requestor)
        {
            // A request from this view model itself passes without checks.
            if (requestor == this || Purchase == null || !GetEntitiesToSave().Any())
                return true;

            // Invalid changes raise ValidationFailed and block leaving.
            if (!DoValidation(false))
                return false;

            DoSave(false);
            return true;
        }
    }
}
