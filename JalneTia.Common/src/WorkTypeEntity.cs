/*
 * Models a billable work type: names, unit cost, tax treatment, accounting code, billing rounding
 * settings, archive flag and a link to one tax rate. Scalar setters act only when the value
 * differs, calling RaisePropertyChanging before the assignment and RaisePropertyChanged after it.
 * The tax rate is held as TaxRateId and resolved through the DomainContext, and changing it also
 * notifies the old and new tax rate about their WorkTypes collection. Child collections are
 * rebuilt on each read by scanning the context's entity sets for rows that point at this key.
 * Nested metadata supplies the validation attributes, and a change-set class pairs current and
 * original versions.
 */
#region references

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

#endregion


namespace JalneTia
{
	/// <summary>
	/// The Metadata attribute points at the nested WorkTypeEntityMetadata, whose properties carry
	/// the required, length and description attributes for Name, Description and TaxRate.
	/// </summary>
	[Metadata(typeof(WorkTypeEntity.WorkTypeEntityMetadata))]
    public class WorkTypeEntity : Entity
    {
	    private Guid _Id;
	    private string _Name;
	    private string _Description;
	    private decimal _UnitCost;
	    private bool _IsNonChargeable;
	    private bool _IsTaxInclusive;
	    private string _AccountingCode;
	    private double? _BillingRoundingInterval;
	    private double? _BillingMinimumPeriod;
	    private bool _IsArchived;
	    /// <summary>
	    /// Foreign key to TaxRateEntity. Guid.Empty means no tax rate, and the TaxRate getter then
	    /// returns null.
	    /// </summary>
	    private Guid _TaxRateId;
        
        /// <summary>
        /// Gets the value of the key property of the entity
        /// </summary>
        public override object Key
        {
            // Key boxes the Guid Id, and the collection getters below unbox it with (Guid)Key for
            // every comparison.
            get { return Id; }
        }

        [System.Runtime.Serialization.DataMember]
        [Newtonsoft.Json.JsonProperty]
        public Guid Id
        {
            get { return _Id; }
            set
            {
                // An unchanged Id returns early. A different Id throws once the entity is attached
                // to a DomainContext, so the key must be assigned while no context is set.
                if (_Id != value)
                {
                    if (DomainContext != null)
                    {
                        throw new System.Exception(KeyPropertyChangeError);
                    }
                    RaisePropertyChanging("Id");
                    _Id = value;
                    RaisePropertyChanged("Id");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMember]
        [Newtonsoft.Json.JsonProperty]
        public string Name
        {
            get { return _Name; }
            set
            {
                if (_Name != value)
                {
                    RaisePropertyChanging("Name");
                    _Name = value;
                    RaisePropertyChanged("Name");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMember]
        [Newtonsoft.Json.JsonProperty]
        public string Description
        {
            get { return _Description; }
            set
            {
                if (_Description != value)
                {
                    RaisePropertyChanging("Description");
                    _Description = value;
                    RaisePropertyChanged("Description");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMember]
        [Newtonsoft.Json.JsonProperty]
        public decimal UnitCost
        {
            get { return _UnitCost; }
            set
            {
                if (_UnitCost != value)
                {
                    RaisePropertyChanging("UnitCost");
                    _UnitCost = value;
                    RaisePropertyChanged("UnitCost");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMember]
        [Newtonsoft.Json.JsonProperty]
        public bool IsNonChargeable
        {
            get { return _IsNonChargeable; }
            set
            {
                if (_IsNonChargeable != value)
                {
                    RaisePropertyChanging("IsNonChargeable");
                    _IsNonChargeable = value;
                    RaisePropertyChanged("IsNonChargeable");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMember]
        [Newtonsoft.Json.JsonProperty]
        public bool IsTaxInclusive
        {
            get { return _IsTaxInclusive; }
            set
            {
                if (_IsTaxInclusive != value)
                {
                    RaisePropertyChanging("IsTaxInclusive");
                    _IsTaxInclusive = value;
                    RaisePropertyChanged("IsTaxInclusive");
                    // Runs after the IsTaxInclusive notification so that listeners of the derived
                    // TaxCalculationMethodId also refresh.
                    OnIsTaxInclusiveChanged();
                }
            }
        }
        
        [System.Runtime.Serialization.DataMember]
        [Newtonsoft.Json.JsonProperty]
        public string AccountingCode
        {
            get { return _AccountingCode; }
            set
            {
                if (_AccountingCode != value)
                {
                    RaisePropertyChanging("AccountingCode");
                    _AccountingCode = value;
                    RaisePropertyChanged("AccountingCode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMember]
        [Newtonsoft.Json.JsonProperty]
        public double? BillingRoundingInterval
        {
            get { return _BillingRoundingInterval; }
            set
            {
                // Uses nullable comparison: null against null counts as equal and raises nothing,
                // while null against a number, or one number against another, counts as a change.
                if (_BillingRoundingInterval != value)
                {
                    RaisePropertyChanging("BillingRoundingInterval");
                    _BillingRoundingInterval = value;
                    RaisePropertyChanged("BillingRoundingInterval");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMember]
        [Newtonsoft.Json.JsonProperty]
        public double? BillingMinimumPeriod
        {
            get { return _BillingMinimumPeriod; }
            set
            {
                if (_BillingMinimumPeriod != value)
                {
                    RaisePropertyChanging("BillingMinimumPeriod");
                    _BillingMinimumPeriod = value;
                    RaisePropertyChanged("BillingMinimumPeriod");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMember]
        [Newtonsoft.Json.JsonProperty]
        public bool IsArchived
        {
            get { return _IsArchived; }
            set
            {
                if (_IsArchived != value)
                {
                    RaisePropertyChanging("IsArchived");
                    _IsArchived = value;
                    RaisePropertyChanged("IsArchived");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMember]
        [Newtonsoft.Json.JsonProperty]
        public Guid TaxRateId
        {
            get { return _TaxRateId; }
            set
            {
                if (_TaxRateId != value)
                {
			        // Both parents are looked up before _TaxRateId changes, because the previous
			        // parent can only be found from the old value. With no context both stay null
			        // and only this entity is notified.
			        var previousParent = DomainContext == null ? null : DomainContext.FindEntityByKey(typeof(TaxRateEntity), _TaxRateId);
			        var newParent = DomainContext == null ? null : DomainContext.FindEntityByKey(typeof(TaxRateEntity), value);

                    RaisePropertyChanging("TaxRateId");
                    RaisePropertyChanging("TaxRate");
                    // Each tax rate's WorkTypes list is computed from the context, so the old and
                    // new parent are told it is about to change here and, after the assignment,
                    // that it did.
                    if (previousParent != null) previousParent.RaisePropertyChanging("WorkTypes");
                    if (newParent != null) newParent.RaisePropertyChanging("WorkTypes");
                    // The single assignment sits between the changing and changed calls, which run
                    // in the same order: TaxRateId, TaxRate, previous parent, new parent.
                    _TaxRateId = value;
                    RaisePropertyChanged("TaxRateId");
                    RaisePropertyChanged("TaxRate");
                    if (previousParent != null) previousParent.RaisePropertyChanged("WorkTypes");
                    if (newParent != null) newParent.RaisePropertyChanged("WorkTypes");
                }
            }
        }

       public TaxRateEntity TaxRate
        {
            get
            {
		        // No context or an empty TaxRateId means there is no link, so the getter returns
		        // null without a lookup.
		        if (DomainContext == null || TaxRateId == new Guid())
		        {
			        return null;
		        }
		        return DomainContext.FindEntityByEntityKey<TaxRateEntity>(new EntityKey(typeof(TaxRateEntity), TaxRateId));
            }
            set
            {
			    // Compares with the currently resolved tax rate, so assigning the rate that is
			    // already linked is a no-op.
			    if (TaxRate != value)
			    {
                    if (value != null)
				    {
					    // Both sides must share one non-null DomainContext; otherwise it throws
					    // before TaxRateId is touched.
					    if (value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext)
					    {
						    throw new System.Exception(NavigationPropertyDomainContextError);
					    }
					    TaxRateId = (Guid)value.Key;
				    }
				    else
				    {
					    // Null clears the link by storing Guid.Empty.
					    TaxRateId = new Guid();
				    }
				    // The TaxRateId setter has already raised TaxRate, so listeners receive a
				    // second TaxRate changed notification here.
				    RaisePropertyChanged("TaxRate");
			    }
            }
        }

        /// <summary>
        /// Rebuilds the list on each read by walking every BOMComponentEntity in the context and
        /// keeping those whose WorkTypeId equals this key. The getter requires a DomainContext, and
        /// its cost grows with the size of the set.
        /// </summary>
        public IEnumerable<BOMComponentEntity> BOMComponents
        {
            get
            {
                var results = new List<BOMComponentEntity>();
                foreach (var entity in DomainContext.GetEntitySet<BOMComponentEntity>())
                {
                    // Skips rows linked to other work types. The result is a new list, so adding
                    // to or removing from it does not change the context.
                    if (entity.WorkTypeId != (Guid)Key)
                    {
                        continue;
                    }
                    results.Add(entity);
                }
                return results;
            }
        }

        /// <summary>
        /// Uses the same scan-and-filter pattern as BOMComponents, over the estimate BOM lines in
        /// the context.
        /// </summary>
        public IEnumerable<EstimateBOMLineEntity> EstimateBOMLines
        {
            get
            {
                var results = new List<EstimateBOMLineEntity>();
                foreach (var entity in DomainContext.GetEntitySet<EstimateBOMLineEntity>())
                {
                    if (entity.WorkTypeId != (Guid)Key)
                    {
                        continue;
                    }
                    results.Add(entity);
                }
                return results;
            }
        }

        /// <summary>
        /// Uses the same pattern over estimate lines, matching on WorkTypeId.
        /// </summary>
        public IEnumerable<EstimateLineEntity> EstimateLines
        {
            get
            {
                var results = new List<EstimateLineEntity>();
                foreach (var entity in DomainContext.GetEntitySet<EstimateLineEntity>())
                {
                    if (entity.WorkTypeId != (Guid)Key)
                    {
                        continue;
                    }
                    results.Add(entity);
                }
                return results;
            }
        }

        /// <summary>
        /// Uses the same pattern over invoice lines; like the others, it needs a DomainContext.
        /// </summary>
        public IEnumerable<InvoiceLineEntity> InvoiceLines
        {
            get
            {
                var results = new List<InvoiceLineEntity>();
                foreach (var entity in DomainContext.GetEntitySet<InvoiceLineEntity>())
                {
                    if (entity.WorkTypeId != (Guid)Key)
                    {
                        continue;
                    }
                    results.Add(entity);
                }
                return results;
            }
        }

        /// <summary>
        /// Uses the same pattern over job timers.
        /// </summary>
        public IEnumerable<JobTimerEntity> JobTimers
        {
            get
            {
                var results = new List<JobTimerEntity>();
                foreach (var entity in DomainContext.GetEntitySet<JobTimerEntity>())
                {
                    if (entity.WorkTypeId != (Guid)Key)
                    {
                        continue;
                    }
                    results.Add(entity);
                }
                return results;
            }
        }

        /// <summary>
        /// Uses the same pattern over recurring invoice lines.
        /// </summary>
        public IEnumerable<RecurringInvoiceLineEntity> RecurringInvoiceLines
        {
            get
            {
                var results = new List<RecurringInvoiceLineEntity>();
                foreach (var entity in DomainContext.GetEntitySet<RecurringInvoiceLineEntity>())
                {
                    if (entity.WorkTypeId != (Guid)Key)
                    {
                        continue;
                    }
                    results.Add(entity);
                }
                return results;
            }
        }

        /// <summary>
        /// Unlike the other collections, this one matches on DefaultWorkTypeId, so it lists the
        /// system option rows that name this work type as their default.
        /// </summary>
        public IEnumerable<SystemOptionEntity> SystemOptions
        {
            get
            {
                var results = new List<SystemOptionEntity>();
                foreach (var entity in DomainContext.GetEntitySet<SystemOptionEntity>())
                {
                    if (entity.DefaultWorkTypeId != (Guid)Key)
                    {
                        continue;
                    }
                    results.Add(entity);
                }
                return results;
            }
        }

        public IEnumerable<TimesheetEntryEntity> TimesheetEntries
        {
            get
            {
                var results = new List<TimesheetEntryEntity>();
                foreach (var entity in DomainContext.GetEntitySet<TimesheetEntryEntity>())
                {
                    if (entity.WorkTypeId != (Guid)Key)
                    {
                        continue;
                    }
                    results.Add(entity);
                }
                return results;
            }
        }

        /// <summary>
        /// This is the list that WorkTypeRateEntity refers to when it notifies WorkTypeRates on its
        /// old and new parent after a WorkTypeId change.
        /// </summary>
        public IEnumerable<WorkTypeRateEntity> WorkTypeRates
        {
            get
            {
                var results = new List<WorkTypeRateEntity>();
                foreach (var entity in DomainContext.GetEntitySet<WorkTypeRateEntity>())
                {
                    if (entity.WorkTypeId != (Guid)Key)
                    {
                        continue;
                    }
                    results.Add(entity);
                }
                return results;
            }
        }

        /// <summary>
        /// Staff members are matched on their own WorkTypeId, giving those whose work type is this
        /// one.
        /// </summary>
        public IEnumerable<StaffMemberEntity> StaffMembers
        {
            get
            {
                var results = new List<StaffMemberEntity>();
                foreach (var entity in DomainContext.GetEntitySet<StaffMemberEntity>())
                {
                    if (entity.WorkTypeId != (Guid)Key)
                    {
                        continue;
                    }
                    results.Add(entity);
                }
                return results;
            }
        }

        /// <summary>
        /// Uses the same pattern over invoice template lines.
        /// </summary>
        public IEnumerable<InvoiceTemplateLineEntity> InvoiceTemplateLines
        {
            get
            {
                var results = new List<InvoiceTemplateLineEntity>();
                foreach (var entity in DomainContext.GetEntitySet<InvoiceTemplateLineEntity>())
                {
                    if (entity.WorkTypeId != (Guid)Key)
                    {
                        continue;
                    }
                    results.Add(entity);
                }
                return results;
            }
        }

        /// <summary>
        /// Uses the same pattern over estimate template BOM lines.
        /// </summary>
        public IEnumerable<EstimateTemplateBOMLineEntity> EstimateTemplateBOMLines
        {
            get
            {
                var results = new List<EstimateTemplateBOMLineEntity>();
                foreach (var entity in DomainContext.GetEntitySet<EstimateTemplateBOMLineEntity>())
                {
                    if (entity.WorkTypeId != (Guid)Key)
                    {
                        continue;
                    }
                    results.Add(entity);
                }
                return results;
            }
        }

        /// <summary>
        /// Uses the same pattern over estimate template lines.
        /// </summary>
        public IEnumerable<EstimateTemplateLineEntity> EstimateTemplateLines
        {
            get
            {
                var results = new List<EstimateTemplateLineEntity>();
                foreach (var entity in DomainContext.GetEntitySet<EstimateTemplateLineEntity>())
                {
                    if (entity.WorkTypeId != (Guid)Key)
                    {
                        continue;
                    }
                    results.Add(entity);
                }
                return results;
            }
        }

		/// <summary>
		/// Passes the current _TaxRateId and the name WorkTypes to RaiseParentCollectionChanged for
		/// the given context, so the owning tax rate's WorkTypes collection is reported as changed.
		/// </summary>
		protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
		{
			RaiseParentCollectionChanged(context, _TaxRateId, typeof(TaxRateEntity), "WorkTypes");
		}

        
		/// <summary>
		/// TaxCalculationMethodId has no field of its own, so its notification must be raised
		/// whenever IsTaxInclusive changes.
		/// </summary>
		private void OnIsTaxInclusiveChanged()
		{
            RaisePropertyChanged("TaxCalculationMethodId");
		}



        public int TaxCalculationMethodId
        {
            // Derived from IsTaxInclusive: true gives TaxCalculationMethod.TaxIdInclusive and
            // false gives TaxIdExclusive. It has no setter, so it changes only through
            // IsTaxInclusive.
            get { return IsTaxInclusive ? TaxCalculationMethod.TaxIdInclusive : TaxCalculationMethod.TaxIdExclusive; }
        }

        /// <summary>
        /// Reads AppContext.Current.SystemOptions on every call, so it needs a current app context
        /// and reflects the default work type at the time of reading.
        /// </summary>
        public bool IsDefault { get { return Id.Equals(AppContext.Current.SystemOptions.DefaultWorkTypeId); } } 
        /// <summary>
        /// True only while EntityState is Added.
        /// </summary>
        public bool IsNew { get { return EntityState == JalneTia.EntityState.Added; } }
        /// <summary>
        /// Builds the full WorkTypeRates list just to count it, so it needs a DomainContext and
        /// scans every rate each time.
        /// </summary>
        public int WorkTypeRatesCount { get { return WorkTypeRates?.Count() ?? 0; } }


        

        /// <summary>
        /// Creates a new WorkTypeEntity with default values set.
        /// </summary>
        /// <returns>A new WorkTypeEntity</returns>
        public static WorkTypeEntity New()
        {
            // UnitCost 0 and the false flags equal the field defaults, so those setters find no
            // difference and raise nothing. Id comes from Guid.NewGuid, and TaxRateId and
            // IsTaxInclusive come from AppContext.Current.SystemOptions.
            return new WorkTypeEntity()
            {
                Id = Guid.NewGuid(),
                UnitCost = 0,
                IsArchived = false,
                IsNonChargeable = false,
                TaxRateId = AppContext.Current.SystemOptions.DefaultTaxRateId,
                IsTaxInclusive = AppContext.Current.SystemOptions.IsDefaultTaxCalculationMethodTaxInclusive
            };
        }

        /// <summary>
        /// Property names and types mirror the entity, and only the attributes carry meaning. All
        /// three properties are required, Name has Length 50, Description has Length 200, and the
        /// descriptions come from AppStrings keys.
        /// </summary>
        public class WorkTypeEntityMetadata
        {
            public WorkTypeEntityMetadata()
            {
            }
            [ValueRequired]
			[Length(50)]			
			[Description (typeof(AppStrings), "BillingRateInternalDescription")]
			public string Name { get; set; }

            [ValueRequired]
			[Length(200)]			
			[Description (typeof(AppStrings), "BillingRateCustomerDescription")]
			public string Description { get; set; }

            [ValueRequired]
			[Description (typeof(AppStrings), "TaxRate")]
			public TaxRateEntity TaxRate { get; set; }
        }
    }


	/// <summary>
	/// Typed current and original pair for a work type. The explicit interface members cast, so
	/// passing another entity type throws InvalidCastException.
	/// </summary>
	public class WorkTypeEntityChangeSet : global::JalneTia.IEntityChangeSet
	{
		/// <summary>
		/// Gets or sets the entity that has been modified.
		/// </summary>
		public global::JalneTia.WorkTypeEntity CurrentEntity { get; set; }

		/// <summary>
		/// Gets or sets the original entity that has been modified.
		/// </summary>
		public global::JalneTia.WorkTypeEntity OriginalEntity { get; set; }

		/// <summary>
		/// Gets or sets the entity that has been modified.
		/// </summary>
		Entity IEntityChangeSet.CurrentEntity
		{
			get { return CurrentEntity; }
			set { CurrentEntity = (global::JalneTia.WorkTypeEntity)value; }
		}

		/// <summary>
		/// Gets or sets the original entity that has been modified.
		/// </summary>
		Entity IEntityChangeSet.OriginalEntity
		{
			get { return OriginalEntity; }
			set { OriginalEntity = (global::JalneTia.WorkTypeEntity)value; }
		}
	}
}
