/*
 * Represents a file attached to an invoice template note, linked both to that note and to the
 * template. Each foreign-key setter notifies this entity and the affected parents' child
 * collections: NoteAttachments on the note and InvoiceTemplateNoteAttachments on the template. The
 * navigation properties resolve those parents through the DomainContext. File bytes set through
 * Data are mirrored into DataBase64String, the serialized form, which is cleared again once the
 * entity is committed.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace JalneTia
{
    public class InvoiceTemplateNoteAttachmentEntity : Entity, IAttachmentEntity
    {
        private System.Guid _invoiceTemplateNoteId;
        private System.Guid _id;
        private string _fileName;
        private System.DateTime _createdOn;
        private string _createdBy;
        private System.Nullable<int> _fileSize;
        private System.Guid _invoiceTemplateId;

        /// <summary>
        /// Fixed value that tags every instance as an invoice template note attachment.
        /// </summary>
        public DownloadableAttachmentType DownloadableAttachmentType => DownloadableAttachmentType.InvoiceTemplateNote;

        /// <summary>
        /// Returns Id boxed as the entity key.
        /// </summary>
        public override object Key
        {
            get { return this.Id; }
        }

        [DataMember, JsonProperty]
        public System.Guid InvoiceTemplateNoteId
        {
            get
            {
                return this._invoiceTemplateNoteId;
            }
            set
            {
                // The old and new notes are looked up before the field changes, so both can report
                // a change to NoteAttachments. A detached attachment notifies only itself.
                if (_invoiceTemplateNoteId != value)
                {
                    Entity previousValue = this.DomainContext?.FindEntityByKey(typeof(InvoiceTemplateNoteEntity), this._invoiceTemplateNoteId);
                    Entity newValue = this.DomainContext?.FindEntityByKey(typeof(InvoiceTemplateNoteEntity), value);
                    this.RaisePropertyChanging("InvoiceTemplateNoteId");
                    this.RaisePropertyChanging("InvoiceTemplateNote");
                    previousValue?.RaisePropertyChanging("NoteAttachments");
                    newValue?.RaisePropertyChanging("NoteAttachments");
                    this._invoiceTemplateNoteId = value;
                    this.RaisePropertyChanged("InvoiceTemplateNoteId");
                    this.RaisePropertyChanged("InvoiceTemplateNote");
                    previousValue?.RaisePropertyChanged("NoteAttachments");
                    newValue?.RaisePropertyChanged("NoteAttachments");
                }
            }
        }
            
        [DataMember, JsonProperty]
        public System.Guid Id
        {
            get
            {
                return this._id;
            }
            set
            {
                // Id is the key and may change only while detached; an attached entity throws
                // before notifying.
                if (_id != value)
                {
                    // Cannot set a key Property on an Attached Object since it throws off hash tables.
                    if (this.DomainContext != null)
                    {
                        throw new System.Exception(Entity.KeyPropertyChangeError);
                    }
                    this.RaisePropertyChanging("Id");
                    this._id = value;
                    this.RaisePropertyChanged("Id");
                }
            }
        }
            
        [DataMember, JsonProperty]
        public string FileName
        {
            get
            {
                return this._fileName;
            }
            set
            {
                if (_fileName != value)
                {
                    this.RaisePropertyChanging("FileName");
                    this._fileName = value;
                    this.RaisePropertyChanged("FileName");
                    
                }
            }
        }
            
        [DataMember, JsonProperty]
        public System.DateTime CreatedOn
        {
            get
            {
                return this._createdOn;
            }
            set
            {
                if (_createdOn != value)
                {
                    this.RaisePropertyChanging("CreatedOn");
                    this._createdOn = value;
                    this.RaisePropertyChanged("CreatedOn");
                    
                    
                }
            }
        }
            
        [DataMember, JsonProperty]
        public string CreatedBy
        {
            get
            {
                return this._createdBy;
            }
            set
            {
                if (_createdBy != value)
                {
                    this.RaisePropertyChanging("CreatedBy");
                    this._createdBy = value;
                    this.RaisePropertyChanged("CreatedBy");
                    
                }
            }
        }
            
        [DataMember, JsonProperty]
        public System.Nullable<int> FileSize
        {
            get
            {
                return this._fileSize;
            }
            set
            {
                if (_fileSize != value)
                {
                    this.RaisePropertyChanging("FileSize");
                    this._fileSize = value;
                    this.RaisePropertyChanged("FileSize");
                    
                    
                }
            }
        }
            
        [DataMember, JsonProperty]
        public System.Guid InvoiceTemplateId
        {
            get
            {
                return this._invoiceTemplateId;
            }
            set
            {
                if (_invoiceTemplateId != value)
                {
                    // Template parents are notified through InvoiceTemplateNoteAttachments, a
                    // different collection name from the one the note uses.
                    Entity previousValue = this.DomainContext?.FindEntityByKey(typeof(InvoiceTemplateEntity), this._invoiceTemplateId);
                    Entity newValue = this.DomainContext?.FindEntityByKey(typeof(InvoiceTemplateEntity), value);
                    this.RaisePropertyChanging("InvoiceTemplateId");
                    this.RaisePropertyChanging("InvoiceTemplate");
                    previousValue?.RaisePropertyChanging("InvoiceTemplateNoteAttachments");
                    newValue?.RaisePropertyChanging("InvoiceTemplateNoteAttachments");
                    this._invoiceTemplateId = value;
                    this.RaisePropertyChanged("InvoiceTemplateId");
                    this.RaisePropertyChanged("InvoiceTemplate");
                    previousValue?.RaisePropertyChanged("InvoiceTemplateNoteAttachments");
                    newValue?.RaisePropertyChanged("InvoiceTemplateNoteAttachments");
                }
            }
        }
        
        public InvoiceTemplateEntity InvoiceTemplate
        {
            get
            {
                // A missing context or Guid.Empty yields null.
                if (this.DomainContext == null || InvoiceTemplateId == default(System.Guid))
                {
                    return null;
                }
                return this.DomainContext.FindEntityByEntityKey<InvoiceTemplateEntity>(new EntityKey(typeof(InvoiceTemplateEntity), InvoiceTemplateId));
            }
            set
            {
                if (this.InvoiceTemplate != value)
                {
                    if (value != null)
                    {
                        // Linking requires both entities to be attached to the same DomainContext;
                        // any other case throws.
                        if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                        {
                            throw new System.Exception(Entity.NavigationPropertyDomainContextError);
                        }
                        this.InvoiceTemplateId = (System.Guid)value.Key;
                    }
                    else
                    {
                        this.InvoiceTemplateId = default(System.Guid);
                    }
                    this.RaisePropertyChanged("InvoiceTemplate");
                }
            }
        }
  
        public InvoiceTemplateNoteEntity InvoiceTemplateNote
        {
            get
            {
                // The note link also treats Guid.Empty as unset.
                if (this.DomainContext == null || this.InvoiceTemplateNoteId == default(System.Guid))
                {
                    return null;
                }
                return this.DomainContext.FindEntityByEntityKey<InvoiceTemplateNoteEntity>(new EntityKey(typeof(InvoiceTemplateNoteEntity), this.InvoiceTemplateNoteId));
            }
            set
            {
                if (this.InvoiceTemplateNote != value)
                {
                    if (value != null)
                    {
                        if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                        {
                            throw new System.Exception(Entity.NavigationPropertyDomainContextError);
                        }
                        this.InvoiceTemplateNoteId = (System.Guid)value.Key;
                    }
                    else
                    {
                        this.InvoiceTemplateNoteId = default(System.Guid);
                    }
                    this.RaisePropertyChanged("InvoiceTemplateNote");
                }
            }
        }

        /// <summary>
        /// Raises the child-collection change on the note and on the template referenced by the
        /// current keys.
        /// </summary>
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {
            this.RaiseParentCollectionChanged(context, this._invoiceTemplateNoteId, typeof(InvoiceTemplateNoteEntity), "NoteAttachments");
            this.RaiseParentCollectionChanged(context, this._invoiceTemplateId, typeof(InvoiceTemplateEntity), "InvoiceTemplateNoteAttachments");
        }
        
        
        /// <summary>
        /// Serialized, and true unless it is set otherwise.
        /// </summary>
        [DataMember, JsonProperty]
        public bool PreviewAvailable { get; set; } = true;

        /// <summary>
        /// Carries no serialization attributes, so it is not part of the serialized form.
        /// </summary>
        public string TemporaryPath { get; set; }

        /// <summary>
        /// The raw bytes are not serialized; only DataBase64String is.
        /// </summary>
        private byte[] _data;
        public byte[] Data
        {
            get
            {
                return this._data;
            }
            set
            {
                this._data = value;
                // Every assignment rewrites the Base64 copy, and null clears it; for example,
                // three bytes encode to four characters. The Base64 property raises no
                // notification of its own, and Data raises its change even when the same array is
                // assigned.
                this.DataBase64String = value == null ? null : System.Convert.ToBase64String(value);
                this.RaisePropertyChanged(nameof(Data));
            }
        }

        /// <summary>
        /// Carries the file content through serialization. It is filled through the Data setter or
        /// by deserialization.
        /// </summary>
        [DataMember, JsonProperty]
        public string DataBase64String { get; set; }

        protected override void OnCommitted(DomainContext context)
        {
            // After a commit the Base64 copy is cleared while Data keeps its bytes, so a later
            // serialization carries no content unless Data is assigned again.
            this.DataBase64String = null;
        }
    }

    /// <summary>
    /// Same current/original pairing as for template lines. The explicit interface setters cast, so
    /// another entity type throws InvalidCastException.
    /// </summary>
    public class InvoiceTemplateNoteAttachmentEntityChangeSet : IEntityChangeSet
    {
        public InvoiceTemplateNoteAttachmentEntity CurrentEntity { get; set; }
        public InvoiceTemplateNoteAttachmentEntity OriginalEntity { get; set; }

        Entity IEntityChangeSet.CurrentEntity
        {
            get => CurrentEntity;
            set => CurrentEntity = (InvoiceTemplateNoteAttachmentEntity)value;
        }

        Entity IEntityChangeSet.OriginalEntity
        {
            get => OriginalEntity;
            set => OriginalEntity = (InvoiceTemplateNoteAttachmentEntity)value;
        }
    }
}
