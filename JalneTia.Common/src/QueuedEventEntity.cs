using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace JalneTia
{
    /// <summary>
    /// Entity definition for QueuedEventEntity.
    /// </summary>
    public class QueuedEventEntity : Entity
    {
        /// <summary>
        /// A standalone queue record. It has no parent and no child collections, so changes only
        /// notify its own bindings.
        /// </summary>
        private System.Guid _Id;
        /// <summary>
        /// EventType is stored as a raw int. No enum mapping is applied in this class.
        /// </summary>
        private int _EventType;
        /// <summary>
        /// EventContent is stored as an opaque string and is not parsed or validated here.
        /// </summary>
        private string _EventContent;
        private System.DateTime _ScheduleDate;
        private int _SendAttempts;
        private bool _IsSent;
        private System.DateTime _CreatedOn;
        private string _CreatedBy;

        /// <summary>
        /// Gets the current entity key.
        /// </summary>
        public override object Key
        {
            get
            {
                // The key is the Id, which is frozen once the entity is attached to a
                // DomainContext.
                return this.Id;
            }
        }

        /// <summary>
        /// Gets or sets the Id value.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public System.Guid Id
        {
            get
            {
                return this._Id;
            }

            set
            {
                if (this._Id == value)
                {
                    return;
                }

                // Changing the key of an attached entity would make lookups by the old key miss
                // it, so this throws. Assigning the current value returns before this check.
                if (this.DomainContext != null)
                {
                    throw new Exception(Entity.KeyPropertyChangeError);
                }

                // Changing fires before the store and Changed fires after it, so listeners can
                // read the old value and the new value.
                this.RaisePropertyChanging("Id");
                this._Id = value;
                this.RaisePropertyChanged("Id");
            }
        }

        /// <summary>
        /// Gets or sets the EventType value.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public int EventType
        {
            get
            {
                return this._EventType;
            }

            set
            {
                if (this._EventType == value)
                {
                    return;
                }

                this.RaisePropertyChanging("EventType");
                // Any int is accepted, with no check against known event types.
                this._EventType = value;
                this.RaisePropertyChanged("EventType");
            }
        }

        /// <summary>
        /// Gets or sets the EventContent value.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public string EventContent
        {
            get
            {
                return this._EventContent;
            }

            set
            {
                if (this._EventContent == value)
                {
                    return;
                }

                this.RaisePropertyChanging("EventContent");
                this._EventContent = value;
                this.RaisePropertyChanged("EventContent");
            }
        }

        /// <summary>
        /// Gets or sets the ScheduleDate value.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public System.DateTime ScheduleDate
        {
            get
            {
                return this._ScheduleDate;
            }

            set
            {
                if (this._ScheduleDate == value)
                {
                    return;
                }

                this.RaisePropertyChanging("ScheduleDate");
                this._ScheduleDate = value;
                this.RaisePropertyChanged("ScheduleDate");
            }
        }

        /// <summary>
        /// Gets or sets the SendAttempts value.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public int SendAttempts
        {
            get
            {
                return this._SendAttempts;
            }

            set
            {
                if (this._SendAttempts == value)
                {
                    return;
                }

                this.RaisePropertyChanging("SendAttempts");
                this._SendAttempts = value;
                this.RaisePropertyChanged("SendAttempts");
            }
        }

        /// <summary>
        /// Gets or sets the IsSent value.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public bool IsSent
        {
            get
            {
                return this._IsSent;
            }

            set
            {
                // Every setter returns early on an equal value, so re-setting a field raises no
                // events and does not mark a change.
                if (this._IsSent == value)
                {
                    return;
                }

                this.RaisePropertyChanging("IsSent");
                this._IsSent = value;
                this.RaisePropertyChanged("IsSent");
            }
        }

        /// <summary>
        /// Gets or sets the CreatedOn value.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public System.DateTime CreatedOn
        {
            get
            {
                return this._CreatedOn;
            }

            set
            {
                if (this._CreatedOn == value)
                {
                    return;
                }

                this.RaisePropertyChanging("CreatedOn");
                this._CreatedOn = value;
                this.RaisePropertyChanged("CreatedOn");
            }
        }

        /// <summary>
        /// Gets or sets the CreatedBy value.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public string CreatedBy
        {
            get
            {
                return this._CreatedBy;
            }

            set
            {
                if (this._CreatedBy == value)
                {
                    return;
                }

                this.RaisePropertyChanging("CreatedBy");
                this._CreatedBy = value;
                this.RaisePropertyChanged("CreatedBy");
            }
        }

        /// <summary>
        /// Raise the change notifications for the collection navigation properties parent entity.
        /// </summary>
        /// <param name="context">The DomainContext instance that contains the parent instance of this entity.</param>
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {
        }
    }

    /// <summary>
    /// Entity change set definition for QueuedEventEntity.
    /// </summary>
    public class QueuedEventEntityChangeSet : IEntityChangeSet
    {
        /// <summary>
        /// Gets or sets the current version of the entity.
        /// </summary>
        public QueuedEventEntity CurrentEntity { get; set; }

        /// <summary>
        /// Gets or sets the original version of the entity.
        /// </summary>
        public QueuedEventEntity OriginalEntity { get; set; }

        /// <summary>
        /// Gets or sets the current entity.
        /// </summary>
        Entity IEntityChangeSet.CurrentEntity
        {
            get
            {
                return this.CurrentEntity;
            }

            set
            {
                // The cast throws for an Entity of another type and lets null pass through.
                this.CurrentEntity = (QueuedEventEntity)value;
            }
        }

        /// <summary>
        /// Gets or sets the original entity.
        /// </summary>
        Entity IEntityChangeSet.OriginalEntity
        {
            get
            {
                return this.OriginalEntity;
            }

            set
            {
                this.OriginalEntity = (QueuedEventEntity)value;
            }
        }
    }
}
