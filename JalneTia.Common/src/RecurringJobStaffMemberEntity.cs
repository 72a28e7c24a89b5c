/*
 * Links one staff member to one recurring job through two Guid foreign keys, with its own Guid Id
 * as key. While a DomainContext is set, each foreign key setter looks up the old and new parent
 * entities. It then wraps the assignment in changing and changed notifications on this entity, on
 * its navigation property and on both parents' RecurringJobStaffMembers collections, so views
 * bound to either side refresh. RecurringJob and StaffMember hold no references and resolve the
 * stored keys through the DomainContext on every read. Id cannot change once a DomainContext is
 * set.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;


namespace JalneTia
{
    public class RecurringJobStaffMemberEntity : Entity
    {
        /// <summary>
        /// Identity comes from the Guid Id, boxed as object.
        /// </summary>
        public override object Key
        {
            get
            {
                return this.Id;
            }
        }

        
        private Guid _RecurringJobId;
        
        [DataMember()]
        [JsonProperty()]
        public Guid RecurringJobId
        {
            get
            {
                return this._RecurringJobId;
            }
            set
            {
                // Assigning the Guid already stored raises nothing, so repeated assignments from
                // bindings produce no events.
                if ((this._RecurringJobId != value))
                {
                    if ((this.DomainContext != null))
                    {
                        // Both parents are found before the field changes because the old key is
                        // overwritten below. Either lookup can give null when that job is not
                        // loaded in the context, and the null checks then skip it.
                        Entity __previousParent = (this.DomainContext.FindEntityByKey(typeof(RecurringJobEntity), this._RecurringJobId));
                        Entity __newParent = (this.DomainContext.FindEntityByKey(typeof(RecurringJobEntity), value));
                        // All changing events go out before the store and all changed events after
                        // it, in the same order: this entity's key and navigation property, then
                        // the old parent's collection, then the new one's. Example: moving the
                        // link from job A to job B raises RecurringJobStaffMembers changing on A
                        // and B, stores B's key, then raises changed on A and B.
                        this.RaisePropertyChanging("RecurringJobId");
                        this.RaisePropertyChanging("RecurringJob");
                        if ((__previousParent != null))
                        {
                            __previousParent.RaisePropertyChanging("RecurringJobStaffMembers");
                        }
                        if ((__newParent != null))
                        {
                            __newParent.RaisePropertyChanging("RecurringJobStaffMembers");
                        }
                        this._RecurringJobId = value;
                        this.RaisePropertyChanged("RecurringJobId");
                        this.RaisePropertyChanged("RecurringJob");
                        if ((__previousParent != null))
                        {
                            __previousParent.RaisePropertyChanged("RecurringJobStaffMembers");
                        }
                        if ((__newParent != null))
                        {
                            __newParent.RaisePropertyChanged("RecurringJobStaffMembers");
                        }
                    }
                    else
                    {
                        // Without a DomainContext there are no parents to find, so only this
                        // entity's own key and navigation property are notified.
                        this.RaisePropertyChanging("RecurringJobId");
                        this.RaisePropertyChanging("RecurringJob");
                        this._RecurringJobId = value;
                        this.RaisePropertyChanged("RecurringJobId");
                        this.RaisePropertyChanged("RecurringJob");
                    }
                }
            }
        }
        
        private Guid _Id;
        
        [DataMember()]
        [JsonProperty()]
        public Guid Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                if ((this._Id != value))
                {
                    if ((this.DomainContext != null))
                    {
                        // Once a DomainContext is set the key is frozen, and any real change
                        // throws with Entity.KeyPropertyChangeError. Id therefore has to be
                        // assigned before the entity is attached; reassigning the same value is
                        // still accepted.
                        throw new System.Exception(Entity.KeyPropertyChangeError);
                    }
                    this.RaisePropertyChanging("Id");
                    this._Id = value;
                    this.RaisePropertyChanged("Id");
                }
            }
        }
        
        private Guid _StaffMemberId;
        
        [DataMember()]
        [JsonProperty()]
        public Guid StaffMemberId
        {
            get
            {
                return this._StaffMemberId;
            }
            set
            {
                if ((this._StaffMemberId != value))
                {
                    if ((this.DomainContext != null))
                    {
                        // Same sequence as RecurringJobId, but the parents are StaffMemberEntity
                        // instances, and their collection is also named RecurringJobStaffMembers.
                        Entity __previousParent = (this.DomainContext.FindEntityByKey(typeof(StaffMemberEntity), this._StaffMemberId));
                        Entity __newParent = (this.DomainContext.FindEntityByKey(typeof(StaffMemberEntity), value));
                        this.RaisePropertyChanging("StaffMemberId");
                        this.RaisePropertyChanging("StaffMember");
                        if ((__previousParent != null))
                        {
                            __previousParent.RaisePropertyChanging("RecurringJobStaffMembers");
                        }
                        if ((__newParent != null))
                        {
                            __newParent.RaisePropertyChanging("RecurringJobStaffMembers");
                        }
                        this._StaffMemberId = value;
                        this.RaisePropertyChanged("StaffMemberId");
                        this.RaisePropertyChanged("StaffMember");
                        if ((__previousParent != null))
                        {
                            __previousParent.RaisePropertyChanged("RecurringJobStaffMembers");
                        }
                        if ((__newParent != null))
                        {
                            __newParent.RaisePropertyChanged("RecurringJobStaffMembers");
                        }
                    }
                    else
                    {
                        this.RaisePropertyChanging("StaffMemberId");
                        this.RaisePropertyChanging("StaffMember");
                        this._StaffMemberId = value;
                        this.RaisePropertyChanged("StaffMemberId");
                        this.RaisePropertyChanged("StaffMember");
                    }
                }
            }
        }

        /// <summary>
        /// Raises collection-changed for both owning parents from the current key values, using the
        /// context passed in and the collection name the key setters use.
        /// </summary>
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {
            this.RaiseParentCollectionChanged(context, this._RecurringJobId, typeof(RecurringJobEntity), "RecurringJobStaffMembers");
            this.RaiseParentCollectionChanged(context, this._StaffMemberId, typeof(StaffMemberEntity), "RecurringJobStaffMembers");
        }

		public RecurringJobEntity RecurringJob
		{
			get
			{
				// Returns null without a lookup when the entity is detached or the key is still
				// Guid.Empty, which is the value the setter writes for a null parent.
				if (((this.DomainContext == null) 
							|| (this.RecurringJobId == default(Guid))))
				{
					return null;
				}

				// Looked up on each read, so the result follows the current RecurringJobId;
				// nothing is cached here.
				return this.DomainContext.FindEntityByEntityKey<RecurringJobEntity>(new EntityKey(typeof(RecurringJobEntity), this.RecurringJobId));
			}
			set
			{
				if ((this.RecurringJob != value))
				{
					if ((value != null))
					{
						// A parent object can only be assigned when both entities share one
						// non-null DomainContext. Otherwise this throws, so a detached link has to
						// set RecurringJobId directly.
						if (((value.DomainContext == null) 
									|| ((this.DomainContext == null) 
									|| (value.DomainContext != this.DomainContext))))
						{
							throw new System.Exception(Entity.NavigationPropertyDomainContextError);
						}
						// Only the parent's key is kept; the cast needs the parent's Key to box a
						// Guid.
						this.RecurringJobId = ((Guid)(value.Key));
					}
					else
					{
						// Null clears the key to Guid.Empty, which the getter then reports as no
						// parent.
						this.RecurringJobId = default(Guid);
					}
					this.RaisePropertyChanged("RecurringJob");
				}
			}
		}

		public StaffMemberEntity StaffMember
		{
			get
			{
				if (((this.DomainContext == null) 
							|| (this.StaffMemberId == default(Guid))))
				{
					return null;
				}

				return this.DomainContext.FindEntityByEntityKey<StaffMemberEntity>(new EntityKey(typeof(StaffMemberEntity), this.StaffMemberId));
			}
			set
			{
				// Same rules as RecurringJob: the same-context check applies, the key is copied
				// from value.Key, and null clears the key to Guid.Empty.
				if ((this.StaffMember != value))
				{
					if ((value != null))
					{
						if (((value.DomainContext == null) 
									|| ((this.DomainContext == null) 
									|| (value.DomainContext != this.DomainContext))))
						{
							throw new System.Exception(Entity.NavigationPropertyDomainContextError);
						}
						this.StaffMemberId = ((Guid)(value.Key));
					}
					else
					{
						this.StaffMemberId = default(Guid);
					}
					this.RaisePropertyChanged("StaffMember");
				}
			}
		}
    }
}
