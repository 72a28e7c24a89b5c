using System;
using System.Threading.Tasks;

namespace JalneTia
{
    /// <summary>
    /// Edits one entity in the workspace. With saveChanges the screen submits the entity itself;
    /// without it the edits stay in the domain context and are saved with the parent screen.
    /// </summary>
    public abstract class SaveChangesViewModel<T> : ViewModel where T : Entity, new()
    {
        private T _entity;

        public event EventHandler Saved;
        public event EventHandler ValidationFailed;

        public bool SaveChanges { get; }

        public T Entity
        {
            get => _entity;
            private set => SetProperty(ref _entity, value);
        }

        public bool IsNew => Entity?.EntityState == EntityState.Added;

        public override bool IsDetailView => true;

        protected SaveChangesViewModel(IWorkspace workspace, bool saveChanges) : base(workspace)
        {
            SaveChanges = saveChanges;
        }

        public void AddNew()
        {
            var entity = new T();
            InitNewEntity(entity);
            Edit(entity);
        }

        public void Edit(T entity)
        {
            Entity = entity;
            PushViewOnToWorkspace(TransitionAnimation.Slide);
        }

        protected abstract void InitNewEntity(T newEntity);

        protected virtual void OnSave()
        {
        }

        protected bool DoValidation()
        {
            if (Validator.Validate(Entity, false))
                return true;

            ValidationFailed?.Invoke(this, EventArgs.Empty);
            return false;
        }

        /// <summary>
        /// Submits the entity when this screen saves its own changes; otherwise only tells the
        /// parent through OnSave.
        /// </summary>
        protected async Task<bool> DoSave()
        {
            var result = !SaveChanges || await MellatraDomainContext.Default.SubmitChanges(new Entity[] { Entity }, null);
            if (result)
                OnSave();
            Saved?.Invoke(this, EventArgs.Empty);
            return result;
        }

        public async void Save()
        {
            if (!DoValidation())
                return;

            if (await DoSave())
                PopViewFromWorkspace(TransitionAnimation.Slide);
        }

        /// <summary>
        /// Reverting drops a new entity from the context and undoes the edits of an existing one.
        /// </summary>
        public void Cancel()
        {
            MellatraDomainContext.Default.RevertEntities(new Entity[] { Entity });

            OnSave();
            PopViewFromWorkspace(TransitionAnimation.Slide);
        }

        /// <summary>
        /// Leaving with Done keeps the edits only when they are valid.
        /// </summary>
        protected override bool OnDismissViewRequested(object requestor)
        {
            if (requestor == this || Entity == null || Entity.EntityState == EntityState.Unchanged)
                return true;

            if (!DoValidation())
                return false;

            if (SaveChanges)
                DoSave();
            else
                OnSave();

            return true;
        }
    }
}
