/*
 * Holds the data of one queued device notification for a user: device type and token, an optional
 * app level, alert text, an optional badge number, a sound name and custom data, together with
 * schedule, send-attempt, sent and creation fields. A change-set pair of current and original
 * copies sits beside it. Each stored-field setter returns early when the value is unchanged and
 * otherwise raises changing, writes the field and raises changed. Only Id adds a rule: it cannot
 * take a new value once the record is attached to a DomainContext. The record has neither parent
 * nor child entities.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace JalneTia
{
    /// <summary>
    /// Entity definition for QueuedNotificationEntity.
    /// </summary>
    public class QueuedNotificationEntity : Entity
    {
        /// <summary>
        /// Primary key, exposed through Key.
        /// </summary>
        private System.Guid _Id;
        private string _UserName;
        /// <summary>
        /// A raw int; this class defines no mapping to device kinds and accepts any value.
        /// </summary>
        private int _DeviceType;
        /// <summary>
        /// Stored exactly as given; no format or length is checked.
        /// </summary>
        private string _DeviceToken;
        /// <summary>
        /// AppLevel and Badge are nullable ints, so null stays distinct from zero.
        /// </summary>
        private System.Nullable<int> _AppLevel;
        private string _Alert;
        private System.Nullable<int> _Badge;
        private string _Sound;
        private string _CustomData;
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

                if (this.DomainContext != null)
                {
                    // Once attached, a different Id throws; an equal Id has already returned
                    // above.
                    throw new Exception(Entity.KeyPropertyChangeError);
                }

                this.RaisePropertyChanging("Id");
                this._Id = value;
                this.RaisePropertyChanged("Id");
            }
        }

        /// <summary>
        /// Gets or sets the UserName value.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public string UserName
        {
            get
            {
                return this._UserName;
            }

            set
            {
                // String == is ordinal and case-sensitive, so an empty string replacing null, or a
                // change of case, counts as a change.
                if (this._UserName == value)
                {
                    return;
                }

                this.RaisePropertyChanging("UserName");
                this._UserName = value;
                this.RaisePropertyChanged("UserName");
            }
        }

        /// <summary>
        /// Gets or sets the DeviceType value.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public int DeviceType
        {
            get
            {
                return this._DeviceType;
            }

            set
            {
                if (this._DeviceType == value)
                {
                    return;
                }

                this.RaisePropertyChanging("DeviceType");
                this._DeviceType = value;
                this.RaisePropertyChanged("DeviceType");
            }
        }

        /// <summary>
        /// Gets or sets the DeviceToken value.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public string DeviceToken
        {
            get
            {
                return this._DeviceToken;
            }

            set
            {
                if (this._DeviceToken == value)
                {
                    return;
                }

                this.RaisePropertyChanging("DeviceToken");
                this._DeviceToken = value;
                this.RaisePropertyChanged("DeviceToken");
            }
        }

        /// <summary>
        /// Gets or sets the AppLevel value.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public System.Nullable<int> AppLevel
        {
            get
            {
                return this._AppLevel;
            }

            set
            {
                // The lifted == on int? treats two nulls as equal and null versus 0 as different,
                // so changing AppLevel from null to 0 raises notifications.
                if (this._AppLevel == value)
                {
                    return;
                }

                this.RaisePropertyChanging("AppLevel");
                this._AppLevel = value;
                this.RaisePropertyChanged("AppLevel");
            }
        }

        /// <summary>
        /// Gets or sets the Alert value.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public string Alert
        {
            get
            {
                return this._Alert;
            }

            set
            {
                if (this._Alert == value)
                {
                    return;
                }

                this.RaisePropertyChanging("Alert");
                this._Alert = value;
                this.RaisePropertyChanged("Alert");
            }
        }

        /// <summary>
        /// Gets or sets the Badge value.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public System.Nullable<int> Badge
        {
            get
            {
                return this._Badge;
            }

            set
            {
                // Badge null and Badge 0 are separate states here; any int, negatives included, is
                // accepted without a bound.
                if (this._Badge == value)
                {
                    return;
                }

                this.RaisePropertyChanging("Badge");
                this._Badge = value;
                this.RaisePropertyChanged("Badge");
            }
        }

        /// <summary>
        /// Gets or sets the Sound value.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public string Sound
        {
            get
            {
                return this._Sound;
            }

            set
            {
                if (this._Sound == value)
                {
                    return;
                }

                this.RaisePropertyChanging("Sound");
                this._Sound = value;
                this.RaisePropertyChanged("Sound");
            }
        }

        /// <summary>
        /// Gets or sets the CustomData value.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public string CustomData
        {
            get
            {
                return this._CustomData;
            }

            set
            {
                // An opaque string; nothing here parses or checks its content.
                if (this._CustomData == value)
                {
                    return;
                }

                this.RaisePropertyChanging("CustomData");
                this._CustomData = value;
                this.RaisePropertyChanged("CustomData");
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
                // DateTime == ignores Kind, so the same tick count with another Kind is a no-op
                // and the stored Kind is kept.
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
                // A plain counter; no bound or increment logic exists here, so it changes only by
                // assignment.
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
                // Setting IsSent does not change SendAttempts or ScheduleDate; each field moves
                // only through its own setter.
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
                // Nothing here stamps CreatedOn or CreatedBy; they stay default(DateTime) and null
                // until assigned.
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
    /// Entity change set definition for QueuedNotificationEntity.
    /// </summary>
    public class QueuedNotificationEntityChangeSet : IEntityChangeSet
    {
        /// <summary>
        /// Gets or sets the current version of the entity.
        /// </summary>
        public QueuedNotificationEntity CurrentEntity { get; set; }

        /// <summary>
        /// Gets or sets the original version of the entity.
        /// </summary>
        public QueuedNotificationEntity OriginalEntity { get; set; }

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
                // The interface setters cast, so only a QueuedNotificationEntity or null is
                // accepted; any other Entity throws InvalidCastException.
                this.CurrentEntity = (QueuedNotificationEntity)value;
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
                this.OriginalEntity = (QueuedNotificationEntity)value;
            }
        }
    }
}
