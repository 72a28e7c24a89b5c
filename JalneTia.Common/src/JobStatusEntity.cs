/*
 * Defines a change-tracked job status record and the change set that carries it between client and
 * server. Each primitive property setter compares the new value with its backing field. Only on a
 * difference does it raise a changing notification, store the value and raise a changed
 * notification, all through members inherited from Entity. The Id doubles as the entity Key and
 * cannot change once the entity belongs to a DomainContext. The Jobs and RecurringJobs getters do
 * not store references; on each call they scan the owning DomainContext's entity sets for a
 * matching JobStatusId.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace JalneTia
{
    // Entity Type that represents the JobStatus DomainService entity

    public class JobStatusEntity : Entity
    {
        /// <summary>
        /// Backing fields for the serialized properties; only the property setters write them, so
        /// every change goes through the notification path.
        /// </summary>
        private int _Id;
        private string _Description;
        private int _SortOrder;
        private int _HighlightColourAsInt;
        private bool _IsActiveStatus;
        private bool _IsSystemStatus;
        private bool _IsArchived;

        #region Primitive Properties

        /// <summary>
        /// Gets the unique identifier for this JobStatusEntity instance
        /// </summary>
        public override object Key
        {
            // Returns Id boxed as int; the child getters unbox it with (int)Key, which depends on
            // this staying an int.
            get
            {
                return this.Id;
            }
        }
        
        [DataMember]
        [JsonProperty]
        public int Id
        {
            get
            {
                return this._Id;
            }

            set
            {
                // Assigning the current value is a no-op and raises no events.
                if (this._Id != value)
                {
                    // The key is frozen once attached: any change while DomainContext is non-null
                    // throws, so Id must be set before the entity joins a context.
                    if (this.DomainContext != null)
                    {
                        throw new Exception(Entity.KeyPropertyChangeError);
                    }

                    // Changing is raised before the write and changed after it, so listeners can
                    // read the old value first and the new value second.
                    this.RaisePropertyChanging("Id");
                    this._Id = value;
                    this.RaisePropertyChanged("Id");                  
                }
            }
        }

        [DataMember]
        [JsonProperty]
        public string Description
        {
            get
            {
                return this._Description;
            }

            set
            {
                // String != compares by value, so a new but equal string raises nothing; null and
                // an empty string count as different.
                if (this._Description != value)
                {
                    this.RaisePropertyChanging("Description");
                    this._Description = value;
                    this.RaisePropertyChanged("Description");                  
                }
            }
        }

        [DataMember]
        [JsonProperty]
        public int SortOrder
        {
            get
            {
                return this._SortOrder;
            }

            set
            {
                if (this._SortOrder != value)
                {
                    this.RaisePropertyChanging("SortOrder");
                    this._SortOrder = value;
                    this.RaisePropertyChanged("SortOrder");                  
                }
            }
        }

        [DataMember]
        [JsonProperty]
        public int HighlightColourAsInt
        {
            get
            {
                return this._HighlightColourAsInt;
            }

            set
            {
                if (this._HighlightColourAsInt != value)
                {
                    this.RaisePropertyChanging("HighlightColourAsInt");
                    this._HighlightColourAsInt = value;
                    this.RaisePropertyChanged("HighlightColourAsInt");                  
                }
            }
        }

        [DataMember]
        [JsonProperty]
        public bool IsActiveStatus
        {
            get
            {
                return this._IsActiveStatus;
            }

            set
            {
                if (this._IsActiveStatus != value)
                {
                    this.RaisePropertyChanging("IsActiveStatus");
                    this._IsActiveStatus = value;
                    this.RaisePropertyChanged("IsActiveStatus");                 
                }
            }
        }

        [DataMember]
        [JsonProperty]
        public bool IsSystemStatus
        {
            get
            {
                return this._IsSystemStatus;
            }

            set
            {
                if (this._IsSystemStatus != value)
                {
                    this.RaisePropertyChanging("IsSystemStatus");
                    this._IsSystemStatus = value;
                    this.RaisePropertyChanged("IsSystemStatus");                 
                }
            }
        }

        [DataMember]
        [JsonProperty]
        public bool IsArchived
        {
            get
            {
                return this._IsArchived;
            }

            set
            {
                if (this._IsArchived != value)
                {
                    this.RaisePropertyChanging("IsArchived");
                    this._IsArchived = value;
                    this.RaisePropertyChanged("IsArchived");
                }
            }
        }

        #endregion Primitive Properties

        #region  Navigation Property Getters and Setters

        /// <summary>
        /// Gets the RecurringJob entities that are related to this JobStatus, where this JobStatus
        /// is the parent in an Association relationship.
        /// </summary>
        public IEnumerable<RecurringJobEntity> RecurringJobs
        {
            get
            {
                // A new list is built on every read, so callers get a snapshot that later
                // additions to the context do not update.
                List<RecurringJobEntity> children =  new List<RecurringJobEntity>();

                // DomainContext is used without a null check, so reading this property expects an
                // attached entity.
                DomainContext.EntitySet<RecurringJobEntity> entitySet = this.DomainContext.GetEntitySet<RecurringJobEntity>();

                foreach (RecurringJobEntity entity in entitySet)
                {
                    // Every entity in the set is checked: with 50 recurring jobs of which 3 have
                    // JobStatusId equal to this Id, the result holds those 3, in set order.
                    if (entity.JobStatusId == (int)Key)
                    {
                        children.Add(entity);
                    }
                }

                return children;
            }
        }

        /// <summary>
        /// Gets the Job entities that are related to this JobStatus, where this JobStatus
        /// is the parent in an Association relationship.
        /// </summary>
        public IEnumerable<JobEntity> Jobs
        {
            get
            {
                List<JobEntity> children =  new List<JobEntity>();

                // Same scan as RecurringJobs, over the JobEntity set and its JobStatusId.
                DomainContext.EntitySet<JobEntity> entitySet = this.DomainContext.GetEntitySet<JobEntity>();

                foreach (JobEntity entity in entitySet)
                {
                    if (entity.JobStatusId == (int)Key)
                    {
                        children.Add(entity);
                    }
                }

                return children;
            }
        }

        #endregion Navigation Property Getters and Setters

        #region Partial Methods Processing Navigation Properties

        /// <summary>
        /// Raise collection change notifications for navigation properties.
        /// </summary>
        /// <param name="context">The owning DomainContext.</param>
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {
        }
        
        #endregion Partial Methods Processing Navigation Properties

        public override String ToString()
        {
            // Shows the Description as the display text; returns null when no description has been
            // set.
            return Description;
        }
    }

    // Entity Change Set used to send entity updates to the server and receive new entities
    public class JobStatusEntityChangeSet : IEntityChangeSet
    {
        /// <summary>
        /// Typed state after the change; the explicit interface members below expose it as a plain
        /// Entity.
        /// </summary>
        public JobStatusEntity CurrentEntity { get; set; }

        public JobStatusEntity OriginalEntity { get; set; }

        /// <summary>
        /// Lets code that only knows IEntityChangeSet read and write the entities; the setter's
        /// cast throws InvalidCastException for any other Entity subtype, while null passes
        /// through.
        /// </summary>
        Entity IEntityChangeSet.CurrentEntity
        {
            get
            {
                return this.CurrentEntity;
            }
            set
            {
                this.CurrentEntity = (JobStatusEntity)value;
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
                this.OriginalEntity = (JobStatusEntity)value;
            }
        }
    }

}
