/*
 * Assigns one staff member to one task of a recurring job, holding Guid keys for the job, the task
 * and the staff member alongside its own Guid Id. While a DomainContext is set, each of the three
 * foreign key setters looks up the old and new parent. It then wraps the store in changing and
 * changed events on this entity, its matching navigation property and both parents'
 * RecurringJobTaskStaffMembers collections. The three navigation properties keep no references and
 * resolve their keys through the DomainContext on each read. The job and task keys are set
 * independently, and nothing here checks that the task belongs to the job.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;


namespace JalneTia
{
    public class RecurringJobTaskStaffMemberEntity : Entity
    {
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
                // An equal Guid causes no lookup and no events.
                if ((this._RecurringJobId != value))
                {
                    if ((this.DomainContext != null))
                    {
                        // Parents are looked up before the store, while the old key is still in
                        // the field; jobs not loaded in the context give null and are skipped.
                        Entity __previousParent = (this.DomainContext.FindEntityByKey(typeof(RecurringJobEntity), this._RecurringJobId));
                        Entity __newParent = (this.DomainContext.FindEntityByKey(typeof(RecurringJobEntity), value));
                        // Event order is this entity's key and RecurringJob, then the old job's
                        // collection, then the new job's; the changed events repeat that order
                        // after the store.
                        this.RaisePropertyChanging("RecurringJobId");
                        this.RaisePropertyChanging("RecurringJob");
                        if ((__previousParent != null))
                        {
                            __previousParent.RaisePropertyChanging("RecurringJobTaskStaffMembers");
                        }
                        if ((__newParent != null))
                        {
                            __newParent.RaisePropertyChanging("RecurringJobTaskStaffMembers");
                        }
                        this._RecurringJobId = value;
                        this.RaisePropertyChanged("RecurringJobId");
                        this.RaisePropertyChanged("RecurringJob");
                        if ((__previousParent != null))
                        {
                            __previousParent.RaisePropertyChanged("RecurringJobTaskStaffMembers");
                        }
                        if ((__newParent != null))
                        {
                            __newParent.RaisePropertyChanged("RecurringJobTaskStaffMembers");
                        }
                    }
                    else
                    {
                        // When detached, no parents can be found, so only this entity's key and
                        // navigation property are notified.
                        this.RaisePropertyChanging("RecurringJobId");
                        this.RaisePropertyChanging("RecurringJob");
                        this._RecurringJobId = value;
                        this.RaisePropertyChanged("RecurringJobId");
                        this.RaisePropertyChanged("RecurringJob");
                    }
                }
            }
        }
        
        private Guid _RecurringJobTaskId;
        
        [DataMember()]
        [JsonProperty()]
        public Guid RecurringJobTaskId
        {
            get
            {
                return this._RecurringJobTaskId;
            }
            set
            {
                // Same sequence as RecurringJobId, with RecurringJobTaskEntity parents. Example:
                // moving the link from task A to task B raises RecurringJobTaskStaffMembers
                // changing on A and B, stores B's key, then raises changed on A and B.
                // RecurringJobId is left as it was.
                if ((this._RecurringJobTaskId != value))
                {
                    if ((this.DomainContext != null))
                    {
                        Entity __previousParent = (this.DomainContext.FindEntityByKey(typeof(RecurringJobTaskEntity), this._RecurringJobTaskId));
                        Entity __newParent = (this.DomainContext.FindEntityByKey(typeof(RecurringJobTaskEntity), value));
                        this.RaisePropertyChanging("RecurringJobTaskId");
                        this.RaisePropertyChanging("RecurringJobTask");
                        if ((__previousParent != null))
                        {
                            __previousParent.RaisePropertyChanging("RecurringJobTaskStaffMembers");
                        }
                        if ((__newParent != null))
                        {
                            __newParent.RaisePropertyChanging("RecurringJobTaskStaffMembers");
                        }
                        this._RecurringJobTaskId = value;
                        this.RaisePropertyChanged("RecurringJobTaskId");
                        this.RaisePropertyChanged("RecurringJobTask");
                        if ((__previousParent != null))
                        {
                            __previousParent.RaisePropertyChanged("RecurringJobTaskStaffMembers");
                        }
                        if ((__newParent != null))
                        {
                            __newParent.RaisePropertyChanged("RecurringJobTaskStaffMembers");
                        }
                    }
                    else
                    {
                        // The detached path for the task key raises only local notifications.
                        this.RaisePropertyChanging("RecurringJobTaskId");
                        this.RaisePropertyChanging("RecurringJobTask");
                        this._RecurringJobTaskId = value;
                        this.RaisePropertyChanged("RecurringJobTaskId");
                        this.RaisePropertyChanged("RecurringJobTask");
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
                    // The Id is frozen once a DomainContext is set, and any change throws with
                    // Entity.KeyPropertyChangeError. The check runs only after the inequality
                    // test, so reassigning the same Id is accepted.
                    if ((this.DomainContext != null))
                    {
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
                        // Staff member parents are notified under the same collection name,
                        // RecurringJobTaskStaffMembers, as the job and task parents.
                        Entity __previousParent = (this.DomainContext.FindEntityByKey(typeof(StaffMemberEntity), this._StaffMemberId));
                        Entity __newParent = (this.DomainContext.FindEntityByKey(typeof(StaffMemberEntity), value));
                        this.RaisePropertyChanging("StaffMemberId");
                        this.RaisePropertyChanging("StaffMember");
                        if ((__previousParent != null))
                        {
                            __previousParent.RaisePropertyChanging("RecurringJobTaskStaffMembers");
                        }
                        if ((__newParent != null))
                        {
                            __newParent.RaisePropertyChanging("RecurringJobTaskStaffMembers");
                        }
                        this._StaffMemberId = value;
                        this.RaisePropertyChanged("StaffMemberId");
                        this.RaisePropertyChanged("StaffMember");
                        if ((__previousParent != null))
                        {
                            __previousParent.RaisePropertyChanged("RecurringJobTaskStaffMembers");
                        }
                        if ((__newParent != null))
                        {
                            __newParent.RaisePropertyChanged("RecurringJobTaskStaffMembers");
                        }
                    }
                    else
                    {
                        // When detached, no staff member lookup is made and only this entity's
                        // properties are notified.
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
        /// Notifies all three owners, each from its current key, under the one collection name
        /// RecurringJobTaskStaffMembers that the key setters also use.
        /// </summary>
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {
            this.RaiseParentCollectionChanged(context, this._RecurringJobId, typeof(RecurringJobEntity), "RecurringJobTaskStaffMembers");
            this.RaiseParentCollectionChanged(context, this._RecurringJobTaskId, typeof(RecurringJobTaskEntity), "RecurringJobTaskStaffMembers");
            this.RaiseParentCollectionChanged(context, this._StaffMemberId, typeof(StaffMemberEntity), "RecurringJobTaskStaffMembers");
        }

		public RecurringJobEntity RecurringJob
		{
			get
			{
				// Null when detached or when RecurringJobId is Guid.Empty, without a lookup.
				if (((this.DomainContext == null) 
							|| (this.RecurringJobId == default(Guid))))
				{
					return null;
				}

				return this.DomainContext.FindEntityByEntityKey<RecurringJobEntity>(new EntityKey(typeof(RecurringJobEntity), this.RecurringJobId));
			}
			set
			{
				if ((this.RecurringJob != value))
				{
					if ((value != null))
					{
						// Both entities must share one non-null DomainContext; a detached link can
						// still be wired by setting RecurringJobId itself.
						if (((value.DomainContext == null) 
									|| ((this.DomainContext == null) 
									|| (value.DomainContext != this.DomainContext))))
						{
							throw new System.Exception(Entity.NavigationPropertyDomainContextError);
						}
						// Only the key is stored; the job's Key must box a Guid.
						this.RecurringJobId = ((Guid)(value.Key));
					}
					else
					{
						this.RecurringJobId = default(Guid);
					}
					this.RaisePropertyChanged("RecurringJob");
				}
			}
		}

		public RecurringJobTaskEntity RecurringJobTask
		{
			get
			{
				// Null when detached or when RecurringJobTaskId is Guid.Empty.
				if (((this.DomainContext == null) 
							|| (this.RecurringJobTaskId == default(Guid))))
				{
					return null;
				}

				// Resolved on every read. RecurringJobTaskEntity.RecurringJobTaskStaffMembers
				// works in the other direction by scanning all links for this task key.
				return this.DomainContext.FindEntityByEntityKey<RecurringJobTaskEntity>(new EntityKey(typeof(RecurringJobTaskEntity), this.RecurringJobTaskId));
			}
			set
			{
				if ((this.RecurringJobTask != value))
				{
					if ((value != null))
					{
						// Same context rule as RecurringJob. On failure it throws
						// NavigationPropertyDomainContextError before the key is touched.
						if (((value.DomainContext == null) 
									|| ((this.DomainContext == null) 
									|| (value.DomainContext != this.DomainContext))))
						{
							throw new System.Exception(Entity.NavigationPropertyDomainContextError);
						}
						this.RecurringJobTaskId = ((Guid)(value.Key));
					}
					else
					{
						// Null clears only the task key to Guid.Empty and leaves RecurringJobId
						// and StaffMemberId untouched.
						this.RecurringJobTaskId = default(Guid);
					}
					this.RaisePropertyChanged("RecurringJobTask");
				}
			}
		}

		public StaffMemberEntity StaffMember
		{
			get
			{
				// Null when detached or when StaffMemberId is Guid.Empty.
				if (((this.DomainContext == null) 
							|| (this.StaffMemberId == default(Guid))))
				{
					return null;
				}

				return this.DomainContext.FindEntityByEntityKey<StaffMemberEntity>(new EntityKey(typeof(StaffMemberEntity), this.StaffMemberId));
			}
			set
			{
				if ((this.StaffMember != value))
				{
					if ((value != null))
					{
						// Same-context rule: a StaffMemberEntity from another context, or with
						// none, is refused.
						if (((value.DomainContext == null) 
									|| ((this.DomainContext == null) 
									|| (value.DomainContext != this.DomainContext))))
						{
							throw new System.Exception(Entity.NavigationPropertyDomainContextError);
						}
						// The staff member's Key must box a Guid for this cast to succeed.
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
