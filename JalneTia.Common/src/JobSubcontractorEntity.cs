/*
 * Defines a change-tracked link between a job and a notification address, keyed by a Guid, plus
 * the change set that carries it to and from the server. Its JobId foreign key and the Job
 * navigation property are two views of one value: Job is looked up from JobId on each read, and
 * setting Job writes JobId. Changing JobId also tells the old and new JobEntity, found by key in
 * the shared DomainContext, that their JobSubcontractors property is changing. Simple properties
 * follow the usual compare, raise changing, store, raise changed pattern inherited from Entity.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;

namespace JalneTia
{
    // Entity Type that represents the JobSubcontractor DomainService entity

    public class JobSubcontractorEntity : Entity
    {
        private Guid _id;
        private Guid _jobId;
        private string _notificationAddress;
        private int _notificationAddressType;
        private bool _autoAdded;

        #region Primitive Properties

        /// <summary>
        /// Gets the unique identifier for this JobSubcontractorEntity instance
        /// </summary>
        public override object Key
        {
            get
            {
                return this.Id;
            }
        }
        
        [DataMember]
        [JsonProperty]
        public Guid Id
        {
            get
            {
                return this._id;
            }

            set
            {
                if (this._id != value)
                {
                    // As with the key of JobStatusEntity, Id cannot change once the entity is
                    // attached to a DomainContext.
                    if (this.DomainContext != null)
                    {
                        throw new Exception(Entity.KeyPropertyChangeError);
                    }

                    this.RaisePropertyChanging("Id");
                    this._id = value;
                    this.RaisePropertyChanged("Id");                  
                }
            }
        }

        [DataMember]
        [JsonProperty]
        public Guid JobId
        {
            get
            {
                return this._jobId;
            }

            set
            {
                if (this._jobId != value)
                {
                    // Both owners are found before the write, using the old and the new key; when
                    // detached, both are null and only this entity's own events fire.
                    Entity otherKeyOwner = (this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(JobEntity), this._jobId));
                    Entity otherNewKeyOwner = (this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(JobEntity), value));
                    const string otherPropertyName = "JobSubcontractors";
                    
                    this.RaisePropertyChanging("JobId");
                    // Job is announced together with JobId because the Job getter derives its
                    // value from JobId.
                    this.RaisePropertyChanging("Job");

                    if (otherKeyOwner != null)
                    {
                        otherKeyOwner.RaisePropertyChanging(otherPropertyName);
                    }

                    if (otherNewKeyOwner != null)
                    {
                        otherNewKeyOwner.RaisePropertyChanging(otherPropertyName);
                    }
                    
                    // Example: moving from job A to job B raises changing on this JobId, this Job,
                    // A and B, then changed in the same order after the write.
                    this._jobId = value;
                    this.RaisePropertyChanged("JobId");
                    this.RaisePropertyChanged("Job");
                    
                    if (otherKeyOwner != null)
                    {
                        otherKeyOwner.RaisePropertyChanged(otherPropertyName);
                    }
                    
                    if (otherNewKeyOwner != null)
                    {
                        otherNewKeyOwner.RaisePropertyChanged(otherPropertyName);
                    }                 
                }
            }
        }

        [DataMember]
        [JsonProperty]
        public string NotificationAddress
        {
            get
            {
                return this._notificationAddress;
            }

            set
            {
                // Unchanged values are skipped, so repeated assignments raise nothing.
                if (this._notificationAddress != value)
                {
                    this.RaisePropertyChanging("NotificationAddress");
                    this._notificationAddress = value;
                    this.RaisePropertyChanged("NotificationAddress");                  
                }
            }
        }

        [DataMember]
        [JsonProperty]
        public int NotificationAddressType
        {
            get
            {
                return this._notificationAddressType;
            }

            set
            {
                if (this._notificationAddressType != value)
                {
                    this.RaisePropertyChanging("NotificationAddressType");
                    this._notificationAddressType = value;
                    this.RaisePropertyChanged("NotificationAddressType");                  
                }
            }
        }

        [DataMember]
        [JsonProperty]
        public bool AutoAdded
        {
            get
            {
                return this._autoAdded;
            }

            set
            {
                if (this._autoAdded != value)
                {
                    this.RaisePropertyChanging("AutoAdded");
                    this._autoAdded = value;
                    this.RaisePropertyChanged("AutoAdded");                 
                }
            }
        }

        #endregion Primitive Properties

        #region  Navigation Property Getters and Setters

        /// <summary>
        /// Gets or sets the Job entity related to this JobSubcontractor, where this JobSubcontractor
        /// is the child in an Association relationship.
        /// </summary>
        public JobEntity Job
        {
            get
            {
                // Not cached: each read does a key lookup. An unset JobId (default Guid) or a
                // detached entity gives null.
                if (this.JobId != default(Guid) && this.DomainContext != null)
                {
                    return this.DomainContext.FindEntityByEntityKey<JobEntity>(new EntityKey(typeof(JobEntity), this.JobId));
                }

                return null;
            }

            set
            {
                // Casting to object forces reference comparison, so any overloaded equality on
                // JobEntity is bypassed.
                if ((object)this.Job != (object)value)
                {
                    if (value != null)
                    {
                        // A non-null job must belong to the same non-null DomainContext as this
                        // entity, else it throws; so linking a detached entity to any job fails.
                        if (value.DomainContext == null ||
                            this.DomainContext == null ||
                            (object)value.DomainContext != (object)this.DomainContext)
                        {
                            throw new Exception(Entity.NavigationPropertyDomainContextError);
                        }

                        // The key is written through JobId, so JobId's setter raises all
                        // notifications, including those on the old and new jobs.
                        this.JobId = (Guid)value.Key;
                    }
                    else
                    {
                        // Clearing the job resets JobId to default(Guid), which the getter then
                        // reports as null.
                        this.JobId = default(Guid);
                    }

                    // This adds a second changed event for Job, after the one already raised
                    // inside the JobId setter.
                    this.RaisePropertyChanged("Job");
                }
            }
        }

        #endregion Navigation Property Getters and Setters
    }

    // Entity Change Set used to send entity updates to the server and receive new entities
    public class JobSubcontractorEntityChangeSet : IEntityChangeSet
    {
        /// <summary>
        /// Typed state after the change, exposed to IEntityChangeSet callers through the explicit
        /// members below.
        /// </summary>
        public JobSubcontractorEntity CurrentEntity { get; set; }

        public JobSubcontractorEntity OriginalEntity { get; set; }

        Entity IEntityChangeSet.CurrentEntity
        {
            get
            {
                return this.CurrentEntity;
            }
            set
            {
                // The cast throws InvalidCastException if any other Entity subtype is assigned;
                // null passes through.
                this.CurrentEntity = (JobSubcontractorEntity)value;
            }
        }

        Entity IEntityChangeSet.OriginalEntity
        {
            get
            {
                return this.OriginalEntity;
            }
            set
            {
                this.OriginalEntity = (JobSubcontractorEntity)value;
            }
        }
    }

}
