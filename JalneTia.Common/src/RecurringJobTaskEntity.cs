/*
 * Holds one task of a recurring job: its Guid Id, the Guid of the owning job, display text, an
 * optional due-date offset in days, an optional estimated cost and a sort position. Every setter
 * raises changing and changed only on a real change. When a DomainContext is set, the
 * RecurringJobId setter also notifies the old and new jobs' RecurringJobTasks collections.
 * RecurringJob resolves the owning job through the DomainContext on each read.
 * RecurringJobTaskStaffMembers gathers the staff links whose RecurringJobTaskId equals this Id.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;


namespace JalneTia
{
    public class RecurringJobTaskEntity : Entity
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
                if ((this._RecurringJobId != value))
                {
                    if ((this.DomainContext != null))
                    {
                        // Old and new parent jobs are found before the store, since the old key is
                        // overwritten below; a job not loaded in the context gives null and is
                        // skipped.
                        Entity __previousParent = (this.DomainContext.FindEntityByKey(typeof(RecurringJobEntity), this._RecurringJobId));
                        Entity __newParent = (this.DomainContext.FindEntityByKey(typeof(RecurringJobEntity), value));
                        // Changing events for this entity and both parents come before the store
                        // and changed events after it. A listener on the old job's
                        // RecurringJobTasks sees the task leave, and one on the new job's sees it
                        // arrive.
                        this.RaisePropertyChanging("RecurringJobId");
                        this.RaisePropertyChanging("RecurringJob");
                        if ((__previousParent != null))
                        {
                            __previousParent.RaisePropertyChanging("RecurringJobTasks");
                        }
                        if ((__newParent != null))
                        {
                            __newParent.RaisePropertyChanging("RecurringJobTasks");
                        }
                        this._RecurringJobId = value;
                        this.RaisePropertyChanged("RecurringJobId");
                        this.RaisePropertyChanged("RecurringJob");
                        if ((__previousParent != null))
                        {
                            __previousParent.RaisePropertyChanged("RecurringJobTasks");
                        }
                        if ((__newParent != null))
                        {
                            __newParent.RaisePropertyChanged("RecurringJobTasks");
                        }
                    }
                    else
                    {
                        // When detached, only this entity's own two properties are notified.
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
                    // The key is frozen once a DomainContext is set; a change then throws with
                    // Entity.KeyPropertyChangeError.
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
        
        private string _DisplayName;
        
        [DataMember()]
        [JsonProperty()]
        public string DisplayName
        {
            get
            {
                return this._DisplayName;
            }
            set
            {
                // String inequality compares text, not references, so assigning an equal string
                // raises nothing.
                if ((this._DisplayName != value))
                {
                    this.RaisePropertyChanging("DisplayName");
                    this._DisplayName = value;
                    this.RaisePropertyChanged("DisplayName");
                }
            }
        }
        
        private string _Description;
        
        [DataMember()]
        [JsonProperty()]
        public string Description
        {
            get
            {
                return this._Description;
            }
            set
            {
                if ((this._Description != value))
                {
                    this.RaisePropertyChanging("Description");
                    this._Description = value;
                    this.RaisePropertyChanged("Description");
                }
            }
        }
        
        private Nullable<int> _DueDateDays;
        
        [DataMember()]
        [JsonProperty()]
        public Nullable<int> DueDateDays
        {
            get
            {
                return this._DueDateDays;
            }
            set
            {
                // The lifted comparison treats null and a number as different, so going from null
                // to 0 raises events, while going from 5 to 5 does not.
                if ((this._DueDateDays != value))
                {
                    this.RaisePropertyChanging("DueDateDays");
                    this._DueDateDays = value;
                    this.RaisePropertyChanged("DueDateDays");
                }
            }
        }
        
        private Nullable<decimal> _EstimatedCost;
        
        [DataMember()]
        [JsonProperty()]
        public Nullable<decimal> EstimatedCost
        {
            get
            {
                return this._EstimatedCost;
            }
            set
            {
                // Decimal equality ignores trailing zeros. With 1.0 stored, assigning 1.00 counts
                // as no change, and the stored value keeps its old scale.
                if ((this._EstimatedCost != value))
                {
                    this.RaisePropertyChanging("EstimatedCost");
                    this._EstimatedCost = value;
                    this.RaisePropertyChanged("EstimatedCost");
                }
            }
        }
        
        /// <summary>
        /// Only stored and notified here; nothing in this class orders tasks by it.
        /// </summary>
        private int _SortOrder;
        
        [DataMember()]
        [JsonProperty()]
        public int SortOrder
        {
            get
            {
                return this._SortOrder;
            }
            set
            {
                if ((this._SortOrder != value))
                {
                    this.RaisePropertyChanging("SortOrder");
                    this._SortOrder = value;
                    this.RaisePropertyChanged("SortOrder");
                }
            }
        }

        /// <summary>
        /// A task has one parent, so only the owning job's RecurringJobTasks is notified, using the
        /// current key.
        /// </summary>
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {
            this.RaiseParentCollectionChanged(context, this._RecurringJobId, typeof(RecurringJobEntity), "RecurringJobTasks");
        }

		public RecurringJobEntity RecurringJob
		{
			get
			{
				// Null when detached or when RecurringJobId is still Guid.Empty.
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
						// The job must belong to the same non-null DomainContext as this task;
						// otherwise this throws NavigationPropertyDomainContextError.
						if (((value.DomainContext == null) 
									|| ((this.DomainContext == null) 
									|| (value.DomainContext != this.DomainContext))))
						{
							throw new System.Exception(Entity.NavigationPropertyDomainContextError);
						}
						// Copies the job's key, which must box a Guid.
						this.RecurringJobId = ((Guid)(value.Key));
					}
					else
					{
						// Null clears the key to Guid.Empty.
						this.RecurringJobId = default(Guid);
					}
					this.RaisePropertyChanged("RecurringJob");
				}
			}
		}

		/// <summary>
		/// Builds a new list on every read by scanning the whole RecurringJobTaskStaffMemberEntity
		/// set. The cost grows with all links in the context, and the returned list is a snapshot
		/// that later changes do not update.
		/// </summary>
		public System.Collections.Generic.IEnumerable<RecurringJobTaskStaffMemberEntity> RecurringJobTaskStaffMembers
		{
			get
			{
				System.Collections.Generic.List<RecurringJobTaskStaffMemberEntity> result = new System.Collections.Generic.List<RecurringJobTaskStaffMemberEntity>();
				// Requires the task to be attached, because DomainContext is used here without a
				// null check.
				foreach (RecurringJobTaskStaffMemberEntity e in this.DomainContext.GetEntitySet<RecurringJobTaskStaffMemberEntity>())
				{
					// Matches on RecurringJobTaskId alone; the link's RecurringJobId is not
					// compared.
					if ((e.RecurringJobTaskId != ((Guid)(this.Key))))
					{
						continue;
					}
					result.Add(e);
				}
				return result;
			}
		}
    }
}
