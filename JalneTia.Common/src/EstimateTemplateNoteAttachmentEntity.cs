/*
 * Represents a file attached to an estimate template note. It carries file metadata and two
 * foreign keys, one to the note and one to the template, each resolved through the DomainContext
 * by a matching navigation property. The raw bytes live in Data, and assigning Data fills
 * DataBase64String, which is the serialized form. OnCommitted clears that string after a commit.
 * Changing either key notifies the old and new parents' collections (NoteAttachments on the note,
 * EstimateTemplateNoteAttachments on the template), and OnRaiseParentCollectionChangeNotifications
 * lets the base class notify both parents.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace JalneTia
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506")]
    public class EstimateTemplateNoteAttachmentEntity : Entity, IAttachmentEntity
    {
        #region Fields
        private System.Guid _estimateTemplateNoteId;
        private System.Guid _id;
        private string _fileName;
        private DateTime _createdOn;
        private string _createdBy;
        private int? _fileSize;
        private System.Guid _estimateTemplateId;
        #endregion

        #region Properties
        /// <summary>
        /// Carries no serialization attributes, so it stays with this instance and raises no change
        /// events.
        /// </summary>
        public string TemporaryPath { get; set; }

        /// <summary>
        /// The byte array itself is not marked for serialization; only its Base64 copy is.
        /// </summary>
        private byte[] _data;
        public byte[] Data
        {
            get
            {
                return _data;
            }
            set
            {
                // Every assignment recomputes the string and raises Data changed, even for the
                // same array. For example, bytes 1, 2, 3 give "AQID", and null clears the string.
                _data = value;
                DataBase64String = value == null ? null : Convert.ToBase64String(value);
                RaisePropertyChanged("Data");
            }
        }

        [DataMember]
        [JsonProperty]
        public string DataBase64String { get; set; }

        /// <summary>
        /// Drops the Base64 copy once the context commits; _data is kept, but later serialization
        /// carries no payload unless Data is assigned again.
        /// </summary>
        protected override void OnCommitted(DomainContext context)
        {
            DataBase64String = null;
        }

        public DownloadableAttachmentType DownloadableAttachmentType
        {
            // Always the estimate-template-note kind, whatever the instance holds.
            get { return JalneTia.DownloadableAttachmentType.EstimateTemplateNote; }
        }

        /// <summary>
        /// Gets the key.
        /// </summary>
        /// <value>The key.</value>
        public override Object Key
        {
            // The key is the Id guid, which the navigation setters of other entities cast back
            // with (Guid)Key.
            get { return this.Id; }
        }

        [DataMemberAttribute]
        [JsonPropertyAttribute]
        public System.Guid EstimateTemplateNoteId
        {
            get { return this._estimateTemplateNoteId; }
            set
            {
                if (this._estimateTemplateNoteId != value)
                {
                    // Both note entities are resolved before the write so each one's
                    // NoteAttachments collection can be notified around it.
                    var previousValue = this.DomainContext?.FindEntityByKey(typeof(EstimateTemplateNoteEntity), _estimateTemplateNoteId);
                    var newValue = this.DomainContext?.FindEntityByKey(typeof(EstimateTemplateNoteEntity), value);
                    // The changing events precede the field write and the changed events follow
                    // it, keeping the old value visible to changing handlers.
                    this.RaisePropertyChanging("EstimateTemplateNoteId");
                    this.RaisePropertyChanging("EstimateTemplateNote");
                    previousValue?.RaisePropertyChanging("NoteAttachments");
                    newValue?.RaisePropertyChanging("NoteAttachments");
                    this._estimateTemplateNoteId = value;
                    this.RaisePropertyChanged("EstimateTemplateNoteId");
                    this.RaisePropertyChanged("EstimateTemplateNote");
                    previousValue?.RaisePropertyChanged("NoteAttachments");
                    newValue?.RaisePropertyChanged("NoteAttachments");
                }
            }
        }

        [DataMemberAttribute]
        [JsonPropertyAttribute]
        public System.Guid Id
        {
            get { return this._id; }
            set
            {
                if (this._id != value)
                {
                    // After attachment to a context the key cannot change, and a differing value
                    // throws.
                    if (this.DomainContext != null)
                        throw new System.Exception(Entity.KeyPropertyChangeError);
                    this.RaisePropertyChanging("Id");
                    this._id = value;
                    this.RaisePropertyChanged("Id");
                }
            }
        }

        [DataMemberAttribute]
        [JsonPropertyAttribute]
        public String FileName
        {
            get { return this._fileName; }
            set
            {
                if (this._fileName != value)
                {
                    this.RaisePropertyChanging("FileName");
                    this._fileName = value;
                    this.RaisePropertyChanged("FileName");
                }
            }
        }

        [DataMemberAttribute]
        [JsonPropertyAttribute]
        public DateTime CreatedOn
        {
            get { return this._createdOn; }
            set
            {
                if (this._createdOn != value)
                {
                    this.RaisePropertyChanging("CreatedOn");
                    this._createdOn = value;
                    this.RaisePropertyChanged("CreatedOn");
                }
            }
        }

        [DataMemberAttribute]
        [JsonPropertyAttribute]
        public String CreatedBy
        {
            get { return this._createdBy; }
            set
            {
                if (this._createdBy != value)
                {
                    this.RaisePropertyChanging("CreatedBy");
                    this._createdBy = value;
                    this.RaisePropertyChanged("CreatedBy");
                }
            }
        }

        [DataMemberAttribute]
        [JsonPropertyAttribute]
        public Int32? FileSize
        {
            get { return this._fileSize; }
            set
            {
                // A nullable size: changes between null and a number also raise events, while null
                // to null raises none.
                if (this._fileSize != value)
                {
                    this.RaisePropertyChanging("FileSize");
                    this._fileSize = value;
                    this.RaisePropertyChanged("FileSize");
                }
            }
        }

        [DataMemberAttribute]
        [JsonPropertyAttribute]
        public Guid EstimateTemplateId
        {
            get { return this._estimateTemplateId; }
            set
            {
                if (this._estimateTemplateId != value)
                {
                    // The template's collection for these attachments is named
                    // EstimateTemplateNoteAttachments, unlike NoteAttachments on the note.
                    var previousValue = this.DomainContext?.FindEntityByKey(typeof(EstimateTemplateEntity), _estimateTemplateId);
                    var newValue = this.DomainContext?.FindEntityByKey(typeof(EstimateTemplateEntity), value);
                    this.RaisePropertyChanging("EstimateTemplateId");
                    this.RaisePropertyChanging("EstimateTemplate");
                    previousValue?.RaisePropertyChanging("EstimateTemplateNoteAttachments");
                    newValue?.RaisePropertyChanging("EstimateTemplateNoteAttachments");
                    this._estimateTemplateId = value;
                    this.RaisePropertyChanged("EstimateTemplateId");
                    this.RaisePropertyChanged("EstimateTemplate");
                    previousValue?.RaisePropertyChanged("EstimateTemplateNoteAttachments");
                    newValue?.RaisePropertyChanged("EstimateTemplateNoteAttachments");
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the attachment has a corresponding preview document.
        /// </summary>
        [DataMemberAttribute]
        [JsonPropertyAttribute]
        public bool PreviewAvailable { get; set; } = true;

        public EstimateTemplateEntity EstimateTemplate
        {
            get
            {
                // Null when detached or when the id is Guid.Empty, otherwise the template found in
                // the context, which may also be null.
                if (this.DomainContext == null || EstimateTemplateId == default(Guid))
                    return null;
                return this.DomainContext.FindEntityByEntityKey<EstimateTemplateEntity>(new EntityKey(typeof(EstimateTemplateEntity), EstimateTemplateId));
            }
            set
            {
                if (this.EstimateTemplate != value)
                {
                    if (value != null)
                    {
                        // The template must share this entity's DomainContext, because only its
                        // key is stored.
                        if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                            throw new System.Exception(Entity.NavigationPropertyDomainContextError);
                        // Setting the id raises the id and parent-collection notifications; the
                        // extra changed event follows below.
                        this.EstimateTemplateId = (Guid)value.Key;
                    }
                    else
                    {
                        this.EstimateTemplateId = default(System.Guid);
                    }
                    this.RaisePropertyChanged("EstimateTemplate");
                }
            }
        }
        public EstimateTemplateNoteEntity EstimateTemplateNote
        {
            get
            {
                // Same resolution rule as EstimateTemplate, but keyed on EstimateTemplateNoteId.
                if (this.DomainContext == null || EstimateTemplateNoteId == default(Guid))
                    return null;
                return this.DomainContext.FindEntityByEntityKey<EstimateTemplateNoteEntity>(new EntityKey(typeof(EstimateTemplateNoteEntity), EstimateTemplateNoteId));
            }
            set
            {
                if (this.EstimateTemplateNote != value)
                {
                    if (value != null)
                    {
                        // A note from another context, or a detached one, is rejected with an
                        // exception.
                        if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                            throw new System.Exception(Entity.NavigationPropertyDomainContextError);
                        this.EstimateTemplateNoteId = (Guid)value.Key;
                    }
                    else
                    {
                        // Clearing to Guid.Empty detaches the attachment from any note as far as
                        // the getter is concerned.
                        this.EstimateTemplateNoteId = default(System.Guid);
                    }
                    this.RaisePropertyChanged("EstimateTemplateNote");
                }
            }
        }
        #endregion

        #region Navigation handling methods
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {
            // Both parents are notified, the note first and then the template, each using its
            // stored id.
            RaiseParentCollectionChanged(context, _estimateTemplateNoteId, typeof(EstimateTemplateNoteEntity), "NoteAttachments");
            RaiseParentCollectionChanged(context, _estimateTemplateId, typeof(EstimateTemplateEntity), "EstimateTemplateNoteAttachments");
        }
        #endregion
    }
}
