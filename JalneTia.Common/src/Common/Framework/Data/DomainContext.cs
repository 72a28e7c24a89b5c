using System.Collections;
using System.Collections.Specialized;

namespace JalneTia
{
    /// <summary>
    /// Holds one EntitySet per entity type and tracks every attached entity: the copy it had when
    /// it was loaded or last committed, and whether it was added, changed or deleted since.
    /// Entities join through Attach (as loaded, unchanged) or Add (as new); Commit makes the current
    /// values the new original, Revert puts the original values back.
    /// </summary>
    public abstract partial class DomainContext
    {
        private readonly Dictionary<Type, EntitySetBase> _entitySets = new Dictionary<Type, EntitySetBase>();
        private readonly Dictionary<Entity, Entity> _originals = new Dictionary<Entity, Entity>(ReferenceEqualityComparer.Instance);

        protected EntitySet<T> CreateEntitySet<T>() where T : Entity
        {
            var entitySet = new EntitySet<T>(this);
            _entitySets[typeof(T)] = entitySet;
            return entitySet;
        }

        /// <summary>
        /// Returns the set of the given type; a type the context does not declare gets an empty
        /// set on first use.
        /// </summary>
        public EntitySet<T> GetEntitySet<T>() where T : Entity
        {
            return _entitySets.TryGetValue(typeof(T), out var entitySet) ? (EntitySet<T>)entitySet : CreateEntitySet<T>();
        }

        /// <summary>
        /// Finds an attached entity (deleted ones included) by type and key; null when the key is
        /// null or no such entity is loaded.
        /// </summary>
        public Entity FindEntityByKey(Type entityType, object key)
        {
            if (key == null || entityType == null || !_entitySets.TryGetValue(entityType, out var entitySet))
                return null;

            return entitySet.Find(EntityKey.KeyToText(key));
        }

        public Entity FindEntityByEntityKey(EntityKey entityKey)
        {
            return entityKey == null ? null : FindEntityByKey(entityKey.EntityType, entityKey.Key);
        }

        /// <summary>
        /// Returns the set holding entities of the given type, or null when the context has none.
        /// </summary>
        public IEntitySet GetEntitySet(Type entityType)
        {
            return entityType != null && _entitySets.TryGetValue(entityType, out var entitySet) ? entitySet : null;
        }

        /// <summary>
        /// True when any set holds an entity; reported with diagnostics.
        /// </summary>
        public bool HasEntities => _entitySets.Values.Any(s => s.TrackedEntities.Any());

        /// <summary>
        /// True when any set holds a null entry; reported with diagnostics.
        /// </summary>
        public bool HasNullEntities => _entitySets.Values.Any(s => s.TrackedEntities.Any(e => e == null));

        public T FindEntityByEntityKey<T>(EntityKey entityKey) where T : Entity
        {
            return FindEntityByEntityKey(entityKey) as T;
        }

        /// <summary>
        /// Gets every entity added, modified or deleted since it was loaded or last committed.
        /// </summary>
        public IEnumerable<Entity> DirtyEntities
        {
            get { return _entitySets.Values.SelectMany(s => s.TrackedEntities).Where(e => e.IsDirty).ToList(); }
        }

        /// <summary>
        /// True when any entity has changes that were not yet committed.
        /// </summary>
        public bool HasDirtyEntities => _entitySets.Values.Any(s => s.TrackedEntities.Any(e => e.IsDirty));

        /// <summary>
        /// Detaches every entity of every set, as when the user signs out or changes company.
        /// </summary>
        public void Clear()
        {
            foreach (var entitySet in _entitySets.Values.ToList())
            {
                entitySet.Clear();
            }
        }

        /// <summary>
        /// Gets the copy of the entity as it was loaded or last committed; null for an added or a
        /// detached entity.
        /// </summary>
        public Entity GetOriginal(Entity entity)
        {
            return entity != null && _originals.TryGetValue(entity, out var original) ? original : null;
        }

        public T GetOriginal<T>(T entity) where T : Entity
        {
            return GetOriginal((Entity)entity) as T;
        }

        /// <summary>
        /// Accepts the current values: deleted entities leave the context, the others become
        /// unchanged with their current values as the new original.
        /// </summary>
        public void CommitEntities(IEnumerable<Entity> entities)
        {
            foreach (var entity in entities.Where(e => e != null && e.DomainContext == this).ToList())
            {
                if (entity.EntityState == EntityState.Deleted)
                {
                    entity.EntityConflict = null;
                    GetEntitySetBase(entity).DetachEntity(entity);
                }
                else
                {
                    _originals[entity] = entity.CreateSnapshot();
                    entity.EntityConflict = null;
                    entity.EntityState = EntityState.Unchanged;
                }

                entity.NotifyCommitted(this);
            }
        }

        public void CommitEntities(params Entity[] entities)
        {
            CommitEntities((IEnumerable<Entity>)entities);
        }

        /// <summary>
        /// Drops the entity's changes: an added entity leaves the context, a modified or deleted one
        /// gets its original values back and is unchanged again.
        /// </summary>
        public void RevertEntity(Entity entityToRevert)
        {
            if (entityToRevert == null || entityToRevert.DomainContext != this)
                return;

            var entitySet = GetEntitySetBase(entityToRevert);
            var wasAdded = entityToRevert.EntityState == EntityState.Added;
            switch (entityToRevert.EntityState)
            {
                case EntityState.Added:
                    // Out of its set, but still Added and in the context when it hears of the revert:
                    // the entities' OnReverted skip their refresh for a new one.
                    entitySet.DetachEntity(entityToRevert, () => entityToRevert.NotifyReverted(this));
                    break;
                case EntityState.Deleted:
                case EntityState.Modified:
                    if (_originals.TryGetValue(entityToRevert, out var original))
                    {
                        entityToRevert.CopyDataMembersFrom(original);
                    }
                    entitySet.Restore(entityToRevert);
                    entityToRevert.EntityState = EntityState.Unchanged;
                    break;
            }

            entityToRevert.EntityConflict = null;
            entityToRevert.ValidationErrors.Clear();
            if (!wasAdded)
                entityToRevert.NotifyReverted(this);
        }

        public void RevertEntities(IEnumerable<Entity> entitiesToRevert)
        {
            foreach (var entity in entitiesToRevert.ToList())
            {
                RevertEntity(entity);
            }
        }

        /// <summary>
        /// Gets the entity itself when dirty, then the dirty entities whose property of the given
        /// name holds its key, such as an invoice and its changed lines through "InvoiceId".
        /// </summary>
        public IEnumerable<Entity> GetRelatedDirtyEntities(Entity entity, string foreignKeyPropertyName)
        {
            string keyText = EntityKey.KeyToText(entity?.Key);
            if (keyText == null)
                return Enumerable.Empty<Entity>();

            return DirtyEntities.Where(e =>
            {
                if (ReferenceEquals(e, entity))
                    return true;
                var property = TypeInfoCache.Default.GetTypeInfo(e.GetType()).PropertyInfo.GetValueOrDefault(foreignKeyPropertyName);
                return property != null && EntityKey.KeyToText(property.GetValue(e, null)) == keyText;
            }).OrderBy(e => ReferenceEquals(e, entity) ? 0 : 1).ToList();
        }

        private EntitySetBase GetEntitySetBase(Entity entity)
        {
            if (!_entitySets.TryGetValue(entity.GetType(), out var entitySet))
                throw new InvalidOperationException($"This DomainContext has no set for {entity.GetType().Name}.");
            return entitySet;
        }

        /// <summary>
        /// The part of an entity set the context works with, whatever the entity type.
        /// </summary>
        public abstract class EntitySetBase : IEntitySet
        {
            public abstract Type EntityType { get; }
            public abstract void Clear();
            public abstract void Attach(Entity entity);
            public abstract void Detach(Entity entity);
            public abstract void Add(Entity entity);
            public abstract void Remove(Entity entity);
            IEnumerator IEnumerable.GetEnumerator() => GetEntityEnumerator();
            protected abstract IEnumerator GetEntityEnumerator();

            internal abstract IEnumerable<Entity> TrackedEntities { get; }
            internal abstract Entity Find(string keyText);
            internal abstract void DetachEntity(Entity entity, Action beforeLeaving = null);
            internal abstract void Restore(Entity entity);
        }

        /// <summary>
        /// The entities of one type in a context, one per key. Enumerating gives the live entities
        /// in the order they joined; deleted ones stay tracked until committed or reverted.
        /// </summary>
        public class EntitySet<T> : EntitySetBase, IEnumerable<T>, INotifyCollectionChanged where T : Entity
        {
            private readonly DomainContext _context;
            private readonly List<T> _entities = new List<T>();
            private readonly Dictionary<string, T> _byKey = new Dictionary<string, T>();
            private readonly List<T> _deleted = new List<T>();
            private readonly object _sync = new object();

            internal EntitySet(DomainContext context)
            {
                _context = context;
            }

            public event NotifyCollectionChangedEventHandler CollectionChanged;

            public int Count => _entities.Count;

            internal override IEnumerable<Entity> TrackedEntities
            {
                get { lock (_sync) return _entities.Concat(_deleted).ToList(); }
            }

            internal override Entity Find(string keyText)
            {
                lock (_sync)
                {
                    return keyText != null && _byKey.TryGetValue(keyText, out var entity) ? entity : null;
                }
            }

            public bool ContainsEntityWithEntityKey(EntityKey entityKey)
            {
                return entityKey != null && entityKey.EntityType == typeof(T) && Find(entityKey.KeyText) != null;
            }

            /// <summary>
            /// Attaches an entity loaded from the server. When the set already holds one with the
            /// same key, that one is kept: it takes the loaded values unless it has changes of its
            /// own, and it is returned instead of the argument.
            /// </summary>
            public T Attach(T entity)
            {
                if (entity == null)
                    return null;

                var existing = (T)Find(EntityKey.KeyToText(entity.Key));
                if (existing != null)
                {
                    if (!ReferenceEquals(existing, entity) && existing.EntityState == EntityState.Unchanged)
                    {
                        existing.CopyDataMembersFrom(entity);
                        _context._originals[existing] = existing.CreateSnapshot();
                        existing.NotifyLoaded(_context);
                    }
                    return existing;
                }

                entity.DomainContext = _context;
                entity.EntityState = EntityState.Unchanged;
                _context._originals[entity] = entity.CreateSnapshot();
                Insert(entity);
                entity.NotifyAttached(_context);
                entity.NotifyLoaded(_context);
                return entity;
            }

            /// <summary>
            /// Attaches each entity in turn; a null list attaches nothing. Returns the attached
            /// instances in the same order.
            /// </summary>
            public List<T> AttachAll(IEnumerable<T> entities)
            {
                return entities == null ? new List<T>() : entities.Select(Attach).ToList();
            }

            /// <summary>
            /// Adds a new entity; it is sent to the server as an insert on the next submit.
            /// </summary>
            public void Add(T entity)
            {
                if (entity.DomainContext == _context)
                {
                    if (entity.EntityState == EntityState.Deleted)
                        _context.RevertEntity(entity);
                    return;
                }

                if (entity.DomainContext != null)
                    throw new InvalidOperationException("The entity is attached to another DomainContext.");

                if (Find(EntityKey.KeyToText(entity.Key)) != null)
                    throw new InvalidOperationException($"An entity of type {typeof(T).Name} with key {entity.Key} is already attached.");

                entity.DomainContext = _context;
                entity.EntityState = EntityState.Added;
                Insert(entity);
                entity.NotifyAdded(_context);
                entity.NotifyAttached(_context);
            }

            public void AddAll(IEnumerable<T> entities)
            {
                foreach (var entity in entities.ToList())
                {
                    Add(entity);
                }
            }

            /// <summary>
            /// Removes an entity: a new one simply leaves the context, a loaded one is marked
            /// deleted and sent to the server as a delete on the next submit.
            /// </summary>
            public void Remove(T entity)
            {
                if (entity == null || entity.DomainContext != _context)
                    return;

                if (entity.EntityState == EntityState.Added)
                {
                    DetachEntity(entity);
                    return;
                }

                if (entity.EntityState == EntityState.Deleted)
                    return;

                lock (_sync)
                {
                    _entities.Remove(entity);
                    _deleted.Add(entity);
                }
                entity.EntityState = EntityState.Deleted;
                CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, (object)entity));
                entity.NotifyDetached(_context);
            }

            public void RemoveAll(IEnumerable<T> entities)
            {
                foreach (var entity in entities.ToList())
                {
                    Remove(entity);
                }
            }

            /// <summary>
            /// Takes the entity out of the context without sending anything to the server.
            /// </summary>
            public void Detach(T entity)
            {
                if (entity != null && entity.DomainContext == _context)
                    DetachEntity(entity);
            }

            public void DetachAll(IEnumerable<T> entities)
            {
                foreach (var entity in entities.ToList())
                {
                    Detach(entity);
                }
            }

            internal override void DetachEntity(Entity entity, Action beforeLeaving = null)
            {
                var typed = (T)entity;
                bool wasLive;
                lock (_sync)
                {
                    wasLive = _entities.Remove(typed);
                    _deleted.Remove(typed);
                    if (entity.Key != null)
                        _byKey.Remove(EntityKey.KeyToText(entity.Key));
                }
                _context._originals.Remove(entity);
                if (wasLive)
                    CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, (object)typed));
                entity.NotifyDetached(_context);
                beforeLeaving?.Invoke();
                entity.DomainContext = null;
                entity.EntityState = EntityState.Detached;
            }

            internal override void Restore(Entity entity)
            {
                var typed = (T)entity;
                bool restored;
                lock (_sync)
                {
                    restored = _deleted.Remove(typed);
                    if (restored)
                        _entities.Add(typed);
                }
                if (restored)
                {
                    CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, (object)typed));
                    entity.NotifyAttached(_context);
                }
            }

            private void Insert(T entity)
            {
                lock (_sync)
                {
                    _entities.Add(entity);
                    _byKey[EntityKey.KeyToText(entity.Key)] = entity;
                }
                CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, (object)entity));
            }

            public override Type EntityType => typeof(T);

            /// <summary>
            /// Detaches every entity of the set, deleted ones included.
            /// </summary>
            public override void Clear()
            {
                foreach (var entity in TrackedEntities)
                    DetachEntity(entity);
            }

            public override void Attach(Entity entity) => Attach((T)entity);
            public override void Detach(Entity entity) => Detach((T)entity);
            public override void Add(Entity entity) => Add((T)entity);
            public override void Remove(Entity entity) => Remove((T)entity);

            public IEnumerator<T> GetEnumerator()
            {
                List<T> snapshot;
                lock (_sync)
                {
                    snapshot = _entities.ToList();
                }
                return snapshot.GetEnumerator();
            }

            protected override IEnumerator GetEntityEnumerator() => GetEnumerator();
        }
    }
}
