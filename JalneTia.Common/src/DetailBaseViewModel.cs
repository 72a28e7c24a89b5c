/*
 * Generic base for detail screens that edit one entity of type T together with its related
 * entities, found through a foreign key property name. Save validates every related dirty entity
 * that is not deleted and submits them together. On a conflict it reverts them, then either
 * removes a base entity deleted elsewhere from the caller's list or asks the subclass to reload.
 * Delete confirms, lets subclasses remove related entities, removes the base entity from the set
 * and the list, and submits. Events report the outcomes, and virtual flags tune animation and
 * workspace handling.
 */
using System.Collections.Generic;
using System.Linq;
using static JalneTia.DomainContext;
using Command = Microsoft.Maui.Controls.Command;

namespace JalneTia
{
    public class DetailBaseViewModel<T> : ViewModel where T : Entity, new()
    {
        private T _baseEntity;
        /// <summary>
        /// Property name on related entities that points at the base entity; GetEntitiesToSave uses
        /// it to gather the base entity's related dirty entities.
        /// </summary>
        protected readonly string ForeignKeyPropertyName;
        /// <summary>
        /// Optional list from the caller that holds the base entity; the null-conditional uses
        /// allow it to be absent.
        /// </summary>
        protected FastObservableCollection<T> BaseEntityList { get; set; }

        protected EntitySet<T> DomainContextSet { get; set; }

        public event EventHandler Saved;

        /// <summary>
        /// Copies the delegate to a local first, so a handler removed between the check and the
        /// call cannot cause a null invocation.
        /// </summary>
        protected void RaiseSaved(object sender, EventArgs eventArgs)
        {
            var handler = Saved;
            if (handler != null)
                handler(sender, eventArgs);
        }

        public event EventHandler Cancelled;

        protected void RaiseCancelled(object sender, EventArgs eventArgs)
        {
            var handler = Cancelled;
            if (handler != null)
                handler(sender, eventArgs);
        }

        public event EventHandler Deleted;

        protected void RaisedDeleted(object sender, EventArgs eventArgs)
        {
            var handler = Deleted;
            if (handler != null)
                handler(sender, eventArgs);
        }

        public event EventHandler ValidationFailed;

        protected void RaisedValidationFailed(object sender, EventArgs eventArgs)
        {
            var handler = ValidationFailed;
            if (handler != null)
                handler(sender, eventArgs);
        }

        public T BaseEntity
        {
            get { return _baseEntity; }
            protected set { SetProperty(ref _baseEntity, value); }
        }

        public virtual bool UseTransitionAnimations => true;

        public virtual bool ClearWorkspaceBeforePushingView => false;

        public virtual bool PopViewFromWorkspaceWhenDone => true;

        public override bool IsDetailView => true;

        public DetailBaseViewModel(IWorkspace workspace, FastObservableCollection<T> list, string foreignKeyPropertyName,
            EntitySet<T> domainContextSet)
            : base(workspace)
        {
            BaseEntityList = list;
            ForeignKeyPropertyName = foreignKeyPropertyName;
            DomainContextSet = domainContextSet;
        }

        /// <summary>
        /// When ClearWorkspaceBeforePushingView is set, the view is pushed only if the workspace
        /// agrees to clear its views.
        /// </summary>
        public override void PushViewOnToWorkspace()
        {
            var animation = UseTransitionAnimations ? TransitionAnimation.Slide : TransitionAnimation.None;
            if (ClearWorkspaceBeforePushingView)
            {
                if (Workspace.ClearViews(this))
                    PushViewOnToWorkspace(animation);
            }
            else
            {
                PushViewOnToWorkspace(animation);
            }
        }

        public override bool PopViewFromWorkspace()
        {
            var animation = UseTransitionAnimations ? TransitionAnimation.Slide : TransitionAnimation.None;

            return PopViewFromWorkspace(animation);
        }

        /// <summary>
        /// Validates each entity in the save set except deleted ones and keeps going after a
        /// failure, so every invalid entity is checked. The silent flag goes to the validator and
        /// also suppresses ValidationFailed.
        /// </summary>
        protected virtual bool DoValidation(bool silent)
        {
            var valid = true;

            foreach (var entity in GetEntitiesToSave())
            {
                if (entity.EntityState == EntityState.Deleted)
                    continue;

                if (!Validator.Validate(entity, silent))
                {
                    valid = false;
                }
            }

            if (valid)
                return true;

            if (!silent)
                ValidationFailed?.Invoke(this, EventArgs.Empty);

            return false;
        }

        /// <summary>
        /// async void entry point for commands; uses the subclass's close flag and the standard
        /// saved message.
        /// </summary>
        public virtual async void Save()
        {
            await Save(PopViewFromWorkspaceWhenDone, AppStrings.SaveComplete);
        }

        public virtual async Task<bool> Save(bool close, string savedMessage)
        {
            var isSaved = await Save(close);
            if (isSaved)
            {
                ShowInfoBar(savedMessage);
            }
            return isSaved;
        }

        private async Task<bool> Save(bool close)
        {
            if (!DoValidation(false))
                return false;

            return await DoSave(close);
        }

        /// <summary>
        /// Saved is raised after every submit attempt, whether it succeeded or not.
        /// </summary>
        protected async Task<bool> DoSave(bool close)
        {
            var result = await MellatraDomainContext.Default.SubmitChanges(GetEntitiesToSave(), null);

            if (result)
            {
                if (close)
                    CloseView(TransitionAnimation.Slide);
            }
            else
            {
                // If entity conflict found...
                if (GetEntitiesToSave().Where(e => e.EntityConflict != null).Any())
                {
                    // A conflict that marks the base entity as deleted leads to removal; any other
                    // conflict reverts and reloads.
                    var baseEntityConflictDeleted = BaseEntity.EntityConflict != null && BaseEntity.EntityConflict.IsDeleted;
                    await HandleUpdateConflict(baseEntityConflictDeleted);
                }

            }
            Saved?.Invoke(this, EventArgs.Empty);

            return result;
        }

        private async Task HandleUpdateConflict(bool isDeleted)
        {
            // Local edits in the save set are discarded first in both branches.
            MellatraDomainContext.Default.RevertEntities(GetEntitiesToSave());

            if (isDeleted)
            {
                BaseEntityList?.Remove(BaseEntity);

                // CloseView is skipped when the view is no longer in a workspace.
                if (CurrentWorkspace != null)
                    CloseView(TransitionAnimation.Slide);

                string message = string.Format(AppStrings.UpdateConflictDeletedError, AppStrings.Enquiry);

                await AlertAsync(message);
            }
            else
            {
                ReloadModel();
            }
        }

        protected IEnumerable<Entity> GetEntitiesToSave()
        {
            return MellatraDomainContext.Default.GetRelatedDirtyEntities(BaseEntity, ForeignKeyPropertyName);
        }

        protected bool HaveUnsavedChanges()
        {
            // A dirty related entity counts even when the base entity itself is unchanged.
            return BaseEntity != null
                   && GetEntitiesToSave().Any(e => e.EntityState != EntityState.Unchanged);
        }

        /// <summary>
        /// Without unsaved changes the view may always close; with changes, only if they validate,
        /// checked silently so no messages appear.
        /// </summary>
        protected override bool OnCanDismissView()
        {
            return !HaveUnsavedChanges() || DoValidation(true);
        }

        protected override bool OnDismissViewRequested(object requestor)
        {
            if (requestor == this)
                return true;

            // Other requesters follow the same rule as OnCanDismissView, but validation messages
            // are shown. Valid changes are saved without closing here, and the save is started
            // without being awaited, so the dismissal goes on before its result is known.
            if (!HaveUnsavedChanges())
                return true;

            if (!DoValidation(false))
                return false;

            DoSave(false);

            return true;
        }

        public virtual async void Delete()
        {
            // The enquiry's own wording; a quote, invoice or job asks the plain delete question.
            var isEnquiry = BaseEntity is EnquiryEntity;
            if (await ConfirmAsync(isEnquiry ? AppStrings.DeleteEnquiry : AppStrings.Delete, isEnquiry ? AppStrings.ConfirmDeleteEnquiryMessage : AppStrings.ConfirmDeleteMessage,
                AppStrings.Cancel,
                AppStrings.Delete, false))
            {
                await DoDelete();
            }
        }

        private async Task DoDelete()
        {
            //Delete any Related Entities
            DeleteRelatedEntities();

            //Remove Entity and reference from list and submit
            DomainContextSet.Remove(BaseEntity);
            BaseEntityList?.Remove(BaseEntity);

            if (!await DoSave(true))
                return;

            Deleted?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Hook for subclasses; the base class removes nothing.
        /// </summary>
        public virtual void DeleteRelatedEntities()
        { }

        /// <summary>
        /// Called after a conflict that did not delete the base entity; empty in the base class.
        /// </summary>
        public virtual void ReloadModel()
        { }
    }
}
