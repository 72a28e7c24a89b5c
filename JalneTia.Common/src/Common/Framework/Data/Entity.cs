using System.Collections.Concurrent;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace JalneTia
{
    /// <summary>
    /// Base of every record the app keeps in a DomainContext. Tracks its state (added, modified,
    /// deleted) from the change notifications of its data members, raises PropertyChanging and
    /// PropertyChanged, and carries the validation errors and the conflict the server reported.
    /// Only members marked JsonProperty or DataMember are serialized.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public abstract class Entity : ValidationObject, INotifyPropertyChanging
    {
        public const string KeyPropertyChangeError = "The key of an entity cannot change while it is attached to a DomainContext.";
        public const string NavigationPropertyDomainContextError = "Both entities must be attached to the same DomainContext.";

        private static readonly ConcurrentDictionary<Type, PropertyInfo[]> _dataMembers = new ConcurrentDictionary<Type, PropertyInfo[]>();

        private EntityState _entityState;
        private bool _suspendTracking;

        public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;

        protected Entity()
        {
            PropertyChanged += HandleOwnPropertyChanged;
        }

        /// <summary>
        /// Gets the value that identifies this entity within its type.
        /// </summary>
        public virtual object Key => null;

        public EntityKey EntityKey => new EntityKey(GetType(), Key);

        /// <summary>
        /// Gets the context the entity is attached to; null while detached.
        /// </summary>
        public DomainContext DomainContext { get; internal set; }

        /// <summary>
        /// Sent with the entity, so the server tells an insert, an update and a delete apart.
        /// </summary>
        [JsonProperty]
        public EntityState EntityState
        {
            get { return _entityState; }
            internal set
            {
                if (_entityState == value)
                    return;

                RaisePropertyChanging(nameof(EntityState));
                _entityState = value;
                RaisePropertyChanged(nameof(EntityState));
                RaisePropertyChanged(nameof(IsDirty));
            }
        }

        /// <summary>
        /// True when the entity has changes that were not yet committed.
        /// </summary>
        public bool IsDirty => _entityState == EntityState.Added || _entityState == EntityState.Modified || _entityState == EntityState.Deleted;

        /// <summary>
        /// True for a new or changed entity that is not being deleted, i.e. one that needs validating.
        /// </summary>
        public bool IsAddedOrModified => _entityState == EntityState.Added || _entityState == EntityState.Modified;

        /// <summary>
        /// True for a new entity that was not yet saved.
        /// </summary>
        public bool IsAdded => _entityState == EntityState.Added;

        /// <summary>
        /// Gets or sets the conflict the server reported on the last submit; null when there was none.
        /// </summary>
        public EntityConflict EntityConflict { get; set; }

        /// <summary>
        /// Set while values are copied into the entity, so change handlers skip recalculations.
        /// </summary>
        public bool InCopyOperation { get; set; }

        public virtual bool CanUpdate => true;

        public void RaisePropertyChanging(string propertyName)
        {
            PropertyChanging?.Invoke(this, new System.ComponentModel.PropertyChangingEventArgs(propertyName));
        }

        /// <summary>
        /// Tells the parent with the given key, if it is in the context, that one of its child
        /// collections changed.
        /// </summary>
        protected void RaiseParentCollectionChanged(DomainContext context, object parentKey, Type parentType, string propertyName)
        {
            context?.FindEntityByKey(parentType, parentKey)?.RaisePropertyChanged(propertyName);
        }

        protected virtual void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {
        }

        protected virtual void OnAttached(DomainContext context)
        {
            OnRaiseParentCollectionChangeNotifications(context);
        }

        protected virtual void OnDetached(DomainContext context)
        {
            OnRaiseParentCollectionChangeNotifications(context);
        }

        protected virtual void OnAdded(DomainContext context)
        {
        }

        protected virtual void OnLoaded(DomainContext context)
        {
        }

        protected virtual void OnCommitted(DomainContext context)
        {
        }

        protected virtual void OnReverted(DomainContext context)
        {
        }

        /// <summary>
        /// Tells the entity that a load it came with is fully attached, so it can refresh values
        /// built from its related entities.
        /// </summary>
        public void Loaded(DomainContext context) => OnLoaded(context);

        internal void NotifyAttached(DomainContext context) => OnAttached(context);
        internal void NotifyDetached(DomainContext context) => OnDetached(context);
        internal void NotifyAdded(DomainContext context) => OnAdded(context);
        internal void NotifyLoaded(DomainContext context) => OnLoaded(context);
        internal void NotifyCommitted(DomainContext context) => OnCommitted(context);
        internal void NotifyReverted(DomainContext context) => OnReverted(context);

        /// <summary>
        /// Gets the serialized properties of the type: readable and writable, marked JsonProperty
        /// or DataMember.
        /// </summary>
        internal static PropertyInfo[] GetDataMembers(Type type)
        {
            return _dataMembers.GetOrAdd(type, t => t.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.CanWrite && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0
                            && (p.IsDefined(typeof(JsonPropertyAttribute), true) || p.IsDefined(typeof(DataMemberAttribute), true)))
                .GroupBy(p => p.Name)
                .Select(g => g.First())
                .ToArray());
        }

        /// <summary>
        /// Creates a detached copy holding this entity's data members.
        /// </summary>
        internal Entity CreateSnapshot()
        {
            var copy = (Entity)Activator.CreateInstance(GetType(), true);
            copy.CopyDataMembersFrom(this);
            return copy;
        }

        /// <summary>
        /// Copies the data members of source into this entity through their setters, so bound
        /// views see the new values; change tracking is off while copying.
        /// </summary>
        internal void CopyDataMembersFrom(Entity source)
        {
            bool inCopyOperation = InCopyOperation;
            _suspendTracking = true;
            InCopyOperation = true;
            try
            {
                foreach (var property in GetDataMembers(GetType()))
                {
                    var value = property.GetValue(source, null);
                    if (!Equals(property.GetValue(this, null), value))
                    {
                        property.SetValue(this, value, null);
                    }
                }
            }
            finally
            {
                InCopyOperation = inCopyOperation;
                _suspendTracking = false;
            }
        }

        /// <summary>
        /// An unchanged, attached entity becomes Modified when one of its data members changes.
        /// </summary>
        private void HandleOwnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_suspendTracking || DomainContext == null || _entityState != EntityState.Unchanged || string.IsNullOrEmpty(e.PropertyName))
                return;

            if (GetDataMembers(GetType()).Any(p => p.Name == e.PropertyName))
            {
                EntityState = EntityState.Modified;
            }
        }
    }

    public static class EntityExtensions
    {
        /// <summary>
        /// Creates a detached copy of the entity with the same data members (key included).
        /// </summary>
        public static T Clone<T>(this T entity) where T : Entity
        {
            return (T)entity.CreateSnapshot();
        }
    }
}
