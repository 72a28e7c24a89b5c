/*
 * Defines change-tracked entities for schedule item subcontractors, sessions and sign-up
 * countries, each paired with a typed change set that holds a current and an original copy. Every
 * data property setter does nothing when the value is unchanged. Otherwise it raises a changing
 * notification, writes the backing field, then raises a changed notification. Foreign-key setters
 * also find the old and new parent in the attached DomainContext and notify those parents'
 * child-collection properties. Navigation properties resolve parents by key through the
 * DomainContext and write back through the foreign-key setters. Child collections are rebuilt by
 * scanning the context's entity sets on each read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace JalneTia
{
    #region ScheduleItemEntityChangeSet
    /// <summary>
    /// Typed change set for schedule items. The explicit interface members let general code read
    /// and write the pair as plain Entity values.
    /// </summary>
    public class ScheduleItemEntityChangeSet : IEntityChangeSet
    {
        #region Properties
        public ScheduleItemEntity CurrentEntity { get; set; }
        public ScheduleItemEntity OriginalEntity { get; set; }
        /// <summary>
        /// The cast means assigning an Entity of any other type through the interface throws
        /// InvalidCastException, while null passes through unchanged.
        /// </summary>
        Entity IEntityChangeSet.CurrentEntity { get => CurrentEntity; set => CurrentEntity = (ScheduleItemEntity) value; }
        Entity IEntityChangeSet.OriginalEntity { get => OriginalEntity; set => OriginalEntity = (ScheduleItemEntity) value; }
        #endregion Properties
    }
    #endregion ScheduleItemEntityChangeSet

    #region ScheduleItemSubContractorEntity
    /// <summary>
    /// Row linking a schedule item to a notification address. The optional ScheduleItemId is the
    /// only foreign key, and ScheduleItem is derived from it.
    /// </summary>
    public class ScheduleItemSubContractorEntity : Entity
    {
        #region Constructors

        #endregion Constructors

        #region Properties
        /// <summary>
        /// Boxes the Guid Id, so callers that need the typed value must unbox it as a Guid.
        /// </summary>
        public override object Key
        {
            get { return this.Id; }
        }

        [JsonProperty]
        [DataMember]
        public System.Guid Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                // Equal values return early, so re-assigning the current Id never throws and
                // raises no events.
                if (this._Id != value)
                {
                    // The Id can only be set while detached; once a DomainContext is attached, any
                    // real change throws.
                    if (this.DomainContext != null)
                        throw new System.Exception(Entity.NavigationPropertyDomainContextError);
                    // Changing is raised before the write and changed after it, so changing
                    // listeners still read the old Id.
                    this.RaisePropertyChanging("Id");
                    this._Id = value;
                    RaisePropertyChanged("Id");
                }
            }
        }
        private System.Guid _Id;

        [JsonProperty]
        [DataMember]
        public System.Guid? ScheduleItemId
        {
            get
            {
                return this._scheduleItemId;
            }
            set
            {
                // Guid? comparison treats two nulls as equal, so clearing an already cleared key
                // raises nothing.
                if (this._scheduleItemId != value)
                {
                    // Both parents are looked up before the field is written, because once the new
                    // id is stored the old parent can no longer be found by key. oldParent is the
                    // schedule item losing this row and newParent the one gaining it; either is null
                    // when the entity is detached or the key has no loaded match.
                    Entity oldParent = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(ScheduleItemEntity), this._scheduleItemId) : null;
                    Entity newParent = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(ScheduleItemEntity), value) : null;
                    // ScheduleItem is computed from this id, so both names get changing and
                    // changed events even though only one field is written.
                    this.RaisePropertyChanging("ScheduleItemId");
                    this.RaisePropertyChanging("ScheduleItem");
                    // Each parent is told its ScheduleItemSubContractors list is about to change,
                    // so a view bound to either schedule item can refresh after the row moves.
                    if (oldParent != null)
                        oldParent.RaisePropertyChanging("ScheduleItemSubContractors");
                    if (newParent != null)
                        newParent.RaisePropertyChanging("ScheduleItemSubContractors");
                    // The write sits between the two notification groups: changing handlers see
                    // the old key and changed handlers see the new one.
                    this._scheduleItemId = value;
                    RaisePropertyChanged("ScheduleItemId");
                    RaisePropertyChanged("ScheduleItem");
                    if (oldParent != null)
                        oldParent.RaisePropertyChanged("ScheduleItemSubContractors");
                    if (newParent != null)
                        newParent.RaisePropertyChanged("ScheduleItemSubContractors");
                }
            }
        }
        private System.Guid? _scheduleItemId;

        /// <summary>
        /// Not serialized; it is recomputed on every read, so it reflects whatever entity the
        /// context currently holds for the key.
        /// </summary>
        public ScheduleItemEntity ScheduleItem
        {
            get
            {
                // Returns null when the entity is detached or the id equals Guid.Empty. Otherwise
                // it builds an EntityKey from the parent type and id and asks the context for the
                // match.
                return this.ScheduleItemId == default(System.Guid) || this.DomainContext == null ? null : this.DomainContext.FindEntityByEntityKey<ScheduleItemEntity>(new EntityKey(typeof(ScheduleItemEntity), this.ScheduleItemId));
            }
            set
            {
                // Compares against the currently resolved parent, so assigning the parent that is
                // already linked is a no-op.
                if (this.ScheduleItem != value)
                {
                    if (value != null)
                    {
                        // The new parent must be attached to the very same DomainContext as this
                        // row; a detached parent or one from another context throws.
                        if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                            throw new System.Exception(Entity.NavigationPropertyDomainContextError);
                        // Routing through the ScheduleItemId setter produces the key change and
                        // the parent collection notifications.
                        this.ScheduleItemId = (System.Guid)value.Key;
                    }
                    else
                        this.ScheduleItemId = null;
                    // Raised after the ScheduleItemId setter has already signalled ScheduleItem,
                    // so listeners get this change notice twice.
                    RaisePropertyChanged("ScheduleItem");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public string NotificationAddress
        {
            get
            {
                return this._notificationAddress;
            }
            set
            {
                if (this._notificationAddress != value)
                {
                    this.RaisePropertyChanging("NotificationAddress");
                    this._notificationAddress = value;
                    RaisePropertyChanged("NotificationAddress");
                }
            }
        }
        private string _notificationAddress;

        /// <summary>
        /// Stored as a raw int with no validation; any value is accepted.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public int NotificationAddressType
        {
            get
            {
                return this._notificationAddressType;
            }
            set
            {
                if (this._notificationAddressType != value)
                {
                    this.RaisePropertyChanging("NotificationAddressType");
                    this._notificationAddressType = value;
                    RaisePropertyChanged("NotificationAddressType");
                }
            }
        }
        private int _notificationAddressType;

        [JsonProperty]
        [DataMember]
        public bool AutoAdded
        {
            get
            {
                return this._autoAdded;
            }
            set
            {
                if (this._autoAdded != value)
                {
                    this.RaisePropertyChanging("AutoAdded");
                    this._autoAdded = value;
                    RaisePropertyChanged("AutoAdded");
                }
            }
        }
        private bool _autoAdded;

        #endregion Properties
    }

    /// <summary>
    /// Typed change set for subcontractor rows, following the same casting rule as the other change
    /// sets.
    /// </summary>
    public class ScheduleItemSubContractorEntityChangeSet : IEntityChangeSet
    {
        #region Properties
        public ScheduleItemSubContractorEntity CurrentEntity { get; set; }
        public ScheduleItemSubContractorEntity OriginalEntity { get; set; }
        Entity IEntityChangeSet.CurrentEntity { get => CurrentEntity; set => CurrentEntity = (ScheduleItemSubContractorEntity) value; }
        Entity IEntityChangeSet.OriginalEntity { get => OriginalEntity; set => OriginalEntity = (ScheduleItemSubContractorEntity) value; }
        #endregion Properties
    }
    #endregion ScheduleItemSubContractorEntity

    #region SessionEntity
    /// <summary>
    /// Session row tied to exactly one login and one company through non-nullable Guid keys, where
    /// Guid.Empty stands for no link.
    /// </summary>
    public class SessionEntity : Entity
    {
        #region Constructors

        #endregion Constructors

        #region Properties
        public override object Key
        {
            get { return this.Id; }
        }

        [JsonProperty]
        [DataMember]
        public System.Guid Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                if (this._Id != value)
                {
                    // Once attached, changing the key throws KeyPropertyChangeError. A detached
                    // entity may have its Id set freely.
                    if (this.DomainContext != null)
                        throw new System.Exception(Entity.KeyPropertyChangeError);
                    this.RaisePropertyChanging("Id");
                    this._Id = value;
                    RaisePropertyChanged("Id");
                }
            }
        }
        private System.Guid _Id;

        [JsonProperty]
        [DataMember]
        public System.Guid LoginId
        {
            get
            {
                return this._LoginId;
            }
            set
            {
                // Non-nullable key: the value types compare directly, and Guid.Empty is what the
                // Login getter reads as no login.
                if (this._LoginId != value)
                {
                    // Both parents are found before the write, as with ScheduleItemId, so the old
                    // login can still be located by its key.
                    Entity oldParent = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(LoginEntity), this._LoginId) : null;
                    Entity newParent = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(LoginEntity), value) : null;
                    this.RaisePropertyChanging("LoginId");
                    this.RaisePropertyChanging("Login");
                    // Both the losing and the gaining login have their Sessions collection
                    // notified, before and after the write.
                    if (oldParent != null)
                        oldParent.RaisePropertyChanging("Sessions");
                    if (newParent != null)
                        newParent.RaisePropertyChanging("Sessions");
                    this._LoginId = value;
                    RaisePropertyChanged("LoginId");
                    RaisePropertyChanged("Login");
                    if (oldParent != null)
                        oldParent.RaisePropertyChanged("Sessions");
                    if (newParent != null)
                        newParent.RaisePropertyChanged("Sessions");
                }
            }
        }
        private System.Guid _LoginId;

        [JsonProperty]
        [DataMember]
        public System.Guid CompanyId
        {
            get
            {
                return this._CompanyId;
            }
            set
            {
                if (this._CompanyId != value)
                {
                    // The company link uses the same lookup-then-notify sequence as LoginId, with
                    // both companies' Sessions collections notified.
                    Entity oldParent = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(CompanyEntity), this._CompanyId) : null;
                    Entity newParent = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(CompanyEntity), value) : null;
                    this.RaisePropertyChanging("CompanyId");
                    this.RaisePropertyChanging("Company");
                    if (oldParent != null)
                        oldParent.RaisePropertyChanging("Sessions");
                    if (newParent != null)
                        newParent.RaisePropertyChanging("Sessions");
                    this._CompanyId = value;
                    RaisePropertyChanged("CompanyId");
                    RaisePropertyChanged("Company");
                    if (oldParent != null)
                        oldParent.RaisePropertyChanged("Sessions");
                    if (newParent != null)
                        newParent.RaisePropertyChanged("Sessions");
                }
            }
        }
        private System.Guid _CompanyId;

        [JsonProperty]
        [DataMember]
        public string ServerName
        {
            get
            {
                return this._ServerName;
            }
            set
            {
                if (this._ServerName != value)
                {
                    this.RaisePropertyChanging("ServerName");
                    this._ServerName = value;
                    RaisePropertyChanged("ServerName");
                }
            }
        }
        private string _ServerName;

        [JsonProperty]
        [DataMember]
        public string DatabaseName
        {
            get
            {
                return this._DatabaseName;
            }
            set
            {
                if (this._DatabaseName != value)
                {
                    this.RaisePropertyChanging("DatabaseName");
                    this._DatabaseName = value;
                    RaisePropertyChanged("DatabaseName");
                }
            }
        }
        private string _DatabaseName;

        [JsonProperty]
        [DataMember]
        public string SessionData
        {
            get
            {
                return this._SessionData;
            }
            set
            {
                if (this._SessionData != value)
                {
                    this.RaisePropertyChanging("SessionData");
                    this._SessionData = value;
                    RaisePropertyChanged("SessionData");
                }
            }
        }
        private string _SessionData;

        [JsonProperty]
        [DataMember]
        public bool IsAutoLoginSession
        {
            get
            {
                return this._IsAutoLoginSession;
            }
            set
            {
                if (this._IsAutoLoginSession != value)
                {
                    this.RaisePropertyChanging("IsAutoLoginSession");
                    this._IsAutoLoginSession = value;
                    RaisePropertyChanged("IsAutoLoginSession");
                }
            }
        }
        private bool _IsAutoLoginSession;

        /// <summary>
        /// DateTime inequality compares ticks only, so a value differing just in Kind counts as
        /// unchanged and raises no events.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public System.DateTime CreatedOn
        {
            get
            {
                return this._CreatedOn;
            }
            set
            {
                if (this._CreatedOn != value)
                {
                    this.RaisePropertyChanging("CreatedOn");
                    this._CreatedOn = value;
                    RaisePropertyChanged("CreatedOn");
                }
            }
        }
        private System.DateTime _CreatedOn;

        /// <summary>
        /// No ordering against CreatedOn is enforced; any DateTime is stored as given.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public System.DateTime ExpiresOn
        {
            get
            {
                return this._ExpiresOn;
            }
            set
            {
                if (this._ExpiresOn != value)
                {
                    this.RaisePropertyChanging("ExpiresOn");
                    this._ExpiresOn = value;
                    RaisePropertyChanged("ExpiresOn");
                }
            }
        }
        private System.DateTime _ExpiresOn;

        public CompanyEntity Company
        {
            get
            {
                // Detached entities and a CompanyId of Guid.Empty both yield null instead of a
                // lookup.
                return this.CompanyId == default(System.Guid) || this.DomainContext == null ? null : this.DomainContext.FindEntityByEntityKey<CompanyEntity>(new EntityKey(typeof(CompanyEntity), this.CompanyId));
            }
            set
            {
                if (this.Company != value)
                {
                    if (value != null)
                    {
                        // Linking requires the company to share this session's DomainContext;
                        // otherwise it throws before any field changes.
                        if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                            throw new System.Exception(Entity.NavigationPropertyDomainContextError);
                        this.CompanyId = (System.Guid)value.Key;
                    }
                    else
                        this.CompanyId = default(System.Guid);
                    RaisePropertyChanged("Company");
                }
            }
        }

        public LoginEntity Login
        {
            get
            {
                // Same resolution rule as Company: null when detached or when LoginId is
                // Guid.Empty.
                return this.LoginId == default(System.Guid) || this.DomainContext == null ? null : this.DomainContext.FindEntityByEntityKey<LoginEntity>(new EntityKey(typeof(LoginEntity), this.LoginId));
            }
            set
            {
                if (this.Login != value)
                {
                    if (value != null)
                    {
                        if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                            throw new System.Exception(Entity.NavigationPropertyDomainContextError);
                        this.LoginId = (System.Guid)value.Key;
                    }
                    else
                        this.LoginId = default(System.Guid);
                    RaisePropertyChanged("Login");
                }
            }
        }

        #endregion Properties

        #region ChangeNotifications
        /// <summary>
        /// Notifies both parents' Sessions collections using the current key fields. It works
        /// against the context it receives rather than the one read from DomainContext.
        /// </summary>
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {
            this.RaiseParentCollectionChanged(context, _LoginId, typeof(LoginEntity), "Sessions");
            this.RaiseParentCollectionChanged(context, _CompanyId, typeof(CompanyEntity), "Sessions");
        }
        #endregion ChangeNotifications
    }

    public class SessionEntityChangeSet : IEntityChangeSet
    {
        #region Properties
        public SessionEntity CurrentEntity { get; set; }
        public SessionEntity OriginalEntity { get; set; }
        Entity IEntityChangeSet.CurrentEntity { get => CurrentEntity; set => CurrentEntity = (SessionEntity) value; }
        Entity IEntityChangeSet.OriginalEntity { get => OriginalEntity; set => OriginalEntity = (SessionEntity) value; }
        #endregion Properties
    }
    #endregion SessionEntity

    #region SignUpCountryEntity
    /// <summary>
    /// Country row keyed by an int. It has no foreign keys of its own and exposes three child
    /// collections derived from other entities' SignUpCountryId.
    /// </summary>
    public class SignUpCountryEntity : Entity
    {
        #region Constructors

        #endregion Constructors

        #region Properties
        public override object Key
        {
            get { return this.Id; }
        }

        [JsonProperty]
        [DataMember]
        public int Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                if (this._Id != value)
                {
                    // As with SessionEntity, the int key is frozen once the entity joins a
                    // DomainContext.
                    if (this.DomainContext != null)
                        throw new System.Exception(Entity.KeyPropertyChangeError);
                    this.RaisePropertyChanging("Id");
                    this._Id = value;
                    RaisePropertyChanged("Id");
                }
            }
        }
        private int _Id;

        [JsonProperty]
        [DataMember]
        public string DisplayName
        {
            get
            {
                return this._DisplayName;
            }
            set
            {
                if (this._DisplayName != value)
                {
                    this.RaisePropertyChanging("DisplayName");
                    this._DisplayName = value;
                    RaisePropertyChanged("DisplayName");
                }
            }
        }
        private string _DisplayName;

        /// <summary>
        /// Builds a new list on every read by scanning every CompanyEntity in the context and
        /// keeping those whose SignUpCountryId equals this Id. The cost grows with the set size,
        /// and the result is a snapshot.
        /// </summary>
        public IEnumerable<CompanyEntity> Companies
        {
            get
            {
                List<CompanyEntity> entities = new List<CompanyEntity>();
                // Requires an attached entity: DomainContext is dereferenced directly here, unlike
                // the navigation getters, which first check for null.
                foreach (CompanyEntity item in this.DomainContext.GetEntitySet<CompanyEntity>())
                {
                    // The int cast unboxes Key, which holds this entity's int Id. For example,
                    // with Id 3, only companies whose SignUpCountryId is 3 are kept.
                    if (item.SignUpCountryId == (int) this.Key)
                    {
                        entities.Add(item);
                    }
                }
                return entities;
            }
        }

        /// <summary>
        /// Same scan-and-filter pattern as Companies, applied to SubscriptionPriceEntity rows.
        /// </summary>
        public IEnumerable<SubscriptionPriceEntity> SubscriptionPrices
        {
            get
            {
                List<SubscriptionPriceEntity> entities = new List<SubscriptionPriceEntity>();
                foreach (SubscriptionPriceEntity item in this.DomainContext.GetEntitySet<SubscriptionPriceEntity>())
                {
                    if (item.SignUpCountryId == (int) this.Key)
                    {
                        entities.Add(item);
                    }
                }
                return entities;
            }
        }

        /// <summary>
        /// Same scan-and-filter pattern, applied to PartnerEntity rows. Changing a partner's
        /// SignUpCountryId moves it between countries on the next read.
        /// </summary>
        public IEnumerable<PartnerEntity> Partners
        {
            get
            {
                List<PartnerEntity> entities = new List<PartnerEntity>();
                foreach (PartnerEntity item in this.DomainContext.GetEntitySet<PartnerEntity>())
                {
                    if (item.SignUpCountryId == (int) this.Key)
                    {
                        entities.Add(item);
                    }
                }
                return entities;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Empty because a country holds no foreign keys, so there is no parent collection to
        /// notify.
        /// </summary>
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {
        }

        #endregion Methods
    }

    /// <summary>
    /// Typed change set for countries. Assigning a non-country Entity through the interface throws
    /// InvalidCastException.
    /// </summary>
    public class SignUpCountryEntityChangeSet : IEntityChangeSet
    {
        #region Properties
        public SignUpCountryEntity CurrentEntity { get; set; }
        public SignUpCountryEntity OriginalEntity { get; set; }
        Entity IEntityChangeSet.CurrentEntity { get => CurrentEntity; set => CurrentEntity = (SignUpCountryEntity) value; }
        Entity IEntityChangeSet.OriginalEntity { get => OriginalEntity; set => OriginalEntity = (SignUpCountryEntity) value; }
        #endregion Properties
    }
    #endregion SignUpCountryEntity

}
