/*
 * Models one attachment record of a queued email message, storing its name, content type and sort
 * order together with the key of the message it belongs to, plus a change-set pair of current and
 * original copies. Each stored-field setter returns early on an unchanged value and otherwise
 * wraps the write in changing and changed notifications. The QueuedEmailMessage getter resolves
 * the parent through the attached DomainContext on each read. Moving QueuedEmailMessageId notifies
 * both the old and the new message's QueuedEmailMessageAttachments, which each message rebuilds by
 * filtering the context on this key.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace JalneTia
{
    /// <summary>
    /// Entity definition for QueuedEmailMessageAttachmentEntity.
    /// </summary>
    public class QueuedEmailMessageAttachmentEntity : Entity
    {
        /// <summary>
        /// Key of the owning queued message; the QueuedEmailMessage getter treats Guid.Empty as no
        /// parent.
        /// </summary>
        private System.Guid _QueuedEmailMessageId;
        private System.Guid _Id;
        private string _Name;
        private string _ContentType;
        private int _SortOrder;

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
        /// Gets or sets the QueuedEmailMessageId value.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public System.Guid QueuedEmailMessageId
        {
            get
            {
                return this._QueuedEmailMessageId;
            }

            set
            {
                if (this._QueuedEmailMessageId == value)
                {
                    return;
                }

                // The old parent is looked up before the field is overwritten and the new one from
                // the incoming value; both stay null while the attachment is detached.
                Entity oldQueuedEmailMessage = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(QueuedEmailMessageEntity), this._QueuedEmailMessageId) : null;
                Entity newQueuedEmailMessage = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(QueuedEmailMessageEntity), value) : null;

                RaisePropertyChanging("QueuedEmailMessageId");
                RaisePropertyChanging("QueuedEmailMessage");
                    // The old and new parent each get a changing event now and a changed event
                    // later, since this attachment leaves one message's list and joins the other.
                    if (oldQueuedEmailMessage != null)
                    {
                        oldQueuedEmailMessage.RaisePropertyChanging("QueuedEmailMessageAttachments");
                    }
                    if (newQueuedEmailMessage != null)
                    {
                        newQueuedEmailMessage.RaisePropertyChanging("QueuedEmailMessageAttachments");
                    }

                this._QueuedEmailMessageId = value;

                this.RaisePropertyChanged("QueuedEmailMessageId");
                this.RaisePropertyChanged("QueuedEmailMessage");
                    if (oldQueuedEmailMessage != null)
                    {
                        oldQueuedEmailMessage.RaisePropertyChanged("QueuedEmailMessageAttachments");
                    }
                    if (newQueuedEmailMessage != null)
                    {
                        newQueuedEmailMessage.RaisePropertyChanged("QueuedEmailMessageAttachments");
                    }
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
                    // An attached attachment cannot move to a different Id; equal values have
                    // already returned above, so they never reach this throw.
                    throw new Exception(Entity.KeyPropertyChangeError);
                }

                this.RaisePropertyChanging("Id");
                this._Id = value;
                this.RaisePropertyChanged("Id");
            }
        }

        /// <summary>
        /// Gets or sets the Name value.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public string Name
        {
            get
            {
                return this._Name;
            }

            set
            {
                // String == is an ordinal, case-sensitive value comparison, so replacing null with
                // an empty string still counts as a change and is notified.
                if (this._Name == value)
                {
                    return;
                }

                this.RaisePropertyChanging("Name");
                this._Name = value;
                this.RaisePropertyChanged("Name");
            }
        }

        /// <summary>
        /// Gets or sets the ContentType value.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public string ContentType
        {
            get
            {
                return this._ContentType;
            }

            set
            {
                if (this._ContentType == value)
                {
                    return;
                }

                this.RaisePropertyChanging("ContentType");
                this._ContentType = value;
                this.RaisePropertyChanged("ContentType");
            }
        }

        /// <summary>
        /// Gets or sets the SortOrder value.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public int SortOrder
        {
            get
            {
                return this._SortOrder;
            }

            set
            {
                // Only an unchanged value is filtered out; any int, negatives included, is stored
                // as given.
                if (this._SortOrder == value)
                {
                    return;
                }

                this.RaisePropertyChanging("SortOrder");
                this._SortOrder = value;
                this.RaisePropertyChanged("SortOrder");
            }
        }

        /// <summary>
        /// Gets or sets the QueuedEmailMessage entity.
        /// </summary>
        public QueuedEmailMessageEntity QueuedEmailMessage
        {
            get
            {
                // Detached or unparented attachments resolve to null without touching the context.
                if (this.DomainContext == null || this.QueuedEmailMessageId == default(System.Guid))
                {
                    return null;
                }

                return this.DomainContext.FindEntityByEntityKey<QueuedEmailMessageEntity>(new EntityKey(typeof(QueuedEmailMessageEntity), this.QueuedEmailMessageId));
            }
            set
            {
                // Assigning the message that already resolves, or null when none does, changes
                // nothing and raises nothing.
                if (this.QueuedEmailMessage == value)
                {
                    return;
                }

                if (value != null)
                {
                    // Linking requires both sides to be attached to one DomainContext instance;
                    // otherwise an exception is thrown before the key changes.
                    if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                    {
                        throw new Exception(NavigationPropertyDomainContextError);
                    }

                    // The message's boxed Key is unboxed as a Guid and stored through the key
                    // setter, which raises the notifications for both parents' collections.
                    this.QueuedEmailMessageId = (Guid)value.Key;
                }
                else
                {
                    this.QueuedEmailMessageId = default(System.Guid);
                }

                this.RaisePropertyChanged("QueuedEmailMessage");
            }
        }

        /// <summary>
        /// Raise the change notifications for the collection navigation properties parent entity.
        /// </summary>
        /// <param name="context">The DomainContext instance that contains the parent instance of this entity.</param>
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {
            // The collection name matches the QueuedEmailMessageAttachments property on the parent
            // message, so listeners bound to that property are the ones told to refresh.
            RaiseParentCollectionChanged(context, this._QueuedEmailMessageId, typeof(QueuedEmailMessageEntity), "QueuedEmailMessageAttachments");
        }
    }

    /// <summary>
    /// Entity change set definition for QueuedEmailMessageAttachmentEntity.
    /// </summary>
    public class QueuedEmailMessageAttachmentEntityChangeSet : IEntityChangeSet
    {
        /// <summary>
        /// Gets or sets the current version of the entity.
        /// </summary>
        public QueuedEmailMessageAttachmentEntity CurrentEntity { get; set; }

        /// <summary>
        /// Gets or sets the original version of the entity.
        /// </summary>
        public QueuedEmailMessageAttachmentEntity OriginalEntity { get; set; }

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
                // The interface setters cast, so only a QueuedEmailMessageAttachmentEntity or null
                // is accepted; any other Entity throws InvalidCastException.
                this.CurrentEntity = (QueuedEmailMessageAttachmentEntity)value;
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
                this.OriginalEntity = (QueuedEmailMessageAttachmentEntity)value;
            }
        }
    }
}
