/*
 * Models one rate for a work type within a price group: a unit rate plus two foreign keys,
 * WorkTypeId and PriceGroupId. Each foreign-key setter looks up the old and new parent in the
 * DomainContext before assigning. It then notifies both parents that their WorkTypeRates
 * collection changed, along with the entity's own id and navigation names. The WorkType and
 * PriceGroup navigation properties resolve parents from those ids on each read and write back only
 * the id. The key Id is frozen once a context is attached, and a change-set class pairs current
 * and original versions.
 */
#region references

using System;
using AutoMapper;

#endregion

namespace JalneTia
{
	public class WorkTypeRateEntity : Entity
	{
	
		   
		/// <summary>
		/// Guid.Empty in either foreign key means there is no parent, and the matching navigation
		/// getter then returns null.
		/// </summary>
		private Guid _WorkTypeId;
		private Guid _Id;
		private decimal _UnitRate;
		private Guid _PriceGroupId;
       
     
                
        /// <summary>
        /// Gets the value of the key property of the entity
        /// </summary>
		public override object Key { get { return Id; } }
		

        
        
		#region Simple Properties
        [System.Runtime.Serialization.DataMember]
		[Newtonsoft.Json.JsonProperty]
        public Guid WorkTypeId
        {
            get { return _WorkTypeId; }
            set
            {
                if (_WorkTypeId != value)
                {
					// Parents are found before _WorkTypeId changes, because the previous one is
					// located by the old value. With no context both are null and only this entity
					// is notified.
					var previousParent = DomainContext == null ? null : DomainContext.FindEntityByKey(typeof(WorkTypeEntity), _WorkTypeId);
					var newParent = DomainContext == null ? null : DomainContext.FindEntityByKey(typeof(WorkTypeEntity), value);

                    RaisePropertyChanging("WorkTypeId");
                    RaisePropertyChanging("WorkType");
                    // WorkTypeEntity.WorkTypeRates is rebuilt from the context on each read, so
                    // these calls are how the old and new work type report that the list they
                    // compute has changed.
                    if (previousParent != null) previousParent.RaisePropertyChanging("WorkTypeRates");
                    if (newParent != null) newParent.RaisePropertyChanging("WorkTypeRates");
                    // When a rate moves from work type A to B, A and B both get WorkTypeRates
                    // changing, the field takes B's id, then A and B both get WorkTypeRates
                    // changed.
                    _WorkTypeId = value;
                    RaisePropertyChanged("WorkTypeId");
                    RaisePropertyChanged("WorkType");
                    if (previousParent != null) previousParent.RaisePropertyChanged("WorkTypeRates");
                    if (newParent != null) newParent.RaisePropertyChanged("WorkTypeRates");
                    
                }
            }
        }
        
        [System.Runtime.Serialization.DataMember][Newtonsoft.Json.JsonProperty]
        public Guid Id
        {
            get { return _Id; }
            set
            {
                if (_Id != value)
                {
					// A different Id throws with KeyPropertyChangeError once the entity is
					// attached; the same Id returns earlier, before this check.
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
        
        [System.Runtime.Serialization.DataMember][Newtonsoft.Json.JsonProperty]
        public decimal UnitRate
        {
            get { return _UnitRate; }
            set
            {
                if (_UnitRate != value)
                {
                    RaisePropertyChanging("UnitRate");
                    _UnitRate = value;
                    RaisePropertyChanged("UnitRate");
                }
            }
        }
        [System.Runtime.Serialization.DataMember][Newtonsoft.Json.JsonProperty]
        public Guid PriceGroupId
        {
            get { return _PriceGroupId; }
            set
            {
                if (_PriceGroupId != value)
                {
					// Performs the same old and new parent lookup as WorkTypeId, against
					// PriceGroupEntity, before the field is overwritten.
					var previousParent = DomainContext == null ? null : DomainContext.FindEntityByKey(typeof(PriceGroupEntity), _PriceGroupId);
					var newParent = DomainContext == null ? null : DomainContext.FindEntityByKey(typeof(PriceGroupEntity), value);

                    RaisePropertyChanging("PriceGroupId");
                    RaisePropertyChanging("PriceGroup");
                    if (previousParent != null) previousParent.RaisePropertyChanging("WorkTypeRates");
                    if (newParent != null) newParent.RaisePropertyChanging("WorkTypeRates");
                    _PriceGroupId = value;
                    RaisePropertyChanged("PriceGroupId");
                    RaisePropertyChanged("PriceGroup");
                    if (previousParent != null) previousParent.RaisePropertyChanged("WorkTypeRates");
                    if (newParent != null) newParent.RaisePropertyChanged("WorkTypeRates");
                    
                }
            }
        }
		#endregion


       #region Relationships
       public PriceGroupEntity PriceGroup
        {
            get
            {
		        // No context or an empty PriceGroupId gives null without a lookup.
		        if (DomainContext == null || PriceGroupId == new Guid())
		        {
			        return null;
		        }
		        return DomainContext.FindEntityByEntityKey<PriceGroupEntity>(new EntityKey(typeof(PriceGroupEntity), PriceGroupId));
            }
            set
            {
			    if (PriceGroup != value)
			    {
                    if (value != null)
				    {
					    // Linking requires both entities to be in the same non-null DomainContext;
					    // otherwise it throws before PriceGroupId changes.
					    if (value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext)
					    {
						    throw new System.Exception(NavigationPropertyDomainContextError);
					    }
					    PriceGroupId = (Guid)value.Key;
				    }
				    else
				    {
					    // Null clears the link by storing Guid.Empty.
					    PriceGroupId = new Guid();
				    }
				    // The PriceGroupId setter has already raised PriceGroup, so this is a second
				    // PriceGroup changed notification.
				    RaisePropertyChanged("PriceGroup");
			    }
            }
        }


        public WorkTypeEntity WorkType
        {
            get
            {
		        if (DomainContext == null || WorkTypeId == new Guid())
		        {
			        return null;
		        }
		        return DomainContext.FindEntityByEntityKey<WorkTypeEntity>(new EntityKey(typeof(WorkTypeEntity), WorkTypeId));
            }
            set
            {
			    // Compares with the currently resolved work type, so assigning the same one does
			    // nothing.
			    if (WorkType != value)
			    {
                    if (value != null)
				    {
					    if (value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext)
					    {
						    throw new System.Exception(NavigationPropertyDomainContextError);
					    }
					    WorkTypeId = (Guid)value.Key;
				    }
				    else
				    {
					    // Null clears the link by storing Guid.Empty, which also notifies the
					    // previous work type's WorkTypeRates.
					    WorkTypeId = new Guid();
				    }
				    RaisePropertyChanged("WorkType");
			    }
            }
        }

		#endregion

		
		#region Parent Collection Change Notification Handling routines

		/// <summary>
		/// Uses the current field values to report WorkTypeRates as changed on both parents,
		/// through RaiseParentCollectionChanged for the given context.
		/// </summary>
		protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
		{
			RaiseParentCollectionChanged(context, _WorkTypeId, typeof(WorkTypeEntity), "WorkTypeRates");
			RaiseParentCollectionChanged(context, _PriceGroupId, typeof(PriceGroupEntity), "WorkTypeRates");
		}
		#endregion
		
	}

	/// <summary>
	/// Typed current and original pair for a work type rate. The explicit interface setters cast,
	/// so passing another entity type throws InvalidCastException.
	/// </summary>
	public class WorkTypeRateEntityChangeSet : global::JalneTia.IEntityChangeSet
	{
		/// <summary>
		/// Gets or sets the entity that has been modified.
		/// </summary>
		public global::JalneTia.WorkTypeRateEntity CurrentEntity { get; set; }

		/// <summary>
		/// Gets or sets the original entity that has been modified.
		/// </summary>
		public global::JalneTia.WorkTypeRateEntity OriginalEntity { get; set; }

		/// <summary>
		/// Gets or sets the entity that has been modified.
		/// </summary>
		Entity IEntityChangeSet.CurrentEntity
		{
			get { return CurrentEntity; }
			set { CurrentEntity = (global::JalneTia.WorkTypeRateEntity)value; }
		}

		/// <summary>
		/// Gets or sets the original entity that has been modified.
		/// </summary>
		Entity IEntityChangeSet.OriginalEntity
		{
			get { return OriginalEntity; }
			set { OriginalEntity = (global::JalneTia.WorkTypeRateEntity)value; }
		}
	}
}
