/*
 * Defines a lookup entity keyed by a Guid, with a description, a sort order and an archive flag,
 * plus a change-set type that pairs its current and original copies. Each property setter does
 * nothing when the value is unchanged; otherwise it raises a changing notification, stores the
 * value, then raises a changed notification. The Id can change only while the entity has no
 * DomainContext. The Jobs, RecurringJobs and JobTemplates properties find related rows by
 * filtering the attached context's entity sets on JobType2Id.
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
    /// <summary>
    /// A second job type list with its own description, sort order and archive flag. Jobs and
    /// recurring jobs point to it through JobType2Id.
    /// </summary>
    public class JobType2Entity : Entity
    {
        /// <summary>
        /// Stays Guid.Empty until Id is assigned.
        /// </summary>
        private System.Guid _Id;
        private string _Description;
        private int _SortOrder;
        private bool _IsArchived;
        
        /// <summary>
        /// Returns Id boxed as object; the child collection getters unbox it back to a nullable
        /// Guid for their comparisons.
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
        public System.Guid Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                // Assigning the value already held skips everything below, including the
                // attachment check, so re-setting the same Id on an attached entity does not
                // throw.
                if ((this._Id != value))
                {
                    // Once the entity belongs to a DomainContext, any change to a different Id
                    // throws instead of being stored.
                    if ((this.DomainContext != null))
                    {
                        throw new System.Exception(Entity.KeyPropertyChangeError);
                    }
                    // Changing is raised before the field is written, so its handlers still read
                    // the old value; Changed follows the write, so its handlers read the new one.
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
                // The string overload of != compares contents, so assigning equal text raises
                // nothing, while going from null to an empty string counts as a change.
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
        /// Scans the whole JobEntity set on every read and returns a new list. This needs a
        /// DomainContext, and a detached entity throws here.
        /// </summary>
        public System.Collections.Generic.IEnumerable<JobEntity> Jobs
        {
            get
            {
                // A new list is built on each read, so a caller may modify the result without
                // touching the context's set, but every read costs a full scan.
                List<JobEntity> _results = new System.Collections.Generic.List<JobEntity>();
                foreach (JobEntity child in this.DomainContext.GetEntitySet<JobEntity>())
                {
                    // The key is boxed as a Guid and then unboxed to a nullable Guid, so the
                    // comparison is between two Guid? values. Children whose id is null never
                    // match.
                    if ((child.JobType2Id == (System.Nullable<System.Guid>)this.Key))
                    {
                        _results.Add(child);
                    }
                }
                return _results;
            }
        }
        
        public System.Collections.Generic.IEnumerable<RecurringJobEntity> RecurringJobs
        {
            get
            {
                List<RecurringJobEntity> _results = new System.Collections.Generic.List<RecurringJobEntity>();
                // Follows the same pattern as Jobs: every RecurringJobEntity in the context is
                // tested, those with a null JobType2Id never match, and a null DomainContext fails
                // here.
                foreach (RecurringJobEntity child in this.DomainContext.GetEntitySet<RecurringJobEntity>())
                {
                    if ((child.JobType2Id == (System.Nullable<System.Guid>)this.Key))
                    {
                        _results.Add(child);
                    }
                }
                return _results;
            }
        }
        
        public System.Collections.Generic.IEnumerable<JobTemplateEntity> JobTemplates
        {
            get
            {
                List<JobTemplateEntity> _results = new System.Collections.Generic.List<JobTemplateEntity>();
                // Follows the same scan-and-filter pattern over the JobTemplateEntity set.
                foreach (JobTemplateEntity child in this.DomainContext.GetEntitySet<JobTemplateEntity>())
                {
                    if ((child.JobType2Id == (System.Nullable<System.Guid>)this.Key))
                    {
                        _results.Add(child);
                    }
                }
                return _results;
            }
        }

        /// <summary>
        /// Has no foreign keys, so there is no parent collection to notify.
        /// </summary>
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {
        }
        
    }

	/// <summary>
	/// Holds the current and original state for syncing. The casts throw if a different entity type
	/// is assigned through the interface.
	/// </summary>
	public class JobType2EntityChangeSet : IEntityChangeSet
    {
	    public JobType2Entity CurrentEntity { get; set; }
        
	    public JobType2Entity OriginalEntity { get; set; }
        
	    /// <summary>
	    /// This explicit implementation lets code that holds only the interface reach the typed
	    /// CurrentEntity, so both views read and write one stored value.
	    /// </summary>
	    Entity IEntityChangeSet.CurrentEntity
        {
            get
            {
                return CurrentEntity;
            }
            set
            {
                // A null value passes the cast, so assigning null through the interface clears
                // CurrentEntity.
                CurrentEntity = (JobType2Entity)value;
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
                // Like the current entity setter, this stores through the typed property, so the
                // typed and interface views stay the same.
                OriginalEntity = (JobType2Entity)value;
            }
        }
        
    }

}
