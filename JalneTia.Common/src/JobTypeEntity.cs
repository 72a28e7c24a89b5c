/*
 * Describes a job type with a description, a sort order and an archive flag, and lists the
 * recurring jobs, jobs and job templates that point to it. These child lists are not stored. Each
 * read scans the whole matching entity set in the DomainContext and keeps the rows whose JobTypeId
 * equals this type's Id. A job type holds no foreign keys, so it raises no parent-list
 * notifications of its own.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Collections.Generic;
using Mellatra.Core;
using Newtonsoft.Json;

namespace JalneTia
{
	public class JobTypeEntity : Entity
    {
        private System.Guid _Id;
        private string _Description;
        private int _SortOrder;
        private bool _IsArchived;
        
        public override object Key
        {
            get
            {
                // Returns Id boxed. The child filters below unbox it as Guid? to compare with each
                // child's JobTypeId.
                return Id;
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
                if ((this._Id != value))
                {
                    // Id is fixed once the job type is attached to a DomainContext, because
                    // lookups by key depend on it. Assign it before attaching.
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
        
        [Newtonsoft.Json.JsonPropertyAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [Newtonsoft.Json.JsonPropertyAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsArchived
        {
            get
            {
                return this._IsArchived;
            }
            set
            {
                if ((this._IsArchived != value))
                {
                    this.RaisePropertyChanging("IsArchived");
                    this._IsArchived = value;
                    this.RaisePropertyChanged("IsArchived");
                }
            }
        }
        
        /// <summary>
        /// Builds a new list on each read, so the cost grows with the size of the
        /// RecurringJobEntity set. A list already returned does not reflect later changes.
        /// DomainContext is read with no null check, so the job type must be attached first.
        /// </summary>
        public System.Collections.Generic.IEnumerable<RecurringJobEntity> RecurringJobs
        {
            get
            {
                List<RecurringJobEntity> _results = new System.Collections.Generic.List<RecurringJobEntity>();
                foreach (RecurringJobEntity child in this.DomainContext.GetEntitySet<RecurringJobEntity>())
                {
                    // A child whose JobTypeId is null never matches, because this type's Id always
                    // has a value.
                    if ((child.JobTypeId == (System.Nullable<System.Guid>)this.Key))
                    {
                        _results.Add(child);
                    }
                }
                return _results;
            }
        }
        
        /// <summary>
        /// The same full scan and filter as RecurringJobs, over the JobEntity set.
        /// </summary>
        public System.Collections.Generic.IEnumerable<JobEntity> Jobs
        {
            get
            {
                List<JobEntity> _results = new System.Collections.Generic.List<JobEntity>();
                foreach (JobEntity child in this.DomainContext.GetEntitySet<JobEntity>())
                {
                    if ((child.JobTypeId == (System.Nullable<System.Guid>)this.Key))
                    {
                        _results.Add(child);
                    }
                }
                return _results;
            }
        }
        
        /// <summary>
        /// The same full scan and filter as RecurringJobs, over the JobTemplateEntity set.
        /// </summary>
        public System.Collections.Generic.IEnumerable<JobTemplateEntity> JobTemplates
        {
            get
            {
                List<JobTemplateEntity> _results = new System.Collections.Generic.List<JobTemplateEntity>();
                foreach (JobTemplateEntity child in this.DomainContext.GetEntitySet<JobTemplateEntity>())
                {
                    if ((child.JobTypeId == (System.Nullable<System.Guid>)this.Key))
                    {
                        _results.Add(child);
                    }
                }
                return _results;
            }
        }

        /// <summary>
        /// Left empty because a job type has no foreign keys, so no parent list needs notifying.
        /// </summary>
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {
        }
        
    }

	/// <summary>
	/// Pairs the current and the original state of one job type for change tracking.
	/// </summary>
	public class JobTypeEntityChangeSet : IEntityChangeSet
    {
	    public JobTypeEntity CurrentEntity { get; set; }
        
	    public JobTypeEntity OriginalEntity { get; set; }
        
	    Entity IEntityChangeSet.CurrentEntity
        {
            get
            {
                return CurrentEntity;
            }
            set
            {
                // Casts to JobTypeEntity, so assigning any other Entity type through the interface
                // throws InvalidCastException.
                CurrentEntity = (JobTypeEntity)value;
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
                OriginalEntity = (JobTypeEntity)value;
            }
        }
        
    }

}
