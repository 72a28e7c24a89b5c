/*
 * Holds one recurring invoice's schedule, due-date settings, descriptions, money totals and the
 * keys of its price group, document format, customer and optional customer location, and reports
 * every change through the base Entity notification methods. Each scalar setter raises "changing",
 * stores the value and raises "changed", and does nothing when the new value equals the old one.
 * The key setters also notify the old and new parent entities' RecurringInvoices collections when
 * a DomainContext is attached. The navigation properties and the child collections are not stored;
 * they are resolved from the DomainContext on every read. RecurringInvoiceEntityChangeSet pairs a
 * current and an original copy of the entity behind the untyped IEntityChangeSet interface.
 */
namespace JalneTia
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using Newtonsoft.Json;

    /// <summary>
    /// Domain type that instances a RecurringInvoiceEntity item.
    /// </summary>
    public class RecurringInvoiceEntity : Entity
    {
        /// <summary>
        /// Backing field for Id, and through Id for Key; it can change only while the entity has no
        /// DomainContext.
        /// </summary>
        private Guid _Id;

        private string _InvoiceName;

        private int _RecurringScheduleTypeId;

        private int _ScheduleInterval;

        private int _ScheduleOrdinal;

        /// <summary>
        /// Non-nullable, unlike the last-occurrence and stop dates below; no code in this class
        /// advances it, so it changes only through its setter.
        /// </summary>
        private DateTime _NextOccurrenceOn;

        /// <summary>
        /// A null value is a valid state and is distinct from any date; the setters below treat a
        /// change between null and a date as a real change.
        /// </summary>
        private DateTime? _LastOccurrenceOn;

        private DateTime? _StopOn;

        private int _DueDateScheduleTypeId;

        private int _DueDateOrdinal;

        private string _CustomerRef;

        private string _Description;

        private string _FormattedDescription;

        private DateTime _CreatedOn;

        private string _CreatedBy;

        /// <summary>
        /// Discount, SubTotal, Tax and Total are stored exactly as set; this class does not derive
        /// any of them from each other or from the invoice lines.
        /// </summary>
        private decimal _Discount;

        private decimal _SubTotal;

        private decimal _Tax;

        private decimal _Total;

        private bool _IsTaxExempt;

        private int _TaxCalculationMethodId;

        /// <summary>
        /// For the three non-nullable parent keys, the navigation getters treat Guid.Empty as "no
        /// related entity".
        /// </summary>
        private Guid _PriceGroupId;

        private Guid _DocumentFormatId;

        private Guid _CustomerId;

        /// <summary>
        /// The only optional parent key; the CustomerLocation getter treats null as "no location",
        /// while Guid.Empty is still looked up.
        /// </summary>
        private Guid? _CustomerLocationId;

        /// <summary>
        /// Exposes Id as the entity's identity; the association getters cast this object back to
        /// Guid or Guid? to match child rows.
        /// </summary>
        public override object Key
        {
            get
            {
                return this.Id;
            }
        }

        [Newtonsoft.Json.JsonProperty()]
        [DataMember()]
        public Guid Id
        {
            get
            {
                return _Id;
            }
            // Once the entity belongs to a DomainContext its identity is frozen, because the
            // context finds entities by this key; assigning the same value is still allowed
            // because the equality check comes first.
            set
            {
                if ((_Id != value))
                {
                    if ((this.DomainContext != null))
                    {
                        throw new Exception(Entity.KeyPropertyChangeError);
                    }
                    // Listeners get "changing" while the old value is still readable and "changed"
                    // after the store, the same order every setter in this class follows.
                    this.RaisePropertyChanging("Id");
                    this._Id = value;
                    this.RaisePropertyChanged("Id");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty()]
        [DataMember()]
        public string InvoiceName
        {
            get
            {
                return _InvoiceName;
            }
            // String inequality compares by value, so assigning an equal string that is a
            // different instance raises no events, and null to null is also a no-op.
            set
            {
                if ((_InvoiceName != value))
                {
                    this.RaisePropertyChanging("InvoiceName");
                    this._InvoiceName = value;
                    this.RaisePropertyChanged("InvoiceName");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty()]
        [DataMember()]
        public int RecurringScheduleTypeId
        {
            get
            {
                return _RecurringScheduleTypeId;
            }
            set
            {
                if ((_RecurringScheduleTypeId != value))
                {
                    this.RaisePropertyChanging("RecurringScheduleTypeId");
                    this._RecurringScheduleTypeId = value;
                    this.RaisePropertyChanged("RecurringScheduleTypeId");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty()]
        [DataMember()]
        public int ScheduleInterval
        {
            get
            {
                return _ScheduleInterval;
            }
            set
            {
                if ((_ScheduleInterval != value))
                {
                    this.RaisePropertyChanging("ScheduleInterval");
                    this._ScheduleInterval = value;
                    this.RaisePropertyChanged("ScheduleInterval");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty()]
        [DataMember()]
        public int ScheduleOrdinal
        {
            get
            {
                return _ScheduleOrdinal;
            }
            set
            {
                if ((_ScheduleOrdinal != value))
                {
                    this.RaisePropertyChanging("ScheduleOrdinal");
                    this._ScheduleOrdinal = value;
                    this.RaisePropertyChanged("ScheduleOrdinal");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty()]
        [DataMember()]
        public DateTime NextOccurrenceOn
        {
            get
            {
                return _NextOccurrenceOn;
            }
            // DateTime equality compares ticks only, so changing only the Kind of an otherwise
            // identical time raises no events.
            set
            {
                if ((_NextOccurrenceOn != value))
                {
                    this.RaisePropertyChanging("NextOccurrenceOn");
                    this._NextOccurrenceOn = value;
                    this.RaisePropertyChanged("NextOccurrenceOn");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty()]
        [DataMember()]
        public DateTime? LastOccurrenceOn
        {
            get
            {
                return _LastOccurrenceOn;
            }
            // Lifted nullable comparison: null to a date or a date to null counts as a change,
            // while null to null does not.
            set
            {
                if ((_LastOccurrenceOn != value))
                {
                    this.RaisePropertyChanging("LastOccurrenceOn");
                    this._LastOccurrenceOn = value;
                    this.RaisePropertyChanged("LastOccurrenceOn");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty()]
        [DataMember()]
        public DateTime? StopOn
        {
            get
            {
                return _StopOn;
            }
            set
            {
                if ((_StopOn != value))
                {
                    this.RaisePropertyChanging("StopOn");
                    this._StopOn = value;
                    this.RaisePropertyChanged("StopOn");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty()]
        [DataMember()]
        public int DueDateScheduleTypeId
        {
            get
            {
                return _DueDateScheduleTypeId;
            }
            set
            {
                if ((_DueDateScheduleTypeId != value))
                {
                    this.RaisePropertyChanging("DueDateScheduleTypeId");
                    this._DueDateScheduleTypeId = value;
                    this.RaisePropertyChanged("DueDateScheduleTypeId");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty()]
        [DataMember()]
        public int DueDateOrdinal
        {
            get
            {
                return _DueDateOrdinal;
            }
            set
            {
                if ((_DueDateOrdinal != value))
                {
                    this.RaisePropertyChanging("DueDateOrdinal");
                    this._DueDateOrdinal = value;
                    this.RaisePropertyChanged("DueDateOrdinal");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty()]
        [DataMember()]
        public string CustomerRef
        {
            get
            {
                return _CustomerRef;
            }
            set
            {
                if ((_CustomerRef != value))
                {
                    this.RaisePropertyChanging("CustomerRef");
                    this._CustomerRef = value;
                    this.RaisePropertyChanged("CustomerRef");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty()]
        [DataMember()]
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                if ((_Description != value))
                {
                    this.RaisePropertyChanging("Description");
                    this._Description = value;
                    this.RaisePropertyChanged("Description");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty()]
        [DataMember()]
        public string FormattedDescription
        {
            get
            {
                return _FormattedDescription;
            }
            set
            {
                if ((_FormattedDescription != value))
                {
                    this.RaisePropertyChanging("FormattedDescription");
                    this._FormattedDescription = value;
                    this.RaisePropertyChanged("FormattedDescription");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty()]
        [DataMember()]
        public DateTime CreatedOn
        {
            get
            {
                return _CreatedOn;
            }
            set
            {
                if ((_CreatedOn != value))
                {
                    this.RaisePropertyChanging("CreatedOn");
                    this._CreatedOn = value;
                    this.RaisePropertyChanged("CreatedOn");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty()]
        [DataMember()]
        public string CreatedBy
        {
            get
            {
                return _CreatedBy;
            }
            set
            {
                if ((_CreatedBy != value))
                {
                    this.RaisePropertyChanging("CreatedBy");
                    this._CreatedBy = value;
                    this.RaisePropertyChanged("CreatedBy");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty()]
        [DataMember()]
        public decimal Discount
        {
            get
            {
                return _Discount;
            }
            // Decimal equality ignores scale, so setting 1.00m over a stored 1.0m raises no events
            // and keeps the old representation.
            set
            {
                if ((_Discount != value))
                {
                    this.RaisePropertyChanging("Discount");
                    this._Discount = value;
                    this.RaisePropertyChanged("Discount");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty()]
        [DataMember()]
        public decimal SubTotal
        {
            get
            {
                return _SubTotal;
            }
            set
            {
                if ((_SubTotal != value))
                {
                    this.RaisePropertyChanging("SubTotal");
                    this._SubTotal = value;
                    this.RaisePropertyChanged("SubTotal");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty()]
        [DataMember()]
        public decimal Tax
        {
            get
            {
                return _Tax;
            }
            set
            {
                if ((_Tax != value))
                {
                    this.RaisePropertyChanging("Tax");
                    this._Tax = value;
                    this.RaisePropertyChanged("Tax");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty()]
        [DataMember()]
        public decimal Total
        {
            get
            {
                return _Total;
            }
            set
            {
                if ((_Total != value))
                {
                    this.RaisePropertyChanging("Total");
                    this._Total = value;
                    this.RaisePropertyChanged("Total");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty()]
        [DataMember()]
        public bool IsTaxExempt
        {
            get
            {
                return _IsTaxExempt;
            }
            // Flipping this flag does not recalculate Tax or Total here; those are separate stored
            // values.
            set
            {
                if ((_IsTaxExempt != value))
                {
                    this.RaisePropertyChanging("IsTaxExempt");
                    this._IsTaxExempt = value;
                    this.RaisePropertyChanged("IsTaxExempt");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty()]
        [DataMember()]
        public int TaxCalculationMethodId
        {
            get
            {
                return _TaxCalculationMethodId;
            }
            set
            {
                if ((_TaxCalculationMethodId != value))
                {
                    this.RaisePropertyChanging("TaxCalculationMethodId");
                    this._TaxCalculationMethodId = value;
                    this.RaisePropertyChanged("TaxCalculationMethodId");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty()]
        [DataMember()]
        public Guid PriceGroupId
        {
            get
            {
                return _PriceGroupId;
            }
            // Besides its own "PriceGroupId" and "PriceGroup" notifications, this setter tells the
            // previous and the new price group that their RecurringInvoices collection is
            // changing, because that collection is derived from this key.
            set
            {
                if ((_PriceGroupId != value))
                {
                    // The old parent must be fetched before the field is overwritten, since its
                    // key is read from _PriceGroupId; without a DomainContext both lookups yield
                    // null and only this entity's own events are raised.
                    PriceGroupEntity oldValue = (this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(PriceGroupEntity), this._PriceGroupId) as PriceGroupEntity : null);
                    PriceGroupEntity newValue = (this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(PriceGroupEntity), value) as PriceGroupEntity : null);
                    // All "changing" events fire before the store and all "changed" events after
                    // it, in the same order: this entity, then the old parent, then the new
                    // parent.
                    this.RaisePropertyChanging("PriceGroupId");
                    this.RaisePropertyChanging("PriceGroup");
                    if ((oldValue != null))
                    {
                        oldValue.RaisePropertyChanging("RecurringInvoices");
                    }
                    if ((newValue != null))
                    {
                        newValue.RaisePropertyChanging("RecurringInvoices");
                    }
                    // Example: moving from price group A to B with both in the context raises
                    // changing for PriceGroupId and PriceGroup, A and B each get RecurringInvoices
                    // changing, the key becomes B, and then the four changed events follow.
                    this._PriceGroupId = value;
                    this.RaisePropertyChanged("PriceGroupId");
                    this.RaisePropertyChanged("PriceGroup");
                    if ((oldValue != null))
                    {
                        oldValue.RaisePropertyChanged("RecurringInvoices");
                    }
                    if ((newValue != null))
                    {
                        newValue.RaisePropertyChanged("RecurringInvoices");
                    }
                }
            }
        }

        [Newtonsoft.Json.JsonProperty()]
        [DataMember()]
        public Guid DocumentFormatId
        {
            get
            {
                return _DocumentFormatId;
            }
            // Same pattern as PriceGroupId, here notifying the old and new document formats'
            // RecurringInvoices.
            set
            {
                if ((_DocumentFormatId != value))
                {
                    DocumentFormatEntity oldValue = (this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(DocumentFormatEntity), this._DocumentFormatId) as DocumentFormatEntity : null);
                    DocumentFormatEntity newValue = (this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(DocumentFormatEntity), value) as DocumentFormatEntity : null);
                    this.RaisePropertyChanging("DocumentFormatId");
                    this.RaisePropertyChanging("DocumentFormat");
                    if ((oldValue != null))
                    {
                        oldValue.RaisePropertyChanging("RecurringInvoices");
                    }
                    if ((newValue != null))
                    {
                        newValue.RaisePropertyChanging("RecurringInvoices");
                    }
                    this._DocumentFormatId = value;
                    this.RaisePropertyChanged("DocumentFormatId");
                    this.RaisePropertyChanged("DocumentFormat");
                    if ((oldValue != null))
                    {
                        oldValue.RaisePropertyChanged("RecurringInvoices");
                    }
                    if ((newValue != null))
                    {
                        newValue.RaisePropertyChanged("RecurringInvoices");
                    }
                }
            }
        }

        [Newtonsoft.Json.JsonProperty()]
        [DataMember()]
        public Guid CustomerId
        {
            get
            {
                return _CustomerId;
            }
            // Same pattern as PriceGroupId, here notifying the old and new customers'
            // RecurringInvoices.
            set
            {
                if ((_CustomerId != value))
                {
                    CustomerEntity oldValue = (this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(CustomerEntity), this._CustomerId) as CustomerEntity : null);
                    CustomerEntity newValue = (this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(CustomerEntity), value) as CustomerEntity : null);
                    this.RaisePropertyChanging("CustomerId");
                    this.RaisePropertyChanging("Customer");
                    if ((oldValue != null))
                    {
                        oldValue.RaisePropertyChanging("RecurringInvoices");
                    }
                    if ((newValue != null))
                    {
                        newValue.RaisePropertyChanging("RecurringInvoices");
                    }
                    this._CustomerId = value;
                    this.RaisePropertyChanged("CustomerId");
                    this.RaisePropertyChanged("Customer");
                    if ((oldValue != null))
                    {
                        oldValue.RaisePropertyChanged("RecurringInvoices");
                    }
                    if ((newValue != null))
                    {
                        newValue.RaisePropertyChanged("RecurringInvoices");
                    }
                }
            }
        }

        [Newtonsoft.Json.JsonProperty()]
        [DataMember()]
        public Guid? CustomerLocationId
        {
            get
            {
                return _CustomerLocationId;
            }
            set
            {
                // Nullable comparison, so clearing a location (value to null) or setting one where
                // none existed both count as changes.
                if ((_CustomerLocationId != value))
                {
                    // Either key passed here may be null when the invoice had or is getting no
                    // location; any entity the lookup does not return as a CustomerLocationEntity
                    // becomes null through the as cast and gets no notification.
                    CustomerLocationEntity oldValue = (this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(CustomerLocationEntity), this._CustomerLocationId) as CustomerLocationEntity : null);
                    CustomerLocationEntity newValue = (this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(CustomerLocationEntity), value) as CustomerLocationEntity : null);
                    this.RaisePropertyChanging("CustomerLocationId");
                    this.RaisePropertyChanging("CustomerLocation");
                    if ((oldValue != null))
                    {
                        oldValue.RaisePropertyChanging("RecurringInvoices");
                    }
                    if ((newValue != null))
                    {
                        newValue.RaisePropertyChanging("RecurringInvoices");
                    }
                    this._CustomerLocationId = value;
                    this.RaisePropertyChanged("CustomerLocationId");
                    this.RaisePropertyChanged("CustomerLocation");
                    if ((oldValue != null))
                    {
                        oldValue.RaisePropertyChanged("RecurringInvoices");
                    }
                    if ((newValue != null))
                    {
                        newValue.RaisePropertyChanged("RecurringInvoices");
                    }
                }
            }
        }

        /// <summary>
        /// Resolved from the DomainContext on each read, never cached, so it always reflects the
        /// current PriceGroupId.
        /// </summary>
        public PriceGroupEntity PriceGroup
        {
            get
            {
                // No context or an empty key means there is nothing to resolve, so null is
                // returned without a lookup.
                if (((this.DomainContext == null) || (this.PriceGroupId == default(Guid))))
                {
                    return null;
                }
                return this.DomainContext.FindEntityByEntityKey<PriceGroupEntity>(new EntityKey(typeof(PriceGroupEntity), PriceGroupId));
            }
            set
            {
                // The comparison uses the getter, so with no DomainContext the current value reads
                // as null: assigning null is then a no-op, and a non-null value fails the context
                // check below.
                if ((this.PriceGroup != value))
                {
                    if ((value != null))
                    {
                        // The related entity must belong to the same DomainContext as this one;
                        // otherwise the stored key could point to an entity the context cannot
                        // resolve.
                        if (((value.DomainContext == null)
                                    || ((this.DomainContext == null)
                                    || (value.DomainContext != this.DomainContext))))
                        {
                            throw new Exception(Entity.NavigationPropertyDomainContextError);
                        }
                        // Only the key is stored; the cast assumes the price group's Key is a
                        // boxed Guid and throws InvalidCastException otherwise.
                        this.PriceGroupId = ((Guid)(value.Key));
                    }
                    else
                    {
                        // Clearing the navigation stores Guid.Empty, which the getter above then
                        // reports as null.
                        this.PriceGroupId = default(Guid);
                    }
                    // When the key actually changed, the key setter has already raised
                    // "PriceGroup" changed, so listeners see that event twice; if the key was
                    // unchanged, this is the only event raised.
                    this.RaisePropertyChanged("PriceGroup");
                }
            }
        }

        /// <summary>
        /// Same resolve-on-read and same-context rules as PriceGroup, backed by CustomerId.
        /// </summary>
        public CustomerEntity Customer
        {
            get
            {
                if (((this.DomainContext == null) || (this.CustomerId == default(Guid))))
                {
                    return null;
                }
                return this.DomainContext.FindEntityByEntityKey<CustomerEntity>(new EntityKey(typeof(CustomerEntity), CustomerId));
            }
            set
            {
                if ((this.Customer != value))
                {
                    if ((value != null))
                    {
                        if (((value.DomainContext == null)
                                    || ((this.DomainContext == null)
                                    || (value.DomainContext != this.DomainContext))))
                        {
                            throw new Exception(Entity.NavigationPropertyDomainContextError);
                        }
                        this.CustomerId = ((Guid)(value.Key));
                    }
                    else
                    {
                        this.CustomerId = default(Guid);
                    }
                    this.RaisePropertyChanged("Customer");
                }
            }
        }

        /// <summary>
        /// Same resolve-on-read and same-context rules as PriceGroup, backed by DocumentFormatId.
        /// </summary>
        public DocumentFormatEntity DocumentFormat
        {
            get
            {
                if (((this.DomainContext == null) || (this.DocumentFormatId == default(Guid))))
                {
                    return null;
                }
                return this.DomainContext.FindEntityByEntityKey<DocumentFormatEntity>(new EntityKey(typeof(DocumentFormatEntity), DocumentFormatId));
            }
            set
            {
                if ((this.DocumentFormat != value))
                {
                    if ((value != null))
                    {
                        if (((value.DomainContext == null)
                                    || ((this.DomainContext == null)
                                    || (value.DomainContext != this.DomainContext))))
                        {
                            throw new Exception(Entity.NavigationPropertyDomainContextError);
                        }
                        this.DocumentFormatId = ((Guid)(value.Key));
                    }
                    else
                    {
                        this.DocumentFormatId = default(Guid);
                    }
                    this.RaisePropertyChanged("DocumentFormat");
                }
            }
        }

        public CustomerLocationEntity CustomerLocation
        {
            get
            {
                // Because the key is nullable, a null check replaces the Guid.Empty test the other
                // navigation getters use.
                if (((this.DomainContext == null) || (this.CustomerLocationId == null)))
                {
                    return null;
                }
                return this.DomainContext.FindEntityByEntityKey<CustomerLocationEntity>(new EntityKey(typeof(CustomerLocationEntity), CustomerLocationId));
            }
            set
            {
                if ((this.CustomerLocation != value))
                {
                    if ((value != null))
                    {
                        if (((value.DomainContext == null)
                                    || ((this.DomainContext == null)
                                    || (value.DomainContext != this.DomainContext))))
                        {
                            throw new Exception(Entity.NavigationPropertyDomainContextError);
                        }
                        // Unboxing a boxed Guid to Guid? succeeds, so a location whose Key is a
                        // Guid is stored as a non-null key.
                        this.CustomerLocationId = ((Guid?)(value.Key));
                    }
                    else
                    {
                        // Clearing stores null rather than Guid.Empty, matching the null test in
                        // the getter.
                        this.CustomerLocationId = default(Guid?);
                    }
                    this.RaisePropertyChanged("CustomerLocation");
                }
            }
        }

        #region Associations
        /// <summary>
        /// Each read builds a new list by scanning every RecurringInvoiceLineEntity in the context,
        /// so the cost grows with the whole set, and later changes do not alter a list already
        /// returned.
        /// </summary>
        public IEnumerable<RecurringInvoiceLineEntity> RecurringInvoiceLines
        {
            get
            {
                var result = new List<RecurringInvoiceLineEntity>();
                // The DomainContext is dereferenced without a null check, so this collection can
                // only be read after the entity is attached.
                foreach (RecurringInvoiceLineEntity item in this.DomainContext.GetEntitySet<RecurringInvoiceLineEntity>())
                {
                    // Matching is by equality of RecurringInvoiceId with this entity's Id; rows
                    // for other invoices are skipped.
                    if ((item.RecurringInvoiceId != ((Guid)(this.Key))))
                    {
                        continue;
                    }
                    result.Add(item);
                }
                return result;
            }
        }
        public IEnumerable<RecurringInvoiceTaxTotalEntity> RecurringInvoiceTaxTotals
        {
            get
            {
                var result = new List<RecurringInvoiceTaxTotalEntity>();
                // Same full scan and attachment requirement as RecurringInvoiceLines, over the
                // tax-total rows.
                foreach (RecurringInvoiceTaxTotalEntity item in this.DomainContext.GetEntitySet<RecurringInvoiceTaxTotalEntity>())
                {
                    if ((item.RecurringInvoiceId != ((Guid)(this.Key))))
                    {
                        continue;
                    }
                    result.Add(item);
                }
                return result;
            }
        }
        public IEnumerable<RecurringJobEntity> RecurringJobs
        {
            get
            {
                var result = new List<RecurringJobEntity>();
                foreach (RecurringJobEntity item in this.DomainContext.GetEntitySet<RecurringJobEntity>())
                {
                    // The key is compared as Guid?, and since this entity's Id is never null, jobs
                    // with no RecurringInvoiceId never match.
                    if ((item.RecurringInvoiceId != ((Guid?)(this.Key))))
                    {
                        continue;
                    }
                    result.Add(item);
                }
                return result;
            }
        }
        public IEnumerable<InvoiceEntity> Invoices
        {
            get
            {
                var result = new List<InvoiceEntity>();
                // Same scan over every invoice in the context; invoices not created from a
                // recurring invoice have no matching key and are left out.
                foreach (InvoiceEntity item in this.DomainContext.GetEntitySet<InvoiceEntity>())
                {
                    if ((item.RecurringInvoiceId != ((Guid?)(this.Key))))
                    {
                        continue;
                    }
                    result.Add(item);
                }
                return result;
            }
        }

        #endregion
        /// <summary>
        /// Passes each of the four parent keys, its entity type and the collection name
        /// RecurringInvoices to the base helper, reading the fields directly so that no setter
        /// logic or events run.
        /// </summary>
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {
            RaiseParentCollectionChanged(context, _PriceGroupId, typeof(PriceGroupEntity), "RecurringInvoices");
            RaiseParentCollectionChanged(context, _DocumentFormatId, typeof(DocumentFormatEntity), "RecurringInvoices");
            RaiseParentCollectionChanged(context, _CustomerId, typeof(CustomerEntity), "RecurringInvoices");
            // The location key is passed as is and may be null when the invoice has no location.
            RaiseParentCollectionChanged(context, _CustomerLocationId, typeof(CustomerLocationEntity), "RecurringInvoices");
        }
    }

    /// <summary>
    /// Holds a current and an original copy of a recurring invoice, typed for callers in this
    /// assembly and untyped through IEntityChangeSet.
    /// </summary>
    public class RecurringInvoiceEntityChangeSet : IEntityChangeSet
    {
        public RecurringInvoiceEntity CurrentEntity { get; set; }
        public RecurringInvoiceEntity OriginalEntity { get; set; }

        Entity IEntityChangeSet.CurrentEntity
        {
            get { return CurrentEntity; }
            // The explicit interface setters cast the incoming Entity, so storing a different
            // entity type throws InvalidCastException, while null is accepted and stored as null.
            set { CurrentEntity = (RecurringInvoiceEntity)value; }
        }

        Entity IEntityChangeSet.OriginalEntity
        {
            get { return OriginalEntity; }
            set { OriginalEntity = (RecurringInvoiceEntity)value; }
        }
    }
}
