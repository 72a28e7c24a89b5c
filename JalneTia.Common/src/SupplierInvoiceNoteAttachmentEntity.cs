/*
 * Represents a file attached to a supplier invoice note and tracks its two parents, the invoice
 * and the note, by Guid keys resolved in the entity's DomainContext. Changing either key notifies
 * this entity and both the old and the new parent's attachment collection. The file bytes live in
 * Data; each assignment also stores a Base64 copy in DataBase64String, which is the form that is
 * serialized and is cleared once the entity is committed.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace JalneTia
{
    /// <summary>
    /// Supplier Invoice Note Attachment Entity
    /// </summary>
    public class SupplierInvoiceNoteAttachmentEntity : Entity, IAttachmentEntity
    {
        #region Entity Members
        /// <summary>
        /// Backing fields for the serialized properties; setters raise change notices only when the
        /// value actually differs.
        /// </summary>
        private Guid _SupplierInvoiceId;
        private Guid _SupplierInvoiceNoteId;
        private Guid _Id;
        private string _FileName;
        private DateTime _CreatedOn;
        private string _CreatedBy;
        private int? _FileSize;
        /// <summary>
        /// Has no serialization attributes of its own; the bytes travel as DataBase64String.
        /// </summary>
        private byte[] _data;
        #endregion

        /// <summary>
        /// Fixed category used to tell this attachment kind apart from others that implement
        /// IAttachmentEntity.
        /// </summary>
        public DownloadableAttachmentType DownloadableAttachmentType => DownloadableAttachmentType.SupplierInvoiceNote;
        /// <summary>
        /// Lookups by this key go through Id, so the Id setter refuses changes while attached.
        /// </summary>
        public override object Key => Id;

        #region Entity Members
        /// <summary>
        /// Property containing the SupplierInvoiceId value
        /// </summary>
        [JsonProperty]
        [DataMember]
        public Guid SupplierInvoiceId
        {
            get
            {
                return _SupplierInvoiceId;
            }
            set
            {
                if (_SupplierInvoiceId != value)
                {
                    // Both invoices are found before the field changes, since the old key is gone
                    // afterwards; with no context, only this entity's own notices are raised.
                    Entity oldParentEntity = DomainContext == null ? null : DomainContext.FindEntityByKey(typeof(SupplierInvoiceEntity), _SupplierInvoiceId);
                    Entity newParentEntity = DomainContext == null ? null : DomainContext.FindEntityByKey(typeof(SupplierInvoiceEntity), value);
                    // Changing notices go out on this entity and on both invoices'
                    // SupplierInvoiceNoteAttachments collections before the value moves, and the
                    // Changed notices after it.
                    RaisePropertyChanging("SupplierInvoiceId");
                    RaisePropertyChanging("SupplierInvoice");
                    if (oldParentEntity != null)
                    {
                        oldParentEntity.RaisePropertyChanging("SupplierInvoiceNoteAttachments");
                    }
                    if (newParentEntity != null)
                    {
                        newParentEntity.RaisePropertyChanging("SupplierInvoiceNoteAttachments");
                    }
                    _SupplierInvoiceId = value;
                    RaisePropertyChanged("SupplierInvoiceId");
                    RaisePropertyChanged("SupplierInvoice");
                    if (oldParentEntity != null)
                    {
                        oldParentEntity.RaisePropertyChanged("SupplierInvoiceNoteAttachments");
                    }
                    if (newParentEntity != null)
                    {
                        newParentEntity.RaisePropertyChanged("SupplierInvoiceNoteAttachments");
                    }
                }
            }
        }

        /// <summary>
        /// Property containing the SupplierInvoiceNoteId value
        /// </summary>
        [JsonProperty]
        [DataMember]
        public Guid SupplierInvoiceNoteId
        {
            get
            {
                return _SupplierInvoiceNoteId;
            }
            set
            {
                if (_SupplierInvoiceNoteId != value)
                {
                    // Same pattern as SupplierInvoiceId, but the parent type is the invoice note
                    // and its collection is named NoteAttachments.
                    Entity oldParentEntity = DomainContext == null ? null : DomainContext.FindEntityByKey(typeof(SupplierInvoiceNoteEntity), _SupplierInvoiceNoteId);
                    Entity newParentEntity = DomainContext == null ? null : DomainContext.FindEntityByKey(typeof(SupplierInvoiceNoteEntity), value);
                    RaisePropertyChanging("SupplierInvoiceNoteId");
                    RaisePropertyChanging("SupplierInvoiceNote");
                    if (oldParentEntity != null)
                    {
                        oldParentEntity.RaisePropertyChanging("NoteAttachments");
                    }
                    if (newParentEntity != null)
                    {
                        newParentEntity.RaisePropertyChanging("NoteAttachments");
                    }
                    _SupplierInvoiceNoteId = value;
                    RaisePropertyChanged("SupplierInvoiceNoteId");
                    RaisePropertyChanged("SupplierInvoiceNote");
                    if (oldParentEntity != null)
                    {
                        oldParentEntity.RaisePropertyChanged("NoteAttachments");
                    }
                    if (newParentEntity != null)
                    {
                        newParentEntity.RaisePropertyChanged("NoteAttachments");
                    }
                }
            }
        }

        /// <summary>
        /// Property containing the Id value
        /// </summary>
        [JsonProperty]
        [DataMember]
        public Guid Id
        {
            get
            {
                return _Id;
            }
            set
            {
                if (_Id != value)
                {
                    // The key can be assigned only while detached, because the context finds
                    // entities by it.
                    if (DomainContext != null)
                    {
                        throw new Exception(Entity.KeyPropertyChangeError);
                    }
                    RaisePropertyChanging("Id");
                    _Id = value;
                    RaisePropertyChanged("Id");
                }
            }
        }

        /// <summary>
        /// Property containing the FileName value
        /// </summary>
        [JsonProperty]
        [DataMember]
        public string FileName
        {
            get
            {
                return _FileName;
            }
            set
            {
                if (_FileName != value)
                {
                    RaisePropertyChanging("FileName");
                    _FileName = value;
                    RaisePropertyChanged("FileName");
                }
            }
        }

        /// <summary>
        /// Property containing the CreatedOn value
        /// </summary>
        [JsonProperty]
        [DataMember]
        public DateTime CreatedOn
        {
            get
            {
                return _CreatedOn;
            }
            set
            {
                if (_CreatedOn != value)
                {
                    RaisePropertyChanging("CreatedOn");
                    _CreatedOn = value;
                    RaisePropertyChanged("CreatedOn");
                }
            }
        }

        /// <summary>
        /// Property containing the CreatedBy value
        /// </summary>
        [JsonProperty]
        [DataMember]
        public string CreatedBy
        {
            get
            {
                return _CreatedBy;
            }
            set
            {
                if (_CreatedBy != value)
                {
                    RaisePropertyChanging("CreatedBy");
                    _CreatedBy = value;
                    RaisePropertyChanged("CreatedBy");
                }
            }
        }

        /// <summary>
        /// Property containing the FileSize value
        /// </summary>
        [JsonProperty]
        [DataMember]
        public int? FileSize
        {
            get
            {
                return _FileSize;
            }
            set
            {
                if (_FileSize != value)
                {
                    RaisePropertyChanging("FileSize");
                    _FileSize = value;
                    RaisePropertyChanged("FileSize");
                }
            }
        }



        /// <summary>
        /// Navigation property representing the SupplierInvoiceNote parent of this entity
        /// </summary>
        public SupplierInvoiceNoteEntity SupplierInvoiceNote
        {
            get
            {
                // An empty Guid, or no context, means no note; otherwise the note is resolved from
                // the context on each read.
                return this.DomainContext == null || this.SupplierInvoiceNoteId == default(System.Guid) ? null : this.DomainContext.FindEntityByEntityKey<SupplierInvoiceNoteEntity>(new EntityKey(typeof (SupplierInvoiceNoteEntity), this.SupplierInvoiceNoteId));
            }
            set
            {
                if (this.SupplierInvoiceNote != value)
                {
                    if (value != null)
                    {
                        // The note must belong to the same non-null context as this attachment, as
                        // only its key is stored.
                        if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                        {
                            throw new System.Exception(Entity.NavigationPropertyDomainContextError);
                        }
                        // Assigning the key raises its own notices; the SupplierInvoiceNote notice
                        // below is raised in addition.
                        this.SupplierInvoiceNoteId = (System.Guid) value.Key;
                    }
                    else
                    {
                        this.SupplierInvoiceNoteId = default(System.Guid);
                    }
                    this.RaisePropertyChanged("SupplierInvoiceNote");
                }
            }
        }

        /// <summary>
        /// Navigation property representing the SupplierInvoice parent of this entity
        /// </summary>
        public SupplierInvoiceEntity SupplierInvoice
        {
            get
            {
                // Treats an empty Guid as no parent invoice, like the note navigation above.
                return this.DomainContext == null || this.SupplierInvoiceId == default(System.Guid) ? null : this.DomainContext.FindEntityByEntityKey<SupplierInvoiceEntity>(new EntityKey(typeof (SupplierInvoiceEntity), this.SupplierInvoiceId));
            }
            set
            {
                if (this.SupplierInvoice != value)
                {
                    if (value != null)
                    {
                        // The same-context rule applies, since the link is kept only as
                        // SupplierInvoiceId.
                        if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                        {
                            throw new System.Exception(Entity.NavigationPropertyDomainContextError);
                        }
                        this.SupplierInvoiceId = (System.Guid) value.Key;
                    }
                    else
                    {
                        // Clearing the link stores an empty Guid, which the getter reads back as
                        // no invoice.
                        this.SupplierInvoiceId = default(System.Guid);
                    }
                    this.RaisePropertyChanged("SupplierInvoice");
                }
            }
        }
        #endregion
        #region IsDirty
        /// <summary>
        /// Implementation of entity specific logic that occurs when the context of the entity changes
        /// </summary>
        /// <param name="context"></param>
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {
            // Reads the backing fields so each parent collection is notified using the keys held
            // at that moment.
            RaiseParentCollectionChanged(context, this._SupplierInvoiceId, typeof(SupplierInvoiceEntity), "SupplierInvoiceNoteAttachments");
            RaiseParentCollectionChanged(context, this._SupplierInvoiceNoteId, typeof(SupplierInvoiceNoteEntity), "NoteAttachments");
        }
        #endregion

        #region IAttachmentEntity

        /// <summary>
        /// Used temporarily to save Data to file that will be uploaded to server
        /// </summary>
        public string TemporaryPath { get; set; }

        /// <summary>
        /// Raw attachment data (bytes)
        /// </summary>
        public byte[] Data
        {
            // Holds the raw bytes; assigning DataBase64String directly does not change this field.
            get { return _data; }
            set
            {
                // No equality check here, so every assignment rewrites the Base64 copy and raises
                // a Data notice, even for the same array.
                _data = value;

                // A null array clears the Base64 copy; otherwise the bytes are encoded, so an
                // empty array becomes an empty string.
                if (value == null)
                    DataBase64String = null;
                else
                    DataBase64String = Convert.ToBase64String(value);

                RaisePropertyChanged("Data");
            }
        }

        /// <summary>
        /// Base64-encoded attachment data. Typically used for serializing/deserializing the attachment.
        /// </summary>
        [JsonProperty()]
        [DataMember()]
        public string DataBase64String { get; set; }

        /// <summary>
        /// Clear Data after committed
        /// </summary>
        /// <param name="context"></param>
        protected override void OnCommitted(DomainContext context)
        {
            // Only the Base64 copy is dropped; the byte array held by Data is left as it was.
            DataBase64String = null;
        }

        /// <summary>
        /// Serialized with the entity and starts as true unless a caller or the deserializer sets
        /// it otherwise.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public bool PreviewAvailable { get; set; } = true;

        #endregion
    }
}
