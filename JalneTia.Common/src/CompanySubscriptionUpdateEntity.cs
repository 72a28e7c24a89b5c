/*
 * Carries a Guid-keyed record with a company key, subscription type and user counts, a creation
 * stamp and creator, and an optional invoice key. Each setter skips all work when the value is
 * unchanged; otherwise it raises a changing notice, stores the field, then raises the matching
 * changed notice. The two foreign-key setters also notify the old and new parent entities found
 * through DomainContext. Company and SubscriptionInvoice hold no object references: they resolve
 * from, and write back to, those keys. Id is fixed once the entity belongs to a DomainContext.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

/// <summary>
/// Mellatra business entity for CompanySubscriptionUpdateEntity.
/// </summary>
namespace JalneTia
{
    public class CompanySubscriptionUpdateEntity : Entity
    {
        /// <summary>
        /// Backing field that OnRaiseParentCollectionChangeNotifications reads directly, so that
        /// path does not go through the setter's notifications.
        /// </summary>
        private Guid _CompanyId;
        /// <summary>
        /// Foreign key
        /// <para/>
        /// An ID of associated Company record, expressed as a GUID.
        /// </summary>
        [DataMember]
        [JsonProperty()]
        public Guid CompanyId
        {
            get
            {
                return this._CompanyId;
            }
            set
            {
                // Equal values return at once, so assigning the same key raises no notices and
                // does no lookups.
                if (this._CompanyId != value)
                {
                    // Both parents are looked up before the field changes, because once _CompanyId
                    // holds the new value the old parent can no longer be found by key. Without a
                    // DomainContext both stay null and only this entity is notified.
                    Entity relatedEntityBefore = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(CompanyEntity), this._CompanyId);
                    Entity relatedEntityAfter = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(CompanyEntity), value);
                    // Changing notices go out for the key and for the derived Company property,
                    // since Company is computed from CompanyId and changes with it.
                    this.RaisePropertyChanging("CompanyId");
                    this.RaisePropertyChanging("Company");
                    // The old and new parent each hear that their CompanySubscriptionUpdates
                    // collection is changing. For example, moving from company A to company B
                    // notifies A of the record it loses and B of the record it gains.
                    if (relatedEntityBefore != null)
                        relatedEntityBefore.RaisePropertyChanging("CompanySubscriptionUpdates");
                    if (relatedEntityAfter != null)
                        relatedEntityAfter.RaisePropertyChanging("CompanySubscriptionUpdates");
                    // The store happens between the changing round and the changed round, so
                    // listeners of the changing notices still see the old key.
                    this._CompanyId = value;
                    this.RaisePropertyChanged("CompanyId");
                    this.RaisePropertyChanged("Company");
                    if (relatedEntityBefore != null)
                        relatedEntityBefore.RaisePropertyChanged("CompanySubscriptionUpdates");
                    if (relatedEntityAfter != null)
                        relatedEntityAfter.RaisePropertyChanged("CompanySubscriptionUpdates");
                }
            }
        }

        private Guid _Id;
        /// <summary>
        /// Primary key
        /// <para/>
        /// An ID expressed as a GUID used to uniquely identify a record.
        /// </summary>
        [DataMember]
        [JsonProperty()]
        public Guid Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                if (this._Id != value)
                {
                    // Once attached to a DomainContext the key cannot change, and setting Id to a
                    // different value then throws. Setting the same value never gets here because
                    // of the equality check above.
                    if (this.DomainContext != null)
                    {
                        throw new Exception(KeyPropertyChangeError);
                    }
                    this.RaisePropertyChanging("Id");
                    this._Id = value;
                    this.RaisePropertyChanged("Id");
                }
            }
        }
        /// <summary>
        /// Stored as a plain int; the setter checks no range.
        /// </summary>
        private int _SubscriptionType;
        /// <summary>
        /// Type
        /// </summary>
        [DataMember]
        [JsonProperty()]
        public int SubscriptionType
        {
            get
            {
                return this._SubscriptionType;
            }
            set
            {
                if (this._SubscriptionType != value)
                {
                    this.RaisePropertyChanging("SubscriptionType");
                    this._SubscriptionType = value;
                    this.RaisePropertyChanged("SubscriptionType");
                }
            }
        }

        private int _SubscriptionUsers;
        /// <summary>
        /// Users
        /// </summary>
        [DataMember]
        [JsonProperty()]
        public int SubscriptionUsers
        {
            get
            {
                return this._SubscriptionUsers;
            }
            set
            {
                if (this._SubscriptionUsers != value)
                {
                    this.RaisePropertyChanging("SubscriptionUsers");
                    this._SubscriptionUsers = value;
                    this.RaisePropertyChanged("SubscriptionUsers");
                }
            }
        }

        private int _SubscriptionNoAccessUsers;
        /// <summary>
        /// NoAccessUsers
        /// </summary>
        [DataMember]
        [JsonProperty()]
        public int SubscriptionNoAccessUsers
        {
            get
            {
                return this._SubscriptionNoAccessUsers;
            }
            set
            {
                if (this._SubscriptionNoAccessUsers != value)
                {
                    this.RaisePropertyChanging("SubscriptionNoAccessUsers");
                    this._SubscriptionNoAccessUsers = value;
                    this.RaisePropertyChanged("SubscriptionNoAccessUsers");
                }
            }
        }

        private DateTime _CreatedOn;
        /// <summary>
        /// CreatedOn
        /// </summary>
        [DataMember]
        [JsonProperty()]
        public DateTime CreatedOn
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
                    this.RaisePropertyChanged("CreatedOn");
                }
            }
        }

        private string _CreatedBy;
        /// <summary>
        /// CreatedBy
        /// </summary>
        [DataMember]
        [JsonProperty()]
        public string CreatedBy
        {
            get
            {
                return this._CreatedBy;
            }
            set
            {
                // Strings compare by value here, so assigning an equal string, or null over null,
                // raises nothing.
                if (this._CreatedBy != value)
                {
                    this.RaisePropertyChanging("CreatedBy");
                    this._CreatedBy = value;
                    this.RaisePropertyChanged("CreatedBy");
                }
            }
        }

        private Guid? _SubscriptionInvoiceId;
        /// <summary>
        /// Foreign key
        /// <para/>
        /// An ID of associated SubscriptionInvoice record, expressed as a GUID.
        /// </summary>
        [DataMember]
        [JsonProperty()]
        public Guid? SubscriptionInvoiceId
        {
            get
            {
                return this._SubscriptionInvoiceId;
            }
            set
            {
                // Nullable comparison treats null and any Guid as different and two nulls as
                // equal, so clearing an already empty key does nothing.
                if (this._SubscriptionInvoiceId != value)
                {
                    // Same lookup pattern as CompanyId, with the nullable key passed as it is, so
                    // the old and new invoice can each be told their CompanySubscriptionUpdates
                    // set is changing.
                    Entity relatedEntityBefore = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(SubscriptionInvoiceEntity), this._SubscriptionInvoiceId);
                    Entity relatedEntityAfter = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(SubscriptionInvoiceEntity), value);
                    this.RaisePropertyChanging("SubscriptionInvoiceId");
                    this.RaisePropertyChanging("SubscriptionInvoice");
                    if (relatedEntityBefore != null)
                        relatedEntityBefore.RaisePropertyChanging("CompanySubscriptionUpdates");
                    if (relatedEntityAfter != null)
                        relatedEntityAfter.RaisePropertyChanging("CompanySubscriptionUpdates");
                    this._SubscriptionInvoiceId = value;
                    this.RaisePropertyChanged("SubscriptionInvoiceId");
                    this.RaisePropertyChanged("SubscriptionInvoice");
                    if (relatedEntityBefore != null)
                        relatedEntityBefore.RaisePropertyChanged("CompanySubscriptionUpdates");
                    if (relatedEntityAfter != null)
                        relatedEntityAfter.RaisePropertyChanged("CompanySubscriptionUpdates");
                }
            }
        }

        /// <summary>
        /// Gets or sets Company.
        /// <para/>
        /// Navigation property for the associated Company.
        /// <para/>
        /// Foreign key relationship: CompanySubscriptionUpdateEntity.CompanyId -&gt; CompanyEntity.Key
        /// </summary>
        public CompanyEntity Company
        {
            get
            {
                // Resolves the related company from the context on every read. A detached entity,
                // or a CompanyId equal to default(Guid), yields null.
                if ((this.DomainContext != null) && (this.CompanyId != default(Guid)))
                {
                    return this.DomainContext.FindEntityByEntityKey<CompanyEntity>(new EntityKey(typeof(CompanyEntity), this.CompanyId));
                }
                return null;
            }
            set
            {
                // Acts only when the resolved company differs from value, so assigning null to an
                // unset link is a no-op.
                if (this.Company != value)
                {
                    if (value != null)
                    {
                        // The new company must belong to the same DomainContext as this entity; a
                        // detached entity on either side, or two different contexts, throws.
                        if ((value.DomainContext == null) || (this.DomainContext == null) || (value.DomainContext != this.DomainContext))
                        {
                            throw new Exception(NavigationPropertyDomainContextError);
                        }
                        // Writing the key goes through the CompanyId setter, so all key and parent
                        // notices come from there. Clearing writes default(Guid), which the getter
                        // reads as no company.
                        this.CompanyId = (Guid)value.Key;
                    }
                    else
                        this.CompanyId = default(Guid);
                    this.RaisePropertyChanged("Company");
                }
            }
        }
        /// <summary>
        /// Gets or sets SubscriptionInvoice.
        /// <para/>
        /// Navigation property for the associated SubscriptionInvoice.
        /// <para/>
        /// Foreign key relationship: CompanySubscriptionUpdateEntity.SubscriptionInvoiceId -&gt; SubscriptionInvoiceEntity.Key
        /// </summary>
        public SubscriptionInvoiceEntity SubscriptionInvoice
        {
            get
            {
                // The link exists only when SubscriptionInvoiceId has a value. Null means no
                // invoice, and a detached entity always reads null.
                if ((this.DomainContext != null) && this.SubscriptionInvoiceId.HasValue)
                {
                    return this.DomainContext.FindEntityByEntityKey<SubscriptionInvoiceEntity>(new EntityKey(typeof(SubscriptionInvoiceEntity), this.SubscriptionInvoiceId));
                }
                return null;
            }
            set
            {
                if (this.SubscriptionInvoice != value)
                {
                    if (value != null)
                    {
                        if ((value.DomainContext == null) || (this.DomainContext == null) || (value.DomainContext != this.DomainContext))
                        {
                            throw new Exception(NavigationPropertyDomainContextError);
                        }
                        // value.Key is cast to Guid?, so it must hold a Guid. Clearing sets the
                        // key to null through the same setter.
                        this.SubscriptionInvoiceId = (Guid?)value.Key;
                    }
                    else
                        this.SubscriptionInvoiceId = default(Guid?);
                    this.RaisePropertyChanged("SubscriptionInvoice");
                }
            }
        }

        /// <summary>
        /// Raises parent collection change notifications for all reference properties.
        /// </summary>
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {
            // Notifies, through the given context, both the parent company and the parent invoice
            // that their CompanySubscriptionUpdates collections changed. It passes the raw field
            // values rather than resolving the parents through this entity's own context.
            RaiseParentCollectionChanged(context, this._CompanyId, typeof(CompanyEntity), "CompanySubscriptionUpdates");
            RaiseParentCollectionChanged(context, this._SubscriptionInvoiceId, typeof(SubscriptionInvoiceEntity), "CompanySubscriptionUpdates");
        }
        /// <summary>
        /// Gets the Key for the entity, which is the value of the Id property.
        /// </summary>
        public override object Key
        {
            // Key is Id boxed as object, so any code that reads it must unbox it with a Guid cast.
            get
            {
                return this.Id;
            }
        }
    }
}
