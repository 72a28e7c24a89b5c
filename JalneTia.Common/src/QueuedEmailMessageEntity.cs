/*
 * Models a queued outgoing email: sender and recipient fields, subject, body with an HTML flag,
 * priority, scheduled send time, send-attempt count, sent flag and creation audit fields, plus a
 * change-set pair of current and original copies. Each stored-field setter returns early on an
 * unchanged value and otherwise raises changing, writes the field and raises changed. Only Id adds
 * a rule: it refuses a new key once the message is attached to a DomainContext. The message has no
 * parent. Its attachments are not stored here; each read of QueuedEmailMessageAttachments gathers
 * them from the context by matching their QueuedEmailMessageId to this key.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;

namespace JalneTia
{
    /// <summary>
    /// Entity definition for QueuedEmailMessageEntity.
    /// </summary>
    public class QueuedEmailMessageEntity : Entity
    {
        /// <summary>
        /// Primary key; attachments point back to a message through this value.
        /// </summary>
        private System.Guid _Id;
        private string _From;
        /// <summary>
        /// Recipient fields are single strings; this class does not parse, split or validate
        /// addresses.
        /// </summary>
        private string _To;
        private string _CC;
        private string _BCC;
        private string _Subject;
        private string _Body;
        private bool _IsHtml;
        private int _Priority;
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
                    // A different Id is refused after attaching; before attaching, any new Guid is
                    // accepted and notified.
                    throw new Exception(Entity.KeyPropertyChangeError);
                }

                this.RaisePropertyChanging("Id");
                this._Id = value;
                this.RaisePropertyChanged("Id");
            }
        }

        /// <summary>
        /// Gets or sets the From value.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public string From
        {
            get
            {
                return this._From;
            }

            set
            {
                // String == compares ordinally and case-sensitively, so changing only the letter
                // case of an address still raises notifications.
                if (this._From == value)
                {
                    return;
                }

                this.RaisePropertyChanging("From");
                this._From = value;
                this.RaisePropertyChanged("From");
            }
        }

        /// <summary>
        /// Gets or sets the To value.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public string To
        {
            get
            {
                return this._To;
            }

            set
            {
                if (this._To == value)
                {
                    return;
                }

                this.RaisePropertyChanging("To");
                this._To = value;
                this.RaisePropertyChanged("To");
            }
        }

        /// <summary>
        /// Gets or sets the CC value.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public string CC
        {
            get
            {
                return this._CC;
            }

            set
            {
                if (this._CC == value)
                {
                    return;
                }

                this.RaisePropertyChanging("CC");
                this._CC = value;
                this.RaisePropertyChanged("CC");
            }
        }

        /// <summary>
        /// Gets or sets the BCC value.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public string BCC
        {
            get
            {
                return this._BCC;
            }

            set
            {
                if (this._BCC == value)
                {
                    return;
                }

                this.RaisePropertyChanging("BCC");
                this._BCC = value;
                this.RaisePropertyChanged("BCC");
            }
        }

        /// <summary>
        /// Gets or sets the Subject value.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public string Subject
        {
            get
            {
                return this._Subject;
            }

            set
            {
                if (this._Subject == value)
                {
                    return;
                }

                this.RaisePropertyChanging("Subject");
                this._Subject = value;
                this.RaisePropertyChanged("Subject");
            }
        }

        /// <summary>
        /// Gets or sets the Body value.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public string Body
        {
            get
            {
                return this._Body;
            }

            set
            {
                if (this._Body == value)
                {
                    return;
                }

                this.RaisePropertyChanging("Body");
                this._Body = value;
                this.RaisePropertyChanged("Body");
            }
        }

        /// <summary>
        /// Gets or sets the IsHtml value.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public bool IsHtml
        {
            get
            {
                return this._IsHtml;
            }

            set
            {
                if (this._IsHtml == value)
                {
                    return;
                }

                this.RaisePropertyChanging("IsHtml");
                this._IsHtml = value;
                this.RaisePropertyChanged("IsHtml");
            }
        }

        /// <summary>
        /// Gets or sets the Priority value.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public int Priority
        {
            get
            {
                return this._Priority;
            }

            set
            {
                // No range is enforced; any int that differs from the current one is stored.
                if (this._Priority == value)
                {
                    return;
                }

                this.RaisePropertyChanging("Priority");
                this._Priority = value;
                this.RaisePropertyChanged("Priority");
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
                // DateTime == compares ticks only and ignores Kind, so assigning the same instant
                // with a different Kind is treated as unchanged and the stored Kind is kept.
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
                // A plain counter with no bound or increment logic here; it changes only by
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
                // Setting IsSent does not touch SendAttempts or ScheduleDate; each of these
                // changes only through its own setter.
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
        /// Gets the QueuedEmailMessageAttachments collection.
        /// </summary>
        public IEnumerable<QueuedEmailMessageAttachmentEntity> QueuedEmailMessageAttachments
        {
            get
            {
                // A new list is built on every read, so the result is a snapshot: later changes to
                // the context's attachment set do not appear in a list already returned.
                var childItems = new List<QueuedEmailMessageAttachmentEntity>();
                #pragma warning disable 168
                // The context is read without a null check, so the message must be attached before
                // this property is read. Every attachment whose QueuedEmailMessageId equals this
                // key is included: two such attachments give a list of two, and none gives an
                // empty list. Items keep the entity set's order; SortOrder is not applied here.
                foreach (QueuedEmailMessageAttachmentEntity item in this.DomainContext.GetEntitySet<QueuedEmailMessageAttachmentEntity>().Where(p => p.QueuedEmailMessageId == (Guid)this.Key))
                #pragma warning restore 168
                {
                    childItems.Add(item);
                }
                return childItems;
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
    /// Entity change set definition for QueuedEmailMessageEntity.
    /// </summary>
    public class QueuedEmailMessageEntityChangeSet : IEntityChangeSet
    {
        /// <summary>
        /// Gets or sets the current version of the entity.
        /// </summary>
        public QueuedEmailMessageEntity CurrentEntity { get; set; }

        /// <summary>
        /// Gets or sets the original version of the entity.
        /// </summary>
        public QueuedEmailMessageEntity OriginalEntity { get; set; }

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
                // The interface setters cast, so only a QueuedEmailMessageEntity or null is
                // accepted; any other Entity throws InvalidCastException.
                this.CurrentEntity = (QueuedEmailMessageEntity)value;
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
                this.OriginalEntity = (QueuedEmailMessageEntity)value;
            }
        }
    }
}
