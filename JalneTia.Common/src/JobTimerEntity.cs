/*
 * Holds one work timer, running or paused, and keeps its links to a job, a job task, a staff
 * member and a work type in step with change notifications on the timer and on those parents. Each
 * key setter first looks up the old and new parent in the attached DomainContext. It then raises
 * the changing events, writes the field and raises the changed events, so listeners always get a
 * matching before and after pair. The navigation properties find their parents from those keys on
 * each read, and they write back only through the key setters. Changing the staff member copies
 * that member's work type onto the timer, and pausing refreshes the job's list of running timers.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Mellatra.Core;
using Newtonsoft.Json;

namespace JalneTia
{
    /// <summary>
    /// Foreign keys are kept as plain Guid fields and parent entities are never cached here.
    /// Parents are only looked up through the DomainContext when asked for, so a timer with no
    /// context returns null for every navigation property.
    /// </summary>
    public class JobTimerEntity : Entity
    {
        /// <summary>
        /// Nullable because a timer need not belong to a job task. Null here makes JobTask return
        /// null, while the other keys use Guid.Empty to mean no parent.
        /// </summary>
        private System.Nullable<System.Guid> _JobTaskId;
        private System.Guid _Id;
        private System.DateTime _StartTime;
        private string _Notes;
        private bool _IsPaused;
        private System.Guid _JobId;
        private System.Guid _StaffMemberId;
        private System.Guid _WorkTypeId;
        
        /// <summary>
        /// Returns Id boxed. The navigation setters below unbox a parent's Key with a Guid cast,
        /// which throws if that key is not a Guid.
        /// </summary>
        public override object Key
        {
            get
            {
                return Id;
            }
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.Guid> JobTaskId
        {
            get
            {
                return this._JobTaskId;
            }
            set
            {
                // Equal values return at once, so assigning the same task again raises no events.
                if ((this._JobTaskId != value))
                {
                    // Both parents are looked up before the field is overwritten, because
                    // afterwards the old key is gone. With no DomainContext both are null, and
                    // only this timer's own events fire.
                    Entity oldParent = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(JobTaskEntity), this._JobTaskId);
                    Entity newParent = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(JobTaskEntity), value);
                    // JobTask is announced with JobTaskId because its getter is derived from that
                    // key. Moving the timer from task A to task B notifies the JobTimers list of
                    // both A and B, with both changing events raised before the write and both
                    // changed events after it.
                    this.RaisePropertyChanging("JobTaskId");
                    this.RaisePropertyChanging("JobTask");
                    oldParent?.RaisePropertyChanging("JobTimers");
                    newParent?.RaisePropertyChanging("JobTimers");
                    this._JobTaskId = value;
                    this.RaisePropertyChanged("JobTaskId");
                    this.RaisePropertyChanged("JobTask");
                    oldParent?.RaisePropertyChanged("JobTimers");
                    if (newParent != null) { newParent.RaisePropertyChanged("JobTimers"); }
					
                }
            }
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                // The key cannot change once the timer is attached to a DomainContext, because
                // lookups such as FindEntityByKey use it. Set Id before attaching; setting the
                // same value again never throws.
                if ((this._Id != value))
                {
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
        
        [Newtonsoft.Json.JsonPropertyAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime StartTime
        {
            get
            {
                return this._StartTime;
            }
            set
            {
                if ((this._StartTime != value))
                {
                    this.RaisePropertyChanging("StartTime");
                    this._StartTime = value;
                    this.RaisePropertyChanged("StartTime");
                }
            }
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Notes
        {
            get
            {
                return this._Notes;
            }
            set
            {
                // String inequality compares values, so changing null to an empty string still
                // counts as a change and raises both events.
                if ((this._Notes != value))
                {
                    this.RaisePropertyChanging("Notes");
                    this._Notes = value;
                    this.RaisePropertyChanged("Notes");
                }
            }
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsPaused
        {
            get
            {
                return this._IsPaused;
            }
            set
            {
                if ((this._IsPaused != value))
                {
                    this.RaisePropertyChanging("IsPaused");
                    this._IsPaused = value;
                    this.RaisePropertyChanged("IsPaused");
                    // Runs after PropertyChanged, so the pause flag already holds its new value
                    // when the job's running-timer list is refreshed.
                    this.OnIsPausedChanged();
                }
            }
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid JobId
        {
            get
            {
                return this._JobId;
            }
            set
            {
                if ((this._JobId != value))
                {
                    // Same lookup-before-write pattern as JobTaskId, here against JobEntity.
                    Entity oldParent = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(JobEntity), this._JobId);
                    Entity newParent = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(JobEntity), value);
                    this.RaisePropertyChanging("JobId");
                    this.RaisePropertyChanging("Job");
                    oldParent?.RaisePropertyChanging("JobTimers");
                    // A job also exposes JobTimersRunningForCurrentStaffMember. Moving a timer
                    // between jobs therefore notifies that list, as well as JobTimers, on both the
                    // old job and the new one.
                    oldParent?.RaisePropertyChanging("JobTimersRunningForCurrentStaffMember");
                    newParent?.RaisePropertyChanging("JobTimers");
                    newParent?.RaisePropertyChanging("JobTimersRunningForCurrentStaffMember");
                    this._JobId = value;
                    this.RaisePropertyChanged("JobId");
                    this.RaisePropertyChanged("Job");
                    oldParent?.RaisePropertyChanged("JobTimers");
                    oldParent?.RaisePropertyChanged("JobTimersRunningForCurrentStaffMember");
                    newParent?.RaisePropertyChanged("JobTimers");
                    if (newParent != null) { newParent.RaisePropertyChanged("JobTimersRunningForCurrentStaffMember"); }
					
                }
            }
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid StaffMemberId
        {
            get
            {
                return this._StaffMemberId;
            }
            set
            {
                if ((this._StaffMemberId != value))
                {
                    Entity oldParent = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(StaffMemberEntity), this._StaffMemberId);
                    Entity newParent = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(StaffMemberEntity), value);
                    this.RaisePropertyChanging("StaffMemberId");
                    this.RaisePropertyChanging("StaffMember");
                    oldParent?.RaisePropertyChanging("JobTimers");
                    newParent?.RaisePropertyChanging("JobTimers");
                    this._StaffMemberId = value;
                    this.RaisePropertyChanged("StaffMemberId");
                    this.RaisePropertyChanged("StaffMember");
                    oldParent?.RaisePropertyChanged("JobTimers");
                    newParent?.RaisePropertyChanged("JobTimers");
                    // Called last, after every staff-member notification. It can then run the
                    // WorkTypeId setter, so listeners may see a WorkTypeId change nested right
                    // after a StaffMemberId change.
                    this.OnStaffMemberChanged();
                }
            }
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid WorkTypeId
        {
            get
            {
                return this._WorkTypeId;
            }
            set
            {
                if ((this._WorkTypeId != value))
                {
                    Entity oldParent = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(WorkTypeEntity), this._WorkTypeId);
                    Entity newParent = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(WorkTypeEntity), value);
                    this.RaisePropertyChanging("WorkTypeId");
                    this.RaisePropertyChanging("WorkType");
                    oldParent?.RaisePropertyChanging("JobTimers");
                    newParent?.RaisePropertyChanging("JobTimers");
                    this._WorkTypeId = value;
                    this.RaisePropertyChanged("WorkTypeId");
                    this.RaisePropertyChanged("WorkType");
                    oldParent?.RaisePropertyChanged("JobTimers");
                    if (newParent != null) { newParent.RaisePropertyChanged("JobTimers"); }
					
                }
            }
        }
        
        /// <summary>
        /// Looked up on every read. It is null when detached or when JobId is Guid.Empty; otherwise
        /// it is whatever the context holds for that key.
        /// </summary>
        public JobEntity Job
        {
            get
            {
                if ((this.DomainContext == null) 
                            || (this.JobId == default(System.Guid)))
                {
                    return null;
                }
                return this.DomainContext.FindEntityByEntityKey<JobEntity>(new EntityKey(typeof(JobEntity), this.JobId));
            }
            set
            {
                // Compares against the parent the getter finds now, so assigning the same entity
                // again does nothing.
                if ((this.Job != value))
                {
                    if ((value != null))
                    {
                        // A non-null parent is accepted only when it and this timer share the same
                        // DomainContext. Otherwise an exception is thrown before any key changes.
                        if (((value.DomainContext == null) 
                                    || ((this.DomainContext == null) 
                                    || (value.DomainContext != this.DomainContext))))
                        {
                            throw new System.Exception(Entity.NavigationPropertyDomainContextError);
                        }
                        // The JobId setter raises the JobId, Job and parent-list events; Job is
                        // then raised once more below.
                        this.JobId = ((System.Guid)(value.Key));
                    }
                    else
                    {
                        // Clearing writes Guid.Empty, which the getter reads as no job.
                        this.JobId = default(System.Guid);
                    }
                    this.RaisePropertyChanged("Job");
                }
            }
        }
        
        public WorkTypeEntity WorkType
        {
            get
            {
                if ((this.DomainContext == null) 
                            || (this.WorkTypeId == default(System.Guid)))
                {
                    return null;
                }
                return this.DomainContext.FindEntityByEntityKey<WorkTypeEntity>(new EntityKey(typeof(WorkTypeEntity), this.WorkTypeId));
            }
            set
            {
                if ((this.WorkType != value))
                {
                    if ((value != null))
                    {
                        if (((value.DomainContext == null) 
                                    || ((this.DomainContext == null) 
                                    || (value.DomainContext != this.DomainContext))))
                        {
                            throw new System.Exception(Entity.NavigationPropertyDomainContextError);
                        }
                        // Going through WorkTypeId means the old and new work types both get
                        // JobTimers notifications.
                        this.WorkTypeId = ((System.Guid)(value.Key));
                    }
                    else
                    {
                        this.WorkTypeId = default(System.Guid);
                    }
                    this.RaisePropertyChanged("WorkType");
                }
            }
        }
        
        public StaffMemberEntity StaffMember
        {
            get
            {
                if ((this.DomainContext == null) 
                            || (this.StaffMemberId == default(System.Guid)))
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
                        if (((value.DomainContext == null) 
                                    || ((this.DomainContext == null) 
                                    || (value.DomainContext != this.DomainContext))))
                        {
                            throw new System.Exception(Entity.NavigationPropertyDomainContextError);
                        }
                        // Going through StaffMemberId also runs OnStaffMemberChanged, so assigning
                        // a staff member here can replace the timer's work type.
                        this.StaffMemberId = ((System.Guid)(value.Key));
                    }
                    else
                    {
                        this.StaffMemberId = default(System.Guid);
                    }
                    this.RaisePropertyChanged("StaffMember");
                }
            }
        }
        
        public JobTaskEntity JobTask
        {
            get
            {
                // Unlike the other navigation getters, this one tests HasValue rather than
                // comparing with Guid.Empty, because the key is nullable.
                if ((this.DomainContext == null) 
                            || (this.JobTaskId.HasValue == false))
                {
                    return null;
                }
                return this.DomainContext.FindEntityByEntityKey<JobTaskEntity>(new EntityKey(typeof(JobTaskEntity), this.JobTaskId));
            }
            set
            {
                if ((this.JobTask != value))
                {
                    if ((value != null))
                    {
                        if (((value.DomainContext == null) 
                                    || ((this.DomainContext == null) 
                                    || (value.DomainContext != this.DomainContext))))
                        {
                            throw new System.Exception(Entity.NavigationPropertyDomainContextError);
                        }
                        this.JobTaskId = ((System.Nullable<System.Guid>)(value.Key));
                    }
                    else
                    {
                        // Clearing sets JobTaskId to null rather than to Guid.Empty.
                        this.JobTaskId = default(System.Nullable<System.Guid>);
                    }
                    this.RaisePropertyChanged("JobTask");
                }
            }
        }

        /// <summary>
        /// Raises a collection change on each parent that this timer's current key fields point at,
        /// one call per parent list. JobEntity gets two calls because both of its timer lists
        /// depend on this timer. The context arrives as a parameter instead of being read from
        /// DomainContext.
        /// </summary>
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {
            this.RaiseParentCollectionChanged(context, this._JobTaskId, typeof(JobTaskEntity), "JobTimers");
            this.RaiseParentCollectionChanged(context, this._JobId, typeof(JobEntity), "JobTimers");
            this.RaiseParentCollectionChanged(context, this._JobId, typeof(JobEntity), "JobTimersRunningForCurrentStaffMember");
            this.RaiseParentCollectionChanged(context, this._StaffMemberId, typeof(StaffMemberEntity), "JobTimers");
            this.RaiseParentCollectionChanged(context, this._WorkTypeId, typeof(WorkTypeEntity), "JobTimers");
        }

        private void OnIsPausedChanged()
        {
            // A detached timer has no job list to refresh, so nothing is raised.
            if (this.DomainContext == null) { return; }

            // NOTE:
            // A change of this value affects which entities Job.JobTimersRunningForCurrentStaffMember returns
            this.RaiseParentCollectionChanged(this.DomainContext, this._JobId, typeof(JobEntity), "JobTimersRunningForCurrentStaffMember");
        }

		/// <summary>
		/// Copies the staff member's work type onto this timer. It returns unchanged when
		/// StaffMember is null: when detached, when StaffMemberId is Guid.Empty, or when the
		/// context holds no such member.
		/// </summary>
		private void OnStaffMemberChanged()
		{
            if (this.StaffMember == null) { return; }

		    if (this.StaffMember == null) { return; }

		    // Assigns through the WorkType setter, so the same-context check applies and the
		    // WorkTypeId notifications fire. A null work type clears WorkTypeId to Guid.Empty.
		    this.WorkType = this.StaffMember.WorkType;
		}
        
    }

	/// <summary>
	/// Pairs the current and the original state of one timer. The typed properties hold the values,
	/// and the interface members below expose them as plain Entity.
	/// </summary>
	public class JobTimerEntityChangeSet : IEntityChangeSet
    {
	    public JobTimerEntity CurrentEntity { get; set; }
        
	    public JobTimerEntity OriginalEntity { get; set; }
        
	    Entity IEntityChangeSet.CurrentEntity
        {
            get
            {
                return CurrentEntity;
            }
            set
            {
                // Casts to JobTimerEntity, so assigning any other Entity type through the
                // interface throws InvalidCastException; null passes through unchanged.
                CurrentEntity = (JobTimerEntity)value;
            }
        }
        
	    Entity IEntityChangeSet.OriginalEntity
        {
            get
            {
                return OriginalEntity;
            }
            set
            {
                OriginalEntity = (JobTimerEntity)value;
            }
        }
        
    }

}
