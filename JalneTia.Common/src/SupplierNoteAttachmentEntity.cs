/*
 * Represents a file attached to a supplier note. It is linked to the note through SupplierNoteId
 * and to the supplier through SupplierId, and it carries a file name, size, creation details and
 * the file content. Each foreign-key setter notifies this entity and the matching collection on
 * both the old and the new parent, while the navigation properties resolve those keys through the
 * shared DomainContext. Setting Data also fills DataBase64String with the encoded content, and a
 * commit clears that string again. The change set class pairs a current copy and an original copy
 * for IEntityChangeSet.
 */
using Newtonsoft.Json;
using SkiaSharp;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace JalneTia {
    public  class SupplierNoteAttachmentEntity : Entity, IAttachmentEntity {
        public DownloadableAttachmentType DownloadableAttachmentType => DownloadableAttachmentType.SupplierInvoiceNote;

        [DataMember]
        [JsonProperty]
        public Guid SupplierNoteId {
            get { 
                return this._SupplierNoteId; }
			set { 
                if (this._SupplierNoteId != value) {
                    // This follows the same pattern as the SupplierId setter, written with
                    // null-conditional calls. Both notes are fetched before the key changes, so
                    // the previous note can still be found and told that its NoteAttachments
                    // collection changed.
                    var oldNote = this.DomainContext?.FindEntityByKey(typeof(SupplierNoteEntity), _SupplierNoteId);
                    var newNote = this.DomainContext?.FindEntityByKey(typeof(SupplierNoteEntity), value);

                    RaisePropertyChanging("SupplierNoteId");
                    RaisePropertyChanging("SupplierNote");
                    oldNote?.RaisePropertyChanging("NoteAttachments");
                    newNote?.RaisePropertyChanging("NoteAttachments");
                    this._SupplierNoteId = value; 
                    RaisePropertyChanged("SupplierNoteId");
                    RaisePropertyChanged("SupplierNote");
                    oldNote?.RaisePropertyChanged("NoteAttachments");
                    newNote?.RaisePropertyChanged("NoteAttachments");
                }
            }
        }

		private Guid _SupplierNoteId;

		[DataMember]
        [JsonProperty]
        public Guid Id {
            get { 
                return this._Id; }
			set { 
                if (this._Id != value) {
                    // Id cannot be changed while the entity is attached to a DomainContext.
                    if (this.DomainContext != null) {
                        throw new Exception(Entity.KeyPropertyChangeError);
                    }
                    RaisePropertyChanging("Id");
                    this._Id = value; 
                    RaisePropertyChanged("Id");
                }
            }
        }

		private Guid _Id;

		[DataMember]
        [JsonProperty]
        public string FileName {
            get { 
                return this._FileName; }
			set { 
                if (this._FileName != value) {
                    RaisePropertyChanging("FileName");
                    this._FileName = value; 
                    RaisePropertyChanged("FileName");
                }
            }
        }

		private string _FileName;

		[DataMember]
        [JsonProperty]
        public DateTime CreatedOn {
            get { 
                return this._CreatedOn; }
			set { 
                if (this._CreatedOn != value) {
                    RaisePropertyChanging("CreatedOn");
                    this._CreatedOn = value; 
                    RaisePropertyChanged("CreatedOn");
                }
            }
        }

		private DateTime _CreatedOn;

		[DataMember]
        [JsonProperty]
        public string CreatedBy {
            get { 
                return this._CreatedBy; }
			set { 
                if (this._CreatedBy != value) {
                    RaisePropertyChanging("CreatedBy");
                    this._CreatedBy = value; 
                    RaisePropertyChanged("CreatedBy");
                }
            }
        }

		private string _CreatedBy;

		[DataMember]
        [JsonProperty]
        public Guid SupplierId {
            get { 
                return this._SupplierId; }
			set { 
                if (this._SupplierId != value) {
                    // The old supplier is looked up before the write, because afterwards its key
                    // is no longer available.
                    Entity oldSupplier = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(SupplierEntity), _SupplierId);
                    Entity newSupplier = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(SupplierEntity), value);

                    RaisePropertyChanging("SupplierId");
                    RaisePropertyChanging("Supplier");

                    if (oldSupplier != null) {
                        oldSupplier.RaisePropertyChanging("SupplierNoteAttachments");
                    }

                    if (newSupplier != null) {
                        newSupplier.RaisePropertyChanging("SupplierNoteAttachments");
                    }
                    this._SupplierId = value; 
                    RaisePropertyChanged("SupplierId");
                    RaisePropertyChanged("Supplier");

                    if (oldSupplier != null) {
                        oldSupplier.RaisePropertyChanged("SupplierNoteAttachments");
                    }

                    if (newSupplier != null) {
                        newSupplier.RaisePropertyChanged("SupplierNoteAttachments");
                    }
                }
            }
        }

		private Guid _SupplierId;



        public SupplierEntity Supplier {
            get {
                // A detached entity or an empty Guid key returns null without doing any lookup.
                if((this.DomainContext == null) || (this.SupplierId == default(global::System.Guid))) {
                    return null;
                }

                return this.DomainContext.FindEntityByEntityKey<SupplierEntity>(new EntityKey(typeof(SupplierEntity), this.SupplierId));
            }
            set {
                if(this.Supplier != value) {
                    if(value != null) {
                        // Only a supplier tracked by this same DomainContext can be linked,
                        // because the getter resolves the key only through this context.
                        if(value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext) {
                            throw new Exception(Entity.NavigationPropertyDomainContextError);
                        }
                        // Writing SupplierId already raises Supplier and the collection events, so
                        // the explicit Supplier event below fires a second time.
                        this.SupplierId = (Guid)value.Key;
                    } else {
                        this.SupplierId = default(global::System.Guid);
                    }
                    this.RaisePropertyChanged("Supplier");
                }
            }
        }



        public SupplierNoteEntity SupplierNote {
            get {
                if((this.DomainContext == null) || (this.SupplierNoteId == default(global::System.Guid))) {
                    return null;
                }

                return this.DomainContext.FindEntityByEntityKey<SupplierNoteEntity>(new EntityKey(typeof(SupplierNoteEntity), this.SupplierNoteId));
            }
            set {
                if(this.SupplierNote != value) {
                    if(value != null) {
                        // This applies the same context rule as Supplier. Assigning null stores
                        // Guid.Empty, which the getter then reads back as null.
                        if(value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext) {
                            throw new Exception(Entity.NavigationPropertyDomainContextError);
                        }
                        this.SupplierNoteId = (Guid)value.Key;
                    } else {
                        this.SupplierNoteId = default(global::System.Guid);
                    }
                    this.RaisePropertyChanged("SupplierNote");
                }
            }
        }

        [DataMember]
        [JsonProperty]
        public int? FileSize {
            get { 
                return this._FileSize; }
			set { 
                if (this._FileSize != value) {
                    RaisePropertyChanging("FileSize");
                    this._FileSize = value; 
                    RaisePropertyChanged("FileSize");
                }
            }
        }

		private int? _FileSize;

        public override object Key {
            get {
                return this.Id;
            }
        }

        /// <summary>
        /// Raises the parent collections for both the supplier and the note.
        /// </summary>
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context) {
            base.RaiseParentCollectionChanged(context, _SupplierId, typeof(SupplierEntity), "SupplierNoteAttachments");
            base.RaiseParentCollectionChanged(context, _SupplierNoteId, typeof(SupplierNoteEntity), "NoteAttachments");
        }

        public string TemporaryPath { get; set; }

        private byte[] _data;

        /// <summary>
        /// Data has no DataMember or JsonProperty attribute; its setter keeps DataBase64String in
        /// step so that the content is held as text as well.
        /// </summary>
        public byte[] Data {
            get {
                return _data;
            }
            set {
                // Unlike the other setters, this one has no equality check, so every assignment
                // re-encodes the bytes and raises the Data change. For example, the bytes {1,2,3}
                // encode to "AQID", and null clears the string.
                _data = value;
                DataBase64String = (value == null) ? null : Convert.ToBase64String(value);
                base.RaisePropertyChanged("Data");
            }
        }
        /// <summary>
        /// Data sets this string, but setting the string directly does not update Data, and the
        /// string raises no change notification of its own.
        /// </summary>
        [DataMember]
        [JsonProperty]
        public string DataBase64String { get; set; }
        /// <summary>
        /// Indicates whether the attachment preview is available.
        /// </summary>
        [DataMember]
        [JsonProperty]
        public bool PreviewAvailable { get; set; } = true;

        protected override void OnCommitted(DomainContext context) {
            // The encoded copy is dropped after a commit while _data is left as it is, so Data
            // still returns the bytes even though DataBase64String is now null.
            DataBase64String = null;
        }
    }

    /// <summary>
    /// The explicit interface setters cast their argument, so passing an Entity of any other type
    /// throws InvalidCastException.
    /// </summary>
    public class SupplierNoteAttachmentEntityChangeSet : IEntityChangeSet {
        public SupplierNoteAttachmentEntity CurrentEntity { get; set; }
        public SupplierNoteAttachmentEntity OriginalEntity { get; set; }

        Entity IEntityChangeSet.CurrentEntity {
          get { return this.CurrentEntity; }
          set { this.CurrentEntity = (SupplierNoteAttachmentEntity)value; }

        }

        Entity IEntityChangeSet.OriginalEntity {
          get { return this.OriginalEntity; }
          set { this.OriginalEntity = (SupplierNoteAttachmentEntity)value; }
        }
    }
}
